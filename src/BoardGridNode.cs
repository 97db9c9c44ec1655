// One board cell's crossing count, kept by GameBoard.
public struct BoardGridNode
{
	public int numCrossing;
	public IntVector2 pos;
}
