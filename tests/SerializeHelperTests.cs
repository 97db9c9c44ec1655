// SerializeHelper's error path: a theme list file that is missing or not XML does not load.
using System.IO;
using UnityEngine;
using Xunit;

public class SerializeHelperTests
{
	[Fact]
	public void MissingOrBadThemeListFilesDoNotLoad()
	{
		EngineHost.Reset();
		string dir = TestUtil.NewDir();
		Application.persistentDataPath = dir;
		File.WriteAllText(Path.Combine(dir, "bad.xml"), "not xml");
		ThemeList kept = new ThemeList();
		ThemeList back = kept;
		Assert.False(SerializeHelper.LoadData<ThemeList>("missing.xml", ref back));
		Assert.False(SerializeHelper.LoadData<ThemeList>("bad.xml", ref back));
		Assert.Same(kept, back);
	}
}
