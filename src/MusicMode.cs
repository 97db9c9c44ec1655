/*
 * Holds a mode's position and its nested integer lists, both fixed at construction.
 */
using System.Collections.Generic;
 
public class MusicMode {
	private readonly int _position;
	private readonly List<List<int>> _logic;
	
	public MusicMode(int position, List<List<int>> logic) {
		_position = position;
		_logic = logic;
	}
	
	public int position {
		get { return _position; }
	}
	
	public List<List<int>> logic {
		get { return _logic; }
	}
}
