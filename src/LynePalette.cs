/*
 * Holds one colour theme as an asset: a flat colour array read at fixed slots, plus a name and an
 * unlock value. Callers ask for the positive, negative, background or per-cell-type colour, and
 * each getter maps its request to a slot index.
 */
using UnityEngine;

public class LynePalette : ScriptableObject 
{
	public const int NUM_COL = 10;
	const int POS = 0;
	const int NEG = 1;
	const int TYPE1 = 2;
	const int TYPE1Alt = 3;
	const int TYPE2 = 4;
	const int TYPE2Alt = 5;
	const int TYPE3 = 6;
	const int TYPE3Alt = 7;
	const int MULTI = 8;
	const int BG = 9;

	/// <summary>
	/// Must hold at least NUM_COL entries; slot 9, the background, is the highest index read, so a
	/// shorter array throws on that getter.
	/// </summary>
	public Color[] _Palette;

	public string _name = string.Empty;
	public int _to_unlock = 1;

	public Color GetPositiveColour()
	{
		return _Palette[POS];
	}

	public Color GetNegativeColour()
	{
		return _Palette[NEG];
	}

	public Color GetBackgroundColour()
	{
		return _Palette[BG];
	}

	public Color GetCellColour(BoardCell.CellType a_CellType)
	{
		Color col = Color.white;
		switch( a_CellType )
		{
			case BoardCell.CellType.TYPE1:
				col = _Palette[TYPE1];
			break;
		
			case BoardCell.CellType.TYPE2:
				col = _Palette[TYPE2];
			break;
		
			case BoardCell.CellType.TYPE3:
				col = _Palette[TYPE3];
			break;
		
			case BoardCell.CellType.MULTI:
				col = _Palette[MULTI];
			break;
		}

		// Any cell type other than the four handled returns white.
		return col;
	}

	// Returns the *alternate* colour of a given cell-type. 
	// If no alternate is defined then it returns pure positive colour..
	public Color GetCellAltColour(BoardCell.CellType a_CellType)
	{
		Color col = Color.white;
		switch (a_CellType)
		{
			case BoardCell.CellType.TYPE1:
				col = _Palette[TYPE1Alt];
				break;
		
			case BoardCell.CellType.TYPE2:
				col = _Palette[TYPE2Alt];
				break;
		
			case BoardCell.CellType.TYPE3:
				col = _Palette[TYPE3Alt];
				break;
		
			case BoardCell.CellType.MULTI:
				col = _Palette[POS];
				break;
		}
		
		return col;
	}
}
