// Issue 4: the game view (palettes, board cell views, slides, rewards) and the orientation, through the start.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Issue4Tests
{
	class Fake : RewardAnimation
	{
		public List<string> log;
		float _end = float.MaxValue;
		public override void Play() { log.Add(name); _end = Time.time + 1f; }
		public override bool IsComplete() { return Time.time >= _end; }
	}

	static GameSession InLevel()
	{
		GameSession s = TestUtil.Menu();
		s.Click("btn_begin");
		s.Until("stage: WithinLevel\n");
		return s;
	}

	static CellView[] Cells() { return GameView.Instance.GetComponentsInChildren<CellView>(); }

	[Fact]
	public void ALevelSpawnsOneNamedCellViewPerCellAndLeavingDespawnsThem()
	{
		GameSession s = InLevel();
		int w = StateGame.Instance.SizeX;
		string[] cells = Enumerable.Range(0, w * StateGame.Instance.SizeY)
			.Where(i => GameBoard.Instance.GetCell(new IntVector2(i % w, i / w)).type != BoardCell.CellType.NULL)
			.Select(i => i.ToString()).ToArray();
		Assert.Equal(cells, Cells().Select(c => c.name).OrderBy(n => int.Parse(n)));
		CellView last = Cells().First(c => c.name == cells.Last());
		int li = int.Parse(cells.Last());
		Assert.True(Grid.Instance.GridToWorld(li % w, li / w) == last.transform.localPosition);
		Assert.True(last.transform.localScale == Vector3.one);

		s.Click("btn_pause");
		s.Run("wait 1");
		s.Click("btn_pause_menu");
		s.Until("> LevelSelect\n");
		Assert.Empty(Cells());
	}

	[Fact]
	public void APaletteSwapIsAnnouncedAndRecoloursTheCells()
	{
		InLevel();
		int swaps = 0;
		GameView.Instance.EventPaletteSwapped += () => swaps++;
		GameView.Instance.SetColourPalette(1);
		Assert.Equal(1, swaps);
		LynePalette p = GameView.Instance.avaliablePalettes[1];
		Assert.Same(p, GameView.Instance.currentPalette);
		foreach (CellView c in Cells())
		{
			BoardCell.CellType t = GameBoard.Instance.GetCell(new IntVector2(int.Parse(c.name) % StateGame.Instance.SizeX, int.Parse(c.name) / StateGame.Instance.SizeX)).type;
			Assert.True(p.GetCellColour(t) == c.shapeMesh.mesh.colors[0]);
		}
		Assert.True(p.GetCellColour(BoardCell.CellType.TYPE1) == GameView.Instance.shape1_colours[0]);
	}

	[Fact]
	public void ASlideCallsBackOnlyAtItsEndOnTheSideItNames()
	{
		GameSession s = TestUtil.Menu();
		GameView v = GameView.Instance;
		int done = 0, events = 0;
		v.EventUIAnimationComplete += () => events++;
		v.Animate(GameView.AnimateDir.Left, true, () => done++);
		s.Run("wait 0.25");
		Assert.Equal(0, done + events);
		s.Run("wait 0.5");
		Assert.Equal(1, done);
		Assert.Equal(1, events);
		Assert.True(Grid.Instance.ScreenToWorld(new Vector3(-2, 0, 0)) == v.transform.position);
		v.Animate(GameView.AnimateDir.Up);
		s.Run("wait 1");
		Assert.Equal(2, events);
		Assert.True(Grid.Instance.ScreenToWorld(new Vector3(0, 2, 0)) == v.transform.position);
	}

	[Fact]
	public void QueuedRewardsPlayInOrderAndCompleteAfterTheLast()
	{
		GameSession s = TestUtil.Menu();
		GameView v = GameView.Instance;
		List<string> log = new List<string>();
		Fake a = new GameObject("a").AddComponent<Fake>(), b = new GameObject("b").AddComponent<Fake>();
		a.log = b.log = log;
		s.Run("wait 0.5");
		Assert.False(v.IsRewardAnimationComplete());
		v.AddToRewardAnimStack(a);
		v.AddToRewardAnimStack(b);
		s.Run("wait 0.5");
		Assert.Equal(new[] { "a" }, log);
		s.Run("wait 1");
		Assert.Equal(new[] { "a", "b" }, log);
		Assert.False(v.IsRewardAnimationComplete());
		s.Run("wait 1");
		Assert.True(v.IsRewardAnimationComplete());
	}

	[Fact]
	public void AnOrientationChangeTurnsTheCellViews()
	{
		GameSession s = InLevel();
		int changes = 0;
		InputOrientation.Instance.EventOrientationChanged += () => changes++;
		s.Run("orient LandscapeLeft");
		s.Run("wait 1");
		s.Run("orient FaceUp");
		s.Run("wait 0.5");
		Assert.Equal(1, changes);
		Assert.Equal(InputOrientation.Orientation.LandscapeLeft, InputOrientation.Instance.currOrientation);
		foreach (CellView c in Cells())
			Assert.Equal(90f, c.transform.localRotation.eulerAngles.z, 1);
	}
}
