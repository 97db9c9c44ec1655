using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The C major scale's notes and two modes over them; plays the next note of the current mode.
/// </summary>
public class CMajorModes {

	readonly MusicNote[] _notes = {
		new MusicNote("C4", "note_c4"), new MusicNote("D4", "note_d4"), new MusicNote("E4", "note_e4"),
		new MusicNote("F4", "note_f4"), new MusicNote("G4", "note_g4"), new MusicNote("A4", "note_a4"),
		new MusicNote("B4", "note_b4"), new MusicNote("C5", "note_c5"), new MusicNote("D5", "note_d5")
	};

	// Eight steps from C; each step lists the steps that may follow it (the tonic triad is favoured).
	public readonly MusicMode IONIAN = new MusicMode(0, Logic(
		new[] {2, 4, 7}, new[] {0, 2, 4}, new[] {1, 3, 4}, new[] {2, 4, 5},
		new[] {0, 2, 5, 7}, new[] {3, 4, 6}, new[] {4, 5, 7}, new[] {2, 4, 5, 6}));

	// Eight steps from D; leans on D, F, A and the raised sixth B.
	public readonly MusicMode DORIAN = new MusicMode(1, Logic(
		new[] {2, 4, 5}, new[] {0, 2}, new[] {0, 3, 4}, new[] {2, 4},
		new[] {2, 5, 7}, new[] {4, 6, 7}, new[] {5, 7}, new[] {2, 4, 5}));

	MusicMode _mode;
	int _step;

	public CMajorModes() {
		SetMode(IONIAN);
	}

	static List<List<int>> Logic(params int[][] steps) {
		List<List<int>> logic = new List<List<int>>();
		foreach (int[] next in steps) logic.Add(new List<int>(next));
		return logic;
	}

	// The mode starts over at its first step.
	public void SetMode(MusicMode mode) {
		_mode = mode;
		_step = -1;
	}

	public void PlayNote(bool lowpass) {
		if (_step < 0) {
			_step = 0;
		} else {
			List<int> next = _mode.logic[_step];
			_step = next[Random.Range(0, next.Count)];
		}
		string file = _notes[_mode.position + _step].audioFile;
		AudioController.Play(lowpass ? file + "_lp" : file);
	}
}
