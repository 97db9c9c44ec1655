// Issue 6: playing levels (TargetManager on the real GameBoard), Generation and the campaign data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class Issue6Tests
{
	// A 4x3 board: TYPE1 across row 0, TYPE2 across row 1, row 2 empty.
	static BoardLayout Rows()
	{
		BoardLayout b = ScriptableObject.CreateInstance<BoardLayout>();
		b.size_x = 4;
		b.size_y = 3;
		b.layout = new BoardCell[12];
		for (int i = 0; i < 12; i++)
			b.layout[i] = i < 8 ? new BoardCell(i < 4 ? BoardCell.CellType.TYPE1 : BoardCell.CellType.TYPE2, i % 4 == 0 || i % 4 == 3) : new BoardCell();
		return b;
	}

	// The game started with a campaign whose first level is a_Board, played up to WithinLevel.
	static GameSession Play(BoardLayout a_Board)
	{
		GameSession s = new GameSession(Path.Combine(Path.GetTempPath(), "issue6_" + Guid.NewGuid()));
		s.Run("wait 3");
		GameProgression p = ScriptableObject.CreateInstance<GameProgression>();
		p._Stages = new Stage[] { ScriptableObject.CreateInstance<Stage>() };
		p._Stages[0]._Levels = new BoardLayout[] { a_Board, a_Board };
		GSM.Instance.normal_progression = p;
		GSM.Instance.GoFromMenuToLevelOne();
		s.Run("wait 3");
		Assert.Same(StateGame.Instance.GetState(StateGame.GameStage.WithinLevel), StateGame.Instance.CurrentState());
		return s;
	}

	static string At(int x, int y)
	{
		Vector3 p = Grid.Instance.gameCamera.WorldToScreenPoint(Grid.Instance.GridToWorld(x, y) + GameView.Instance.transform.position);
		return string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);
	}

	static void Draw(GameSession s, IList<IntVector2> a_Path)
	{
		for (int i = 0; i < a_Path.Count; i++)
			s.Run((i == 0 ? "down " : "move ") + At(a_Path[i].x, a_Path[i].y));
		s.Run("up");
	}

	static string PathText(int i)
	{
		return string.Join(" ", Array.ConvertAll(TargetManager.Instance.GetPath(i).ToArray(), c => c.x + "," + c.y));
	}

	static int Count(int x, int y) { return GameBoard.Instance.GetNumCrossing(new IntVector2(x, y)); }

	// Depth-first search for one path per type on the real GameBoard (its counters and IsValidType), never stepping
	// straight back as TargetManager reads that as a step back. Leaves the board's counters as the solution sets them.
	static List<IntVector2>[] Solve(BoardLayout l)
	{
		StateGame.Instance.SetGridSize(new IntVector2(l.size_x, l.size_y), false);
		GameBoard.Instance.InitLevel(l);
		List<IntVector2>[] paths = new List<IntVector2>[3];
		return From(l, 0, paths) ? paths : null;
	}

	static bool From(BoardLayout l, int t, List<IntVector2>[] paths)
	{
		if (t == 3)
			return GameBoard.Instance.GridComplete();
		int s = Array.FindIndex(l.layout, c => c.isEnding && c.type == BoardCell.CellType.TYPE1 + t);
		if (s < 0)
			return From(l, t + 1, paths);
		paths[t] = new List<IntVector2> { new IntVector2(s % l.size_x, s / l.size_x) };
		GameBoard.Instance.StartConnection(paths[t][0]);
		if (Walk(l, t, paths))
			return true;
		GameBoard.Instance.RemoveConnection(paths[t][0]);
		return false;
	}

	static bool Walk(BoardLayout l, int t, List<IntVector2>[] paths)
	{
		GameBoard b = GameBoard.Instance;
		List<IntVector2> p = paths[t];
		IntVector2 cur = p[p.Count - 1];
		if (p.Count > 1 && b.IsNodeEnding(cur))
		{
			for (int i = 0; i < l.layout.Length; i++)
				if (l.layout[i].type == BoardCell.CellType.TYPE1 + t && !b.CellComplete(new IntVector2(i % l.size_x, i / l.size_x)))
					return false;
			return From(l, t + 1, paths);
		}
		for (int dy = -1; dy <= 1; dy++)
			for (int dx = -1; dx <= 1; dx++)
			{
				IntVector2 n = new IntVector2(cur.x + dx, cur.y + dy);
				if (n.x < 0 || n.y < 0 || n.x >= l.size_x || n.y >= l.size_y || n == cur || (p.Count > 1 && p[p.Count - 2] == n)
					|| !b.IsValidType(BoardCell.CellType.TYPE1 + t, cur, n))
					continue;
				b.AddConnection(cur, n);
				p.Add(n);
				if (Walk(l, t, paths))
					return true;
				p.RemoveAt(p.Count - 1);
				b.RemoveConnection(n);
			}
		return false;
	}

	[Fact]
	public void AnEndingStartsAPathAndOnlyTheTouchedPathCounts()
	{
		GameSession s = Play(Rows());
		s.Run("down " + At(3, 0));
		Assert.Equal("3,0", PathText(0));
		Assert.Equal(1, Count(3, 0));
		s.Run("move " + At(2, 0));
		s.Run("up");
		s.Run("down " + At(3, 0));
		Assert.Equal("3,0", PathText(0));
		Assert.Equal(0, Count(2, 0));
		Assert.False(TargetManager.Instance.IsPathComplete(BoardCell.CellType.TYPE1));
	}

	[Fact]
	public void AWrongTypeStepIsRefusedShownAndCountedNowhere()
	{
		GameSession s = Play(Rows());
		s.Run("down " + At(0, 0));
		s.Run("move " + At(1, 1));
		Assert.Equal("0,0", PathText(0));
		Assert.Equal(0, Count(1, 1));
		Assert.Equal(1, Count(0, 0));
		Assert.Equal(new IntVector2(1, 1), typeof(TargetViewNegative).GetField("_NegativeTo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(TargetViewNegative.Instance));
	}

	[Fact]
	public void AStepBackGivesItsCounterBackAndTouchingAnEarlierCellCutsThere()
	{
		GameSession s = Play(Rows());
		s.Run("down " + At(0, 0));
		s.Run("move " + At(1, 0));
		s.Run("move " + At(2, 0));
		s.Run("move " + At(1, 0));
		Assert.Equal("0,0 1,0", PathText(0));
		Assert.Equal(0, Count(2, 0));
		s.Run("move " + At(2, 0));
		s.Run("move " + At(3, 0));
		s.Run("up");
		Assert.True(TargetManager.Instance.IsPathComplete(BoardCell.CellType.TYPE1));
		s.Run("down " + At(1, 0));
		Assert.Equal("0,0 1,0", PathText(0));
		Assert.Equal(0, Count(2, 0) + Count(3, 0));
		Assert.Equal(1, Count(1, 0));
	}

	[Fact]
	public void AFullSolutionCompletesTheGridAndEndsTheLevel()
	{
		GameSession s = Play(Rows());
		Draw(s, new[] { new IntVector2(0, 0), new IntVector2(1, 0), new IntVector2(2, 0), new IntVector2(3, 0) });
		Assert.False(TargetManager.Instance.IsAllPathsComplete());
		Draw(s, new[] { new IntVector2(3, 1), new IntVector2(2, 1), new IntVector2(1, 1), new IntVector2(0, 1) });
		Assert.True(TargetManager.Instance.IsAllPathsComplete());
		Assert.True(GameBoard.Instance.GridComplete());
		Assert.Same(StateGame.Instance.GetState(StateGame.GameStage.EndingLevel), StateGame.Instance.CurrentState());
		s.Run("wait 3");
		Assert.Equal(1, StateGame.Instance.GetCurrentLevel());
		Assert.Equal("", PathText(0) + PathText(1));
	}

	static BoardLayout Generate(int seed, int sx, int sy, int l1, int l2, int l3, int maxMulti, int maxCrossing, out bool made)
	{
		Generation g = new GameObject("gen").AddComponent<Generation>();
		g._Seed = seed;
		g.sizex = sx;
		g.sizey = sy;
		g.lyne1Length = l1;
		g.lyne2Length = l2;
		g.lyne3Length = l3;
		g.maxMulti = maxMulti;
		g.maxNumCrossing = maxCrossing;
		return g.GenerateGameBoard(out made);
	}

	[Fact]
	public void AGeneratedBoardHasTheAskedShapeAndTheRealTargetManagerAcceptsASolution()
	{
		EngineHost.Reset();
		bool made;
		BoardLayout b = Generate(11, 4, 5, 9, 7, 6, 2, 3, out made);
		Assert.True(made);
		Assert.Equal(new[] { 4, 5, 20 }, new[] { b.size_x, b.size_y, b.layout.Length });
		int multis = 0, visits = 0;
		int[] endings = new int[5];
		foreach (BoardCell c in b.layout)
		{
			visits += c.maxNumCrossing;
			if (c.isEnding) endings[(int)c.type]++;
			if (c.type == BoardCell.CellType.MULTI) { multis++; Assert.InRange(c.maxNumCrossing, 2, 3); Assert.False(c.isEnding); }
			else Assert.Equal(c.type == BoardCell.CellType.NULL ? 0 : 1, c.maxNumCrossing);
		}
		Assert.Equal(22, visits);
		Assert.InRange(multis, 1, 2);
		Assert.Equal(new[] { 0, 0, 2, 2, 2 }, endings);
		Assert.Equal(SerializeHelper.SerializeObject(b), SerializeHelper.SerializeObject(Generate(11, 4, 5, 9, 7, 6, 2, 3, out made)));

		// Without MULTI cells every type has exactly its length; an impossible ask makes nothing.
		b = Generate(3, 4, 4, 6, 5, 4, 0, 3, out made);
		for (int t = 0; t < 3; t++)
			Assert.Equal(6 - t, Array.FindAll(b.layout, c => c.type == BoardCell.CellType.TYPE1 + t).Length);
		Assert.Null(Generate(3, 3, 3, 6, 5, 0, 0, 2, out made));
		Assert.False(made);

		b = Generate(11, 4, 5, 9, 7, 6, 2, 3, out made);
		GameSession s = Play(b);
		List<IntVector2>[] paths = Solve(b);
		Assert.NotNull(paths);
		GameBoard.Instance.InitLevel(b);
		foreach (List<IntVector2> p in paths)
			Draw(s, p);
		Assert.True(GameBoard.Instance.GridComplete());
		Assert.True(TargetManager.Instance.IsAllPathsComplete());
	}

	[Fact]
	public void EveryCampaignLevelIsSolvable()
	{
		GameProgression c = SerializeHelper.DeserializeObject<GameProgression>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "campaign.xml")));
		new GameSession(Path.Combine(Path.GetTempPath(), "issue6_" + Guid.NewGuid())).Run("wait 3");
		Assert.Equal(new[] { "A", "B" }, Array.ConvertAll(c._Stages, st => st.stage_id));
		// The tutorial's first level: one line from (0, 1) to (2, 1).
		Assert.True(c._Stages[0]._Levels[0].layout[3].isEnding && c._Stages[0]._Levels[0].layout[5].isEnding);
		foreach (Stage st in c._Stages)
		{
			Assert.Equal(25, st._Levels.Length);
			foreach (BoardLayout l in st._Levels)
				Assert.NotNull(Solve(l));
		}
	}
}
