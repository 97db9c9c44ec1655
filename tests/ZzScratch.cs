using UnityEngine;
using Xunit;
public class ZzScratch
{
	[Fact]
	public void Reward()
	{
		string dir = TestUtil.Seeded(0);
		GameObject g = new GameObject("x");
		PlayerPrefsManager p = g.AddComponent<PlayerPrefsManager>();
		for (int i = 0; i < 24; i++) p.SetLevelComplete(0, i);
		GameSession s = TestUtil.Menu(dir);
		s.Click("btn_begin");
		s.Until(v => TestUtil.Clicks(v).Contains("btn_stage_a"));
		s.Click("btn_stage_a");
		s.Until(v => TestUtil.Clicks(v).Contains("btn_level25"));
		s.Click("btn_level25");
		s.Solve();
		int reward = GSM.Instance.progression[0].reward_count;
		for (int i = 0; i < 60; i++) { string r = s.Run("wait 0.25"); System.Console.WriteLine(Time.time + " " + TryteManager.Instance.GetTryteCount() + " " + TestUtil.Label(s.Run("screen"), "label_tryte_count")); }
		Assert.Equal(reward, TryteManager.Instance.GetTryteCount());
	}
}
