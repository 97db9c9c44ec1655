/*
 * Board data asset: a flat cell array that Reset sizes, where each cell holds a type, an ending
 * flag and a crossing limit.
 */
using UnityEngine;

[System.Serializable]
public class BoardCell {
	public enum CellType { NULL = 0, MULTI, TYPE1, TYPE2, TYPE3 };
	
	public CellType type;
	public bool isEnding;
	public int maxNumCrossing = 1;
	
	public BoardCell() {
		type = CellType.NULL;
		isEnding = false;
		// A blank cell gets 0 crossings, while the two-argument constructor keeps the field's
		// default of 1.
		maxNumCrossing = 0;
	}
	
	public BoardCell(CellType a_Type, bool a_IsEnding) {
		type = a_Type;
		isEnding = a_IsEnding;
	}
}

public class BoardLayout : ScriptableObject {
	public int size_x;
	public int size_y;
	public BoardCell[] layout;
	public float difficulty;
	
	public void Reset(IntVector2 a_Size) {
		size_x = a_Size.x;
		size_y = a_Size.y;

		layout = new BoardCell[size_x * size_y]; 
		for(int x = 0; x < size_x; ++x) {
			for(int y = 0; y < size_y; ++y) {
				// Cells are stored column by column, so on a 4x8 board cell (1,2) is at index
				// 1*8+2 = 10.
				layout[x*size_y + y] = new BoardCell();
			}
		}	
	}
}
