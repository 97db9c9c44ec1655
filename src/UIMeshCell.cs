// A UI widget drawn as a board cell shaped button.
public class UIMeshCell : UICustomMesh
{
	public float buttonWidth;
	public float buttonHeight;
	public IntVector2 buttonSizePixelPad;

	public float GetPixelHeight() { throw new System.NotImplementedException(); }
}
