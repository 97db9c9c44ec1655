/// <summary>
/// The game's shared delegate types.
/// </summary>
public class Delegates
{
	public delegate void VoidDelegate();
	public delegate void BoolDelegate(bool b);
	public delegate void IntDelegate(int i);
}
