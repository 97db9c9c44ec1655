// Issue 2: the state machine through GSM, and SerializeHelper's save and load.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class Issue2Tests
{
	static GSM MakeGsm()
	{
		EngineHost.Reset();
		new GameObject("GSM").AddComponent<GSM>();
		EngineHost.Step(1 / 60f);
		return GSM.Instance;
	}

	static void Frame() { EngineHost.Step(1 / 60f); }

	[Fact]
	public void PushAndPopRaiseFocusAndEnterExitInOrder()
	{
		GSM gsm = MakeGsm();
		List<string> log = new List<string>();
		gsm[GSM.GameState.Menu].EventLostFocus += () => log.Add("menu lost");
		gsm[GSM.GameState.Menu].EventGainedFocus += () => log.Add("menu gained");
		gsm[GSM.GameState.Settings].EventEnter += () => log.Add("settings enter");
		gsm[GSM.GameState.Settings].EventExit += () => log.Add("settings exit");
		gsm[GSM.GameState.Menu].EventUnfocusedUpdate += () => log.Add("menu unfocused");

		gsm.PushState(GSM.GameState.Settings);
		Frame();
		Assert.Same(gsm[GSM.GameState.Settings], gsm.CurrentState());
		gsm.PopState();
		Frame();
		Assert.Same(gsm[GSM.GameState.Menu], gsm.CurrentState());
		Assert.Equal(new[] { "menu lost", "settings enter", "menu unfocused", "settings exit", "menu gained" }, log);
	}

	[Fact]
	public void OnlyTheFirstChangeOfAFrameIsKept()
	{
		GSM gsm = MakeGsm();
		bool aboutEntered = false;
		gsm[GSM.GameState.About].EventEnter += () => aboutEntered = true;
		gsm.PushState(GSM.GameState.Settings);
		gsm.PushState(GSM.GameState.About);
		gsm.PopState();
		Frame();
		Assert.Same(gsm[GSM.GameState.Settings], gsm.CurrentState());
		Assert.False(aboutEntered);
	}

	[Fact]
	public void PauseBelowTheTopIsSeenAndPopTwoPopsBoth()
	{
		GSM gsm = MakeGsm();
		gsm.PushState(GSM.GameState.Pause);
		Frame();
		gsm.PushState(GSM.GameState.Settings);
		Frame();
		Assert.True(gsm.IsPaused());
		gsm.PopState(2);
		Frame();
		Assert.Same(gsm[GSM.GameState.Menu], gsm.CurrentState());
		Assert.False(gsm.IsPaused());
	}

	[Fact]
	public void ThemeListRoundTripsAndMissingOrBadFilesDoNotLoad()
	{
		EngineHost.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "issue2_" + System.Guid.NewGuid());
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		ThemeList list = new ThemeList();
		list.InitLocalThemes();
		SerializeHelper.SaveData<ThemeList>(list, "themes.xml");

		ThemeList back = null;
		Assert.True(SerializeHelper.LoadData<ThemeList>("themes.xml", ref back));
		Assert.Equal(list._themes.Length, back._themes.Length);
		Assert.Equal(list._themes[0].size_max, back._themes[0].size_max);
		Assert.Equal(SerializeHelper.SerializeObject(list), SerializeHelper.SerializeObject(back));

		File.WriteAllText(Path.Combine(dir, "bad.xml"), "not xml");
		Assert.False(SerializeHelper.LoadData<ThemeList>("missing.xml", ref back));
		Assert.False(SerializeHelper.LoadData<ThemeList>("bad.xml", ref back));
		Assert.NotNull(back);
		Directory.Delete(dir, true);
	}
}
