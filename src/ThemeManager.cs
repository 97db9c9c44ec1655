/*
 * A singleton holding the active ThemeList. On Init it loads the list from an XML file, or, when
 * loading fails, creates it from the built-in themes and saves it. Every load or replacement
 * rebuilds the day groups and raises EventThemeListUpdated. GetTodaysThemes draws the day's themes
 * from consecutive seeds and returns them ordered by reward.
 */
using UnityEngine;
using System.Collections.Generic;


public class ThemeManager : MonoSingleton<ThemeManager>
{
	public const string _filename = "vecflo_theme_list";
	public const string _default_save_path = "Scenes/GameData/ThemeList/";

	private ThemeList _theme_list;

	public event Delegates.VoidDelegate EventThemeListUpdated;

	public override void Init()
	{
		LoadFromLocal();
	}

	public int GetThemeListVersion()
	{
		if (_theme_list == null)
		{
			LoadFromLocal();
		}
		
		if (_theme_list == null)
		{
			return 0;
		}
		
		return _theme_list._theme_list_version;
	}




	public int GetNumStagesForDay(int day)
	{
		if (_theme_list == null)
		{
			Debug.Log("Theme list null.");
			return 2;
		}

		return _theme_list.GetNumSetsForDay(day);
	}

	public GenTheme GetTheme()
	{
		Debug.LogError("Not implemented");
		return null;
	}
	

	public void TestTheme(GenTheme theme, int num_levels, int seed = -1)
	{
	}

	public void SetThemeList(ThemeList list)
	{
		_theme_list = list;
		// Day groups are rebuilt before listeners are told, so themes drawn from the handler see
		// the new list.
		_theme_list.InitDayLists();
		
		if (EventThemeListUpdated != null)
		{
			EventThemeListUpdated();
		}
	}
	
	public static void SaveThemeList(ThemeList theme_list)
	{
		string filename = _filename + ".xml";
		Debug.Log("SaveData themelist ...");
		SerializeHelper.SaveData<ThemeList>(theme_list, filename);
	}
	
	public string GetThemeListAsString()
	{
		string ret = string.Empty;
		
		if (_theme_list != null)
		{
			ret = SerializeHelper.SerializeObject(_theme_list);			
		}
		
		return ret;
	}

	public GenTheme[] GetTodaysThemes(int seed, int num_themes, int day_id)
	{
		if (_theme_list == null)
		{
			LoadFromLocal();
		}
		
		GenTheme[] themes = new GenTheme[num_themes];
		Random.seed = seed;
		for (int i = 0; i < num_themes; ++i)
		{
			// Each pick reseeds with seed, seed+1 and so on, so seed 50 with three themes draws
			// with 50, 51 and 52. The same day may return the same theme more than once.
			themes[i] = _theme_list.GetRndThemeForDay(day_id, seed);
			seed++;
		}

		List<GenTheme> themeList = new List<GenTheme>(themes);		
		// Sorts by ascending reward_count. A null entry compares equal to everything, so its place
		// in the result is not set by reward.
		themeList.Sort(CompareThemeByReward);		
		
		return themeList.ToArray();
	}

	private static int CompareThemeByReward(GenTheme a, GenTheme b)
	{
		if (a == null || b == null)
		{
			return 0;
		}
		if (a.reward_count > b.reward_count)
		{
			return 1;
		}
		else if (a.reward_count < b.reward_count) 
		{
			return -1;
		}
		else if (a.reward_count == b.reward_count)
		{
			return 0;
		}
		return 0;
	}

	private void LoadFromLocal()
	{
		bool loaded		= false;
		string filename = _filename + ".xml";
		loaded			= SerializeHelper.LoadData<ThemeList>(filename, ref _theme_list);
		
		if (!loaded)
		{
			Debug.Log("ThemeList unable to load, creating new...");
			_theme_list = new ThemeList();
			_theme_list.InitLocalThemes();
			// The fallback list is written out at once, so the next load reads the file instead of
			// rebuilding it.
			SaveThemeList(_theme_list);
		}
		_theme_list.InitDayLists();
		
		if (EventThemeListUpdated != null)
		{
			EventThemeListUpdated();
		}
	}
}
