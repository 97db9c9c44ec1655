/*
 * Holds a serializable set of generation themes plus a per-weekday count of sets to play.
 * InitLocalThemes fills a built-in list of five themes. InitDayLists groups themes by spawn_day
 * into a lookup that GetRndThemeForDay reads, and a pick from the whole list is the fallback when
 * a day has no group. Random picks reseed UnityEngine.Random with the given seed, so the same seed
 * gives the same theme.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ThemeList
{
	public int _theme_list_version = 1;
	public GenTheme[] _themes;
	
	public int[] _week_day_num_sets;
	
	/// <summary>
	/// Stays null until InitDayLists runs, and until then every day lookup falls back to
	/// GetRndTheme.
	/// </summary>
	private Dictionary<int, List<GenTheme>> _day_themes;

	public ThemeList()
	{
		_theme_list_version = 1;
		_themes = null;
		

	}

	public int GetNumSetsForDay(int day)
	{
		// The weekday index is the day modulo 7, so day 9 reads slot 2. A missing or too-short
		// array yields the default of 2 sets.
		day = day % 7;
		
		if (_week_day_num_sets == null || day >= _week_day_num_sets.Length)
		{
			Debug.Log("Num sets week day array error.");
			return 2;
		}
		return _week_day_num_sets[day];
	}

	public GenTheme GetRndThemeForDay(int day, int seed)
	{
		// Seeding here makes the pick repeatable for a given seed. It also resets the global Unity
		// random state for any later caller.
		UnityEngine.Random.seed = seed;
		if (_day_themes == null || !_day_themes.ContainsKey(day))
		{
			if (_day_themes == null)
			{
				Debug.LogWarning("Theme day dictionary is null.");
			}
			return GetRndTheme(seed);
		}
		
		if (_day_themes.ContainsKey(day) && _day_themes[day].Count <= 0)
		{
			return GetRndTheme(seed);
		}
		
		if (day < 0)
		{
			return GetRndTheme(seed);
		}
		else
		{
			return _day_themes[day][UnityEngine.Random.Range(0, _day_themes[day].Count)];
		}
	}

	public GenTheme GetRndTheme(int seed)
	{
		UnityEngine.Random.seed = seed;
		if (_themes != null && _themes.Length > 0)
		{
			return _themes[UnityEngine.Random.Range(0, _themes.Length)];
		}
		return null;
	}
	
	public void InitDayLists()
	{
		_day_themes = new Dictionary<int, List<GenTheme>>();
		
		// With no themes the dictionary stays empty, so every day falls back to GetRndTheme, which
		// then returns null.
		if (_themes == null)
		{
			return;
		}
		
		// Keys run from -1 to 6, so every theme's spawn_day must lie in that range or the indexer
		// below throws KeyNotFoundException.
		for (int i= -1; i < 7; ++i)
		{
			_day_themes.Add(i, new List<GenTheme>());
		}
		
		for (int i = 0; i < _themes.Length; ++i)
		{
			_day_themes[_themes[i].spawn_day].Add(_themes[i]);
		}
	}

	public void InitLocalThemes()
	{
		// Index 0 is Monday, as the theme comments mark it. That gives two sets Monday to
		// Wednesday, one on Thursday and Friday, and three at the weekend.
		_week_day_num_sets = new int[7];
		_week_day_num_sets[0] = 2;
		_week_day_num_sets[1] = 2;
		_week_day_num_sets[2] = 2;
		_week_day_num_sets[3] = 1;
		_week_day_num_sets[4] = 1;
		_week_day_num_sets[5] = 3;
		_week_day_num_sets[6] = 3;
		
		_theme_list_version = 1;
		_themes = new GenTheme[5];
		
		GenTheme theme = null;
		
		theme = new GenTheme();
		theme.size_min = new IntVector2(3, 4);
		theme.size_max = new IntVector2(3, 5);
		theme.lyne_type_num = 2;
		theme.lyne_length_min = 12;
		theme.lyne_length_max = 16;
		theme.lyne_length_variance = 3;
		theme.lyne_size_multi = 1.0f;
		theme.lyne_size_increase = 1;
		theme.multi_crossing_max = 4;
		theme.multi_max = 6;
		theme.reward_count = 2;
		theme.spawn_day = 1; //Tue
		_themes[0] = theme;
		
		theme = new GenTheme();
		theme.size_min = new IntVector2(3, 3);
		theme.size_max = new IntVector2(3, 3);
		theme.lyne_type_num = 2;
		theme.lyne_length_min = 8;
		theme.lyne_length_max = 10;
		theme.lyne_length_variance = 4;
		theme.lyne_size_multi = 1.0f;
		theme.lyne_size_increase = 0;
		theme.multi_crossing_max = 2;
		theme.multi_max = -1;
		theme.reward_count = 1;
		theme.spawn_day = 0; //Mon
		_themes[1] = theme;
		
		theme = new GenTheme();
		theme.size_min = new IntVector2(3, 4);
		theme.size_max = new IntVector2(3, 4);
		theme.lyne_type_num = 3;
		theme.lyne_length_min = 10;
		theme.lyne_length_max = 15;
		theme.lyne_length_variance = 1;
		theme.lyne_size_multi = 1.0f;
		theme.lyne_size_increase = 0;
		theme.multi_crossing_max = 2;
		theme.multi_max = 5;
		theme.reward_count = 3;
		theme.spawn_day = 2; //Wed
		_themes[2] = theme;
		
		theme = new GenTheme();
		theme.size_min = new IntVector2(3, 4);
		theme.size_max = new IntVector2(3, 8);
		theme.lyne_type_num = 3;
		theme.lyne_length_min = 10;
		theme.lyne_length_max = 15;
		theme.lyne_length_variance = 1;
		theme.lyne_size_multi = 1.0f;
		theme.lyne_size_increase = 1;
		theme.multi_crossing_max = 2;
		theme.multi_max = 5;
		theme.reward_count = 4;
		theme.spawn_day = 3;	//Thur
		_themes[3] = theme;
		
		theme = new GenTheme();
		theme.size_min = new IntVector2(4, 5);
		theme.size_max = new IntVector2(4, 8);
		theme.lyne_type_num = 3;
		theme.lyne_length_min = 24;
		theme.lyne_length_max = 28;
		theme.lyne_length_variance = 3;
		theme.lyne_size_multi = 1.0f;
		theme.lyne_size_increase = 1;
		theme.multi_crossing_max = 4;
		theme.multi_max = 7;
		theme.reward_count = 5;
		theme.spawn_day = 4; //Fri
		_themes[4] = theme;
	}
}
