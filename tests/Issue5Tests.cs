// Issue 5: UIUtil's sizes, the pause panel's slide, a daily StageButton and the About screen, through the start.
using System.Linq;
using UnityEngine;
using Xunit;

public class Issue5Tests
{
	static void Near(Vector3 a, Vector3 b)
	{
		Assert.True((a - b).magnitude < 0.5f, a + " != " + b);
	}

	[Fact]
	public void UIUtilAgreesWithGridAndFollowsTheScreen()
	{
		GameSession s = TestUtil.Menu();
		s.Run("wait 1");
		UIUtil u = Object.FindObjectOfType<UIUtil>();
		IntVector2 g = new IntVector2(4, 8);
		Assert.True(u.IsCustomGridSetUp);
		// 720x1280: the padded 8 rows fill the height, 1280 / 8.8 pixels a cell; the menu's grid is 4x8 too.
		Assert.Equal(1280 / 8.8f, u.GetPixelWorldUnitSize(g), 2);
		Assert.Equal(1280 / 8.8f, u.PixelWorldUnitLen, 2);
		Near(new Vector3(360, 640), u.WorldToPixelPos(Grid.Instance.ScreenToWorld(new Vector3(1, 1))));
		Near(new Vector3(-1.5f, 3.5f) * (1280 / 8.8f), u.WorldToPixelPos(Grid.Instance.GridToWorld(Vector2.zero, g), g));

		int fired = 0;
		u.EventSizesSetUp += () => fired++;
		s.Run("size 1280 720");
		s.Run("wait 1");
		Assert.Equal(1, fired);
		Assert.Equal(720 / 8.8f, u.GetPixelWorldUnitSize(g), 2);
		Near(new Vector3(640, 360), u.WorldToPixelPos(Grid.Instance.ScreenToWorld(new Vector3(1, 1))));
	}

	[Fact]
	public void PausePanelSlidesInAndReportsItsSlideOut()
	{
		GameSession s = TestUtil.Menu();
		s.Click("btn_begin");
		s.Until("stage: WithinLevel\n");
		PanelSlide slide = Object.FindObjectOfType<PanelSlide>();
		int hidden = 0;
		slide.EventHideAnimFinished += () => hidden++;
		Assert.DoesNotContain("btn_resume", TestUtil.Clicks(s.Run("screen")));

		Assert.DoesNotContain("Exception", s.Click("btn_pause"));
		Assert.True(slide.isAnimating);
		s.Run("wait 1");
		Assert.False(slide.isAnimating);
		Assert.Equal(Vector3.zero, slide.content.localPosition);
		Assert.Contains("btn_resume", TestUtil.Clicks(s.Run("screen")));

		s.Run("key Escape");
		Assert.True(slide.isAnimating);
		Assert.Equal(0, hidden);
		s.Run("wait 1");
		Assert.Equal(1, hidden);
		Assert.DoesNotContain("btn_resume", TestUtil.Clicks(s.Run("screen")));
	}

	[Fact]
	public void DailyStageButtonShowsItsStageAndOpensItsLevels()
	{
		string dir = TestUtil.Seeded(2);
		PlayerPrefsManager.Instance.SetNotFirstDaily();
		GameSession s = TestUtil.Menu(dir);
		s.Click("btn_daily");
		string v = s.Until(x => TestUtil.Clicks(x).Contains("btn_daily_stage_1"), 120);
		Assert.Equal(OnlineManager.Instance.progression[0].stage_id, TestUtil.Label(v, "btn_daily_stage_1_label"));

		StateGame.Instance.SetStage(2);
		s.Click("btn_daily_stage_1");
		s.Until("state: Menu > DailySelect > LevelSelect\n");
		Assert.Equal(0, StateGame.Instance.GetCurrentStage());
		Assert.Equal(StateGame.GameType.Daily, StateGame.Instance.gameType);
	}

	[Fact]
	public void AboutOpensFromTheMenuAndEscapeReturns()
	{
		GameSession s = TestUtil.Menu(TestUtil.Seeded(5));
		s.Click("btn_about");
		string v = s.Until("state: Menu > About\n");
		Assert.StartsWith("1.0.6.", TestUtil.Label(v, "label_version"));
		v = s.Until(x => TestUtil.Clicks(x).Contains("btn_about_back"), 2);

		s.Run("key Escape");
		s.Until("state: Menu\n");
		s.Run("wait 1");
		Near(Vector3.zero, GameView.Instance.transform.position);
		Assert.Contains("btn_about", TestUtil.Clicks(s.Run("screen")));
	}
}
