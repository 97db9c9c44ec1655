// Stand-in for the game's server: answers only what OnlineManager asks (analytics token, theme list
// version, theme list data), built from a theme list file; not the real server.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;

public class StageServer : IDisposable
{
	private readonly HttpListener _listener = new HttpListener();
	private readonly string _success = (string)typeof(OnlineManager).GetField("_success_code", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
	private readonly ThemeList _themes;
	private readonly bool _analytics;

	public StageServer(string themesFile, int version, bool analytics)
	{
		_themes = themesFile != null ? SerializeHelper.DeserializeObject<ThemeList>(File.ReadAllText(themesFile)) : new ThemeList();
		if (themesFile == null)
			_themes.InitLocalThemes();
		_themes._theme_list_version = version;
		_analytics = analytics;
		_listener.Prefixes.Add(OnlineManager._local_host);
		_listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	private void Serve()
	{
		while (_listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = _listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
			string path = ctx.Request.Url.AbsolutePath.Trim('/');
			string answer = null;
			if (path == "flo/mixpanel-token")
				answer = Join(_success, _analytics ? "1" : "0", Guid.NewGuid().ToString("N"));
			else if (path == "flo/themelist-version")
				answer = Join(_success, _themes._theme_list_version.ToString());
			else if (path == "flo/themelist-data")
				answer = Join(_success, _themes._theme_list_version.ToString(), SerializeHelper.SerializeObject(_themes));
			Console.WriteLine("[StageServer] " + path + (answer == null ? " -> 404" : " -> ok"));
			ctx.Response.StatusCode = answer == null ? 404 : 200;
			byte[] body = Encoding.UTF8.GetBytes(answer ?? "not found");
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}

	private static string Join(params string[] fields) { return string.Join("[:]", fields); }

	public void Dispose() { _listener.Close(); }

	public static void Main(string[] args)
	{
		string themes = null;
		int version = 2;
		bool analytics = true;
		for (int i = 0; i < args.Length; ++i)
		{
			if (args[i] == "--themes") themes = args[++i];
			else if (args[i] == "--version") version = int.Parse(args[++i]);
			else if (args[i] == "--analytics-off") analytics = false;
		}
		using (new StageServer(themes, version, analytics))
		{
			Console.WriteLine("StageServer listening on " + OnlineManager._local_host + ", theme list version " + version + "; Enter to stop.");
			if (Console.ReadLine() == null)
				Thread.Sleep(Timeout.Infinite);
		}
	}
}
