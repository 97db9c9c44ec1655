// Base of the UI widgets whose geometry is built in OnFill.
public class UICustomMesh : UIWidget
{
	protected void Awake() { throw new System.NotImplementedException(); }
}
