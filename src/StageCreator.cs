/*
 * Builds a Stage asset as a Unity coroutine. A theme generates a fixed number of boards from
 * successive seeds, one board per frame. The boards are then sorted by difficulty, and the
 * finished Stage is yielded as the coroutine's last value.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StageCreator : MonoSingleton<StageCreator>
{
	public const int SEED_INCREASE = 333;
	private const int NUM_LEVELS = 25;
	private int _active_seed = 0;

	public StageCreator()
	{
	}

	public override void Init()
	{

	}
	


	/// <summary>
	/// Seeds step by SEED_INCREASE, so a_Seed 1000 gives 1000, 1333, 1666 and so on up to 8992 for
	/// the 25th board. The callback is told whether each board came back non-null.
	/// </summary>
	public IEnumerator CreateStage(int a_Seed, GenTheme a_theme, Delegates.BoolDelegate levelCreatedCallback)
	{
		_active_seed = a_Seed;
		Stage returnStage = ScriptableObject.CreateInstance<Stage>();
		returnStage.stage_id = string.Empty;


		List<BoardLayout> level_list = new List<BoardLayout>(NUM_LEVELS);

		returnStage._Levels = new BoardLayout[NUM_LEVELS];

		
		for (int i = 0; i < NUM_LEVELS; ++i) {
			BoardLayout bl = a_theme.GenerateBoard(_active_seed);
			level_list.Add(bl);
			_active_seed += SEED_INCREASE;
			
			if (levelCreatedCallback != null)
				levelCreatedCallback(bl != null);
			
			yield return new WaitForEndOfFrame();				
		}
		
		level_list.Sort(CompareLevelByDifficulty);
		returnStage._Levels = level_list.ToArray();
		returnStage.reward_count = a_theme.reward_count;


		yield return returnStage;
	}

	private static int CompareLevelByDifficulty(BoardLayout a, BoardLayout b)
	{
		if (a == null || b == null)
		{
			return 0;
		}
		
		if (a.difficulty > b.difficulty)
		{
			return 1;
		}
		else if (a.difficulty < b.difficulty) 
		{
			return -1;
		}
		else if (a.difficulty == b.difficulty)
		{
			return 0;
		}
		return 0;
	}
}
