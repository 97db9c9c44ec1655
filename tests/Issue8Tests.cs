// Issue 8: the note player, the audio prefab and mute, through the start.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class Issue8Tests
{
	// Draws the level's solution; what it printed.
	static string Draw(GameSession s, out int cells)
	{
		s.Until("stage: WithinLevel\n");
		cells = TestUtil.Paths().Sum(p => p.Count);
		return s.Solve();
	}

	static string[] Notes(string printed)
	{
		return Regex.Matches(printed, @"play (note_\w+) \(_scale\)").Select(m => m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void DrawingPlaysOneNotePerCellInTheLevelsModeAndTheEndThemeFadesThem()
	{
		GameSession s = TestUtil.Menu();
		s.Click("btn_begin");
		int cells;
		string first = Draw(s, out cells);
		string[] notes = Notes(first);
		Assert.Equal(cells, notes.Length);
		Assert.Equal("note_c4", notes[0]);
		Assert.DoesNotContain("note_d5", notes);
		Assert.Contains("play glamour", first);
		Assert.Contains("fade note_", first);

		string second = Draw(s, out cells);
		notes = Notes(second);
		Assert.Equal(cells, notes.Length);
		Assert.Equal("note_d4", notes[0]);
		Assert.DoesNotContain("note_c4", notes);
	}

	[Fact]
	public void TheMenuPlaysItsAmbientNoteEvery6AndAHalfTo10Seconds()
	{
		GameSession s = TestUtil.Menu();
		List<float> at = new List<float>();
		for (int i = 0; i < 40 * 4; i++)
			if (s.Run("wait 0.25").Contains("play _menu_amb (_amb) volume 1")) at.Add(Time.time);
		Assert.True(at.Count >= 4);
		for (int i = 1; i < at.Count; i++) Assert.InRange(at[i] - at[i - 1], 6.5f, 10.25f);
	}

	[Fact]
	public void MutingFromTheMenuSilencesLaterPlaysAlsoAfterARestart()
	{
		string dir = TestUtil.Seeded(0);
		GameSession s = TestUtil.Menu(dir);
		s.Click("btn_mute");
		Assert.Contains("volume 0", s.Run("wait 12"));
		s = TestUtil.Menu(dir);
		string printed = s.Run("wait 12");
		Assert.Contains("play _menu_amb (_amb) volume 0", printed);
		Assert.DoesNotContain("volume 1", printed);
	}
}
