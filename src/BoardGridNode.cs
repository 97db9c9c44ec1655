/// <summary>
/// One board cell's crossing count, kept by GameBoard.
/// </summary>
public struct BoardGridNode
{
	public int numCrossing;
	public IntVector2 pos;
}
