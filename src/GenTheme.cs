/*
 * Holds tunable ranges for random board generation and turns a seed into settings on the
 * Generation singleton. GenerateBoard seeds Unity's random generator, then picks a board size and
 * a total line length. It splits that length across up to three line types and asks Generation to
 * build the board, retrying with the next seed when building fails.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GenTheme {

	const int MaxGenerationAttempts = 6;	// to avoid potential infinite loop when using seeds

	public int lyne_length_variance;
	public int lyne_size_increase;
	public int lyne_type_num;
	public int lyne_length_min;
	public int lyne_length_max;
	public float lyne_size_multi;

	public IntVector2 size_min;
	public IntVector2 size_max;

	public int multi_crossing_max;
	public int multi_max;

	public int reward_count;
	public int reward_rank;

	public int spawn_day;
	public float spawn_chance_mod;		// modifies all boards' spawn_chances
	public 	GenTheme()
	{
		size_min = new IntVector2(3,3);
		size_max = new IntVector2(4,8);

		lyne_type_num = 2;
		lyne_length_min = 8;
		lyne_length_max = 8;
		lyne_size_multi = 1.0f;

		multi_crossing_max = 2;
		multi_max = -1;

		reward_count = 1;
		spawn_chance_mod = 1f;

		spawn_day = -1;

	}

	/// <summary>
	/// Tries seed, seed+1 and so on for up to six attempts; the layout from the last attempt is
	/// returned even when none succeeded, and the warning names the first seed.
	/// </summary>
	public BoardLayout GenerateBoard(int seed)
	{
		BoardLayout out_layout = null;
		bool made = false;
		int debug_seed = seed;

		for(int i = 0; i < MaxGenerationAttempts && !made; ++i)
		{
			InitGenVariables(seed);

			out_layout = Generation.Instance.GenerateGameBoard(out made);
			if( !made )
			{
				seed++;
			}
		}

		if( !made )
		{
			Debug.LogWarning("ThemeGen Fail: " + debug_seed);
		}

		return out_layout;
	}

	void InitGenVariables(int seed)
	{
		UnityEngine.Random.seed = seed;
		Generation.Instance._Seed = seed;

		IntVector2 size = GetSize();
		Generation.Instance.sizex = size.x;
		Generation.Instance.sizey = size.y;
		// A negative multi_max such as the default -1 passes through unchanged; otherwise the cap
		// grows by one for each row or column above size_min.
		int max_multi = multi_max;
		if(max_multi >= 0)
		{
			max_multi += size.x - size_min.x;
			max_multi += size.y - size_min.y;
		}
		Generation.Instance.maxMulti = max_multi;
		Generation.Instance.maxNumCrossing = multi_crossing_max;

		int total_length = GetTotalLyneLength();
		int size_diff = 0;
		// With size_min (3,3), size (4,5), lyne_size_multi 1 and lyne_size_increase 0, the extra
		// is 1*5 + 2*4 = 13, so a total of 8 becomes 21.
		size_diff += (size.x - size_min.x) * (int)(size.y * lyne_size_multi + lyne_size_increase);
		size_diff += (size.y - size_min.y) * (int)(size.x * lyne_size_multi + lyne_size_increase);
		total_length += size_diff;

		List<int> lengths = new List<int>();
		lengths.Add(0);
		lengths.Add(0);
		lengths.Add(0);

		// split variance evenly between all lyne types
		int length_var = lyne_length_variance * lyne_type_num;
		total_length -= length_var;
		
		// distribute the remaining length evenly between the lyne types
		while(total_length > 0)
		{
			// Round-robin dealing: with two types and no variance, 21 becomes 11, 10, 0; the third
			// slot fills only when lyne_type_num is 3 or more.
			if(lyne_type_num >= 1 && total_length > 0)
			{
				lengths[0]++;
				total_length--;
			}
			if(lyne_type_num >= 2 && total_length > 0)
			{
				lengths[1]++;
				total_length--;
			}
			if(lyne_type_num >= 3 && total_length > 0)
			{
				lengths[2]++;
				total_length--;
			}
		}

		int index = 0;		
		// add variance
		while(length_var > 0)
		{
			// The integer Random.Range excludes its upper bound, so variance goes only to the
			// first lyne_type_num slots.
			index = Random.Range(0, lyne_type_num);
			lengths[index]++;
			length_var--;
		}

		// make sure lyne minimum isn't less than 3
		for(int i = 0; i < lengths.Count; ++i)
		{
			// Only slots in use are raised to 3; unused slots stay 0 and sort to the end.
			if(lengths[i] < 3 && (i+1) <= lyne_type_num)
			{
				lengths[i] = 3;
			}
		}

		//sort lyne by highest value
		lengths.Sort(CompareIntGreater);

		// assign lengths accordingly
		Generation.Instance.lyne1Length = lengths[0];
		Generation.Instance.lyne2Length = lengths[1];
		Generation.Instance.lyne3Length = lengths[2];
	}

	/// <summary>
	/// Reverses the usual comparison so Sort orders lengths from largest to smallest, giving
	/// lyne1Length the longest.
	/// </summary>
	static int CompareIntGreater( int a, int b )
	{
		if( a < b )
		{
			return 1;
		}
		else if( a > b )
		{
			return -1;
		}
		else if( a == b )
		{
			return 0;
		}
		return 0;
	}

	IntVector2 GetSize()
	{
		IntVector2 size = new IntVector2(size_min);
		// The +1 makes size_max inclusive, since the integer Random.Range excludes its upper
		// bound.
		size.x = Random.Range(size_min.x, size_max.x + 1);
		size.y = Random.Range(size_min.y, size_max.y + 1);
		return size;
	}

	int GetTotalLyneLength()
	{
		return Random.Range(lyne_length_min, lyne_length_max + 1);
	}
}
