// The note player, the audio prefab and mute, through the start.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MusicTests
{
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
}
