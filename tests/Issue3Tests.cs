// Issue 3: progress and rewards kept in PlayerPrefs across starts (PlayerPrefsManager, TryteManager).
using System.IO;
using UnityEngine;
using Xunit;

public class Issue3Tests
{
	static string Fresh()
	{
		EngineHost.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "issue3_" + System.Guid.NewGuid());
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		return dir;
	}

	static T Make<T>() where T : Component { return new GameObject(typeof(T).Name).AddComponent<T>(); }

	[Fact]
	public void CampaignAndDailyRecordsAreKeptPerStage()
	{
		Fresh();
		PlayerPrefsManager p = Make<PlayerPrefsManager>();
		p.SetLevelComplete(0, 3);
		p.SetLevelComplete(0, 24);
		p.SetLevelComplete(1, 3);
		p.SetStageComplete(1);
		p.SetDailyLevelComplete(2, 0, true);
		p.SetDailyLevelComplete(2, 1, true);
		p.SetDailyLevelComplete(2, 1, false);
		p.SetDailyStageComplete(0, true);
		Assert.True(p.IsLevelComplete(0, 24));
		Assert.False(p.IsLevelComplete(0, 4));
		Assert.Equal(2, p.CountLevelsCompleteInStage(0));
		Assert.Equal(1, p.CountLevelsCompleteInStage(1));
		Assert.True(p.IsStageComplete(1));
		Assert.False(p.IsStageComplete(0));
		Assert.True(p.IsDailyLevelComplete(2, 0));
		Assert.False(p.IsDailyLevelComplete(2, 1));
		Assert.False(p.IsLevelComplete(2, 0));
		Assert.Equal(1, p.CountLevelsCompleteInDailyStage(2));
		Assert.Equal(0, p.CountLevelsCompleteInDailyStage(0));
		Assert.True(p.IsDailyStageComplete(0));
		Assert.False(p.IsDailyStageComplete(2));
	}

	[Fact]
	public void ResetDailyProgressClearsEveryDailyStageAndNoCampaignRecord()
	{
		Fresh();
		PlayerPrefsManager p = Make<PlayerPrefsManager>();
		for (int s = 0; s < OnlineManager.MAX_DAILY_STAGES; s++)
		{
			p.SetDailyLevelComplete(s, 24, true);
			p.SetDailyStageComplete(s, true);
			p.SetLevelComplete(s, 24);
			p.SetStageComplete(s);
		}
		p.ResetDailyProgress();
		for (int s = 0; s < OnlineManager.MAX_DAILY_STAGES; s++)
		{
			Assert.Equal(0, p.CountLevelsCompleteInDailyStage(s));
			Assert.False(p.IsDailyStageComplete(s));
			Assert.True(p.IsLevelComplete(s, 24));
			Assert.True(p.IsStageComplete(s));
		}
	}

	[Fact]
	public void ARestartFromTheSameFolderKeepsEverything()
	{
		string dir = Fresh();
		PlayerPrefsManager p = Make<PlayerPrefsManager>();
		Assert.True(p.IsFirstBoot());
		Assert.True(p.IsFirstDaily());
		Assert.Equal("", p.GetDate());
		p.SetNotFirstBoot();
		p.SetNotFirstDaily();
		p.SetMuted(true);
		p.SetLevelComplete(1, 7);
		p.SetStageComplete(1);
		p.SetDailyLevelComplete(0, 5, true);
		p.SetDailyStageComplete(0, true);
		p.SetDate();
		Make<TryteManager>().AddTryte(42);

		EngineHost.Reset();
		Application.persistentDataPath = dir;
		p = Make<PlayerPrefsManager>();
		Assert.False(p.IsFirstBoot());
		Assert.False(p.IsFirstDaily());
		Assert.True(p.IsMuted());
		Assert.True(p.IsLevelComplete(1, 7));
		Assert.True(p.IsStageComplete(1));
		Assert.True(p.IsDailyLevelComplete(0, 5));
		Assert.True(p.IsDailyStageComplete(0));
		Assert.Equal(OnlineManager.GetDate(), p.GetDate());
		Assert.Equal(42, Make<TryteManager>().GetTryteCount());
	}

	[Fact]
	public void AddTryteStopsAt999AndRaisesItsEvent()
	{
		Fresh();
		TryteManager t = Make<TryteManager>();
		int raised = 0;
		t.EventTryteCountUpdated += () => raised++;
		t.AddTryte(990);
		t.AddTryte(20);
		Assert.Equal(999, t.GetTryteCount());
		Assert.Equal(2, raised);
	}

	[Fact]
	public void EachLandedRewardTryteAddsOneAndUnlocksTheNextCodes()
	{
		Fresh();
		Make<GSM>();
		RewardTryte reward = Make<RewardTryte>();
		TryteManager t = Make<TryteManager>();
		t.code = ScriptableObject.CreateInstance<TryteCode>();
		t.code._codes = new TryteCodeObject[3];
		reward.SendMessage("OnTweenFinished");
		Assert.Equal(1, t.GetTryteCount());
		Assert.Equal(1, t.GetToUnlockCode(0));
		Assert.Equal(2, t.GetToUnlockCode(1));
		Assert.Equal(-1, t.GetToUnlockCode(2));
	}

	[Fact]
	public void TitleLettersInTheFirstSequenceAddTwentyOnlyUnderTwenty()
	{
		Fresh();
		Make<GSM>();
		TryteManager t = Make<TryteManager>();
		StateMenu menu;
		using (EngineHost.Loading())
		{
			menu = Make<StateMenu>();
			menu._title_L = UIEventListener.Get(new GameObject("L"));
			menu._title_Y = UIEventListener.Get(new GameObject("Y"));
			menu._title_N = UIEventListener.Get(new GameObject("N"));
			menu._title_E = UIEventListener.Get(new GameObject("E"));
		}
		System.Action<string> tap = letters =>
		{
			foreach (char c in letters)
			{
				UIEventListener l = c == 'L' ? menu._title_L : c == 'Y' ? menu._title_Y : c == 'N' ? menu._title_N : menu._title_E;
				l.onClick(l.gameObject);
			}
		};
		tap("NNYYLLE");
		Assert.Equal(0, t.GetTryteCount());
		tap("ENNYYLLEE");
		Assert.Equal(20, t.GetTryteCount());
	}
}
