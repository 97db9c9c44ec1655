/*
 * Tracks a loaded level's cells and how many connections cross each one, and answers the rule
 * checks made while lines are drawn. InitLevel must run first: it stores the layout's cell array,
 * builds one node per cell and records which cell types appear. Cells and nodes share the flat
 * index y * SizeX + x, with SizeX and SizeY read from StateGame, so those sizes must match the
 * layout when a level starts. Connection calls raise or lower a node's crossing count, and
 * completion checks compare that count with the cell's maxNumCrossing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameBoard : MonoSingleton<GameBoard> {

	BoardCell[]	_CurrGrid;
	BetterList<BoardGridNode> _BoardGridNodes;			//optimization; reset per level

	/// <summary>
	/// Distinct cell types found in the level, in the order TYPE1, TYPE2, TYPE3, MULTI; null until
	/// InitLevel runs.
	/// </summary>
	BoardCell.CellType[] 	_CurrLevelTypes;

	public override void Init ()
	{
	}

	public void InitLevel(BoardLayout layout)
	{
		_CurrGrid = layout.layout;
		InitGridGraph();
		InitLevelTypes();
	}


	/// <summary>
	/// True only when every node is complete; an empty node list yields true.
	/// </summary>
	public bool GridComplete()
	{
		for(int i = 0; i < _BoardGridNodes .size; ++i)
		{
			if(!CellComplete(_BoardGridNodes[i]))
				return false;
		}
		return true;
	}

	public bool CellComplete(BoardGridNode cellNode)
	{
		// Cells of type NULL never need crossing and always count as complete.
		if( _CurrGrid[cellNode.pos.y * StateGame.Instance.SizeX + cellNode.pos.x].type == BoardCell.CellType.NULL )
			return true;
		// A cell with maxNumCrossing 2 is complete once two connections have crossed it.
		return cellNode.numCrossing >= _CurrGrid[cellNode.pos.y * StateGame.Instance.SizeX + cellNode.pos.x].maxNumCrossing;
	}
	public bool CellComplete(IntVector2 a_Cell)
	{
		return CellComplete(_BoardGridNodes[a_Cell.y * StateGame.Instance.SizeX + a_Cell.x]);
	}

	public int GetNumCrossing(IntVector2 a)
	{
		return _BoardGridNodes[a.y * StateGame.Instance.SizeX + a.x].numCrossing;
	}

	/// <summary>
	/// Decides whether a link from a to b may be drawn while a_SelectedType is chosen. Different
	/// types fail unless one of them is MULTI; stepping from a MULTI cell onto a plain cell needs
	/// that cell to match the selection; and b must still be below its crossing max. For example,
	/// MULTI to TYPE2 with TYPE1 selected returns false.
	/// </summary>
	public bool IsValidType(BoardCell.CellType a_SelectedType, IntVector2 a, IntVector2 b)
	{
		// init check; combos are invalid
		BoardCell.CellType t0 = GetCellType(a);
		BoardCell.CellType t1 = GetCellType(b);
		if( t0 != t1 && t0 != BoardCell.CellType.MULTI && t1 != BoardCell.CellType.MULTI )
			return false;

		// multi checks; may NOT exceed crossing max
		if( t1 == BoardCell.CellType.MULTI )
		{
			if(_BoardGridNodes[b.y * StateGame.Instance.SizeX + b.x].numCrossing 
				>= _CurrGrid[b.y * StateGame.Instance.SizeX + b.x].maxNumCrossing )
			{
				return false;
			}
		}

		// multi checks; end nodes are STRICTLY set types
		if( t0 == BoardCell.CellType.MULTI && t1 != BoardCell.CellType.MULTI )
		{
			if( a_SelectedType != t1 )
				return false;
		}

		// node checks; may NOT exceed crossing max
		if( t1 != BoardCell.CellType.MULTI )
		{
			if(_BoardGridNodes[b.y * StateGame.Instance.SizeX + b.x].numCrossing 
				>= _CurrGrid[b.y * StateGame.Instance.SizeX + b.x].maxNumCrossing )
			{
				return false;
			}
		}
		
		return true;
	}

	public bool IsNodeEnding(IntVector2 a)
	{
		return _CurrGrid[a.y * StateGame.Instance.SizeX + a.x].isEnding;
	}

	/// <summary>
	/// Counts the start cell of a line as crossed once; RemoveConnection(a) takes that count back
	/// off.
	/// </summary>
	public void StartConnection(IntVector2 a)
	{
		BoardGridNode node = _BoardGridNodes[a.y * StateGame.Instance.SizeX + a.x];
		
		node.numCrossing++;
		
		_BoardGridNodes[a.y * StateGame.Instance.SizeX + a.x] = node;
	}

	public void RemoveConnection(IntVector2 a)
	{
		BoardGridNode node = _BoardGridNodes[a.y * StateGame.Instance.SizeX + a.x];
		
		node.numCrossing--;
		
		_BoardGridNodes[a.y * StateGame.Instance.SizeX + a.x] = node;
	}
	
	/// <summary>
	/// Only the destination b gains a crossing; its node is read, incremented and stored back at
	/// b's index.
	/// </summary>
	public void AddConnection(IntVector2 a, IntVector2 b)
	{
		BoardGridNode node = _BoardGridNodes[b.y * StateGame.Instance.SizeX + b.x];

		node.numCrossing++;
		
		_BoardGridNodes[b.y * StateGame.Instance.SizeX + b.x] = node;
	}

	public void RemoveConnection(IntVector2 a, IntVector2 b)
	{
		BoardGridNode node = _BoardGridNodes[a.y * StateGame.Instance.SizeX + a.x];
		
		node.numCrossing--;
		
		_BoardGridNodes[a.y * StateGame.Instance.SizeX + a.x] = node;
	}

	public BoardCell GetCell(IntVector2 a)
	{
		return _CurrGrid[a.y * StateGame.Instance.SizeX + a.x];
	}

	public BoardCell.CellType GetCellType(IntVector2 a)
	{
		return GetCellType(a.x, a.y);
	}

	public BoardCell.CellType GetCellType(int x, int y)
	{
		return _CurrGrid[y * StateGame.Instance.SizeX + x].type;
	}

	/// <summary>
	/// Before InitLevel runs the array is null, so this warns and returns false.
	/// </summary>
	public bool LevelContainsType(BoardCell.CellType a_Type)
	{
		if( _CurrLevelTypes == null )
		{
			Debug.LogWarning("Level Types array null");
			return false;
		}

		bool ret = false;
		for(int i = 0; !ret && i < _CurrLevelTypes.Length; ++i)
		{
			if( _CurrLevelTypes[i] == a_Type )
				ret = true;
		}
		return ret;
	}

	void ResetGridNumConnections()
	{
		for(int i = 0; i < _BoardGridNodes .size; ++i)
		{
			BoardGridNode node = _BoardGridNodes[i];
			node.numCrossing = 0;
			_BoardGridNodes[i] = node;
		}
	}

	/// <summary>
	/// The first pass fills the list with default nodes so every index exists; the second sets each
	/// node's position and a zero count at index j * SizeX + i, so with SizeX 4 the cell (1,2)
	/// lands at index 9.
	/// </summary>
	void InitGridGraph()
	{
		if(_BoardGridNodes == null)
			_BoardGridNodes = new BetterList<BoardGridNode>();
		_BoardGridNodes.Clear();
		
		for(int i = 0; i < StateGame.Instance.SizeX; ++i)
		{
			for(int j = 0; j < StateGame.Instance.SizeY; ++j)
			{
				_BoardGridNodes.Add( new BoardGridNode() );
			}
		}
		
		for(int i = 0; i < StateGame.Instance.SizeX; ++i)
		{
			for(int j = 0; j < StateGame.Instance.SizeY; ++j)
			{
				BoardGridNode node = new BoardGridNode();
				node.numCrossing = 0;
				node.pos = new IntVector2(i,j);
				_BoardGridNodes[j * StateGame.Instance.SizeX + i] = node;
			}
		}
	}

	/// <summary>
	/// Each scan stops at its first matching cell, so each type is listed at most once.
	/// </summary>
	void InitLevelTypes()
	{
		_CurrLevelTypes = null;
		List<BoardCell.CellType> types = new List<BoardCell.CellType>();
		bool found = false;
		for(int i = 0; i < _CurrGrid.Length && !found; ++i)
		{
			if( _CurrGrid[i].type == BoardCell.CellType.TYPE1 )
			{
				types.Add( BoardCell.CellType.TYPE1 );
				found = true;
			}
		}
		found = false;
		for(int i = 0; i < _CurrGrid.Length && !found; ++i)
		{
			if( _CurrGrid[i].type == BoardCell.CellType.TYPE2 )
			{
				types.Add( BoardCell.CellType.TYPE2 );
				found = true;
			}
		}
		found = false;
		for(int i = 0; i < _CurrGrid.Length && !found; ++i)
		{
			if( _CurrGrid[i].type == BoardCell.CellType.TYPE3 )
			{
				types.Add( BoardCell.CellType.TYPE3 );
				found = true;
			}
		}
		found = false;
		for(int i = 0; i < _CurrGrid.Length && !found; ++i)
		{
			if( _CurrGrid[i].type == BoardCell.CellType.MULTI )
			{
				types.Add( BoardCell.CellType.MULTI );
				found = true;
			}
		}
		_CurrLevelTypes = types.ToArray();
	}

}
