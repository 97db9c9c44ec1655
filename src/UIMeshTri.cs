// A UI widget drawn as a triangle.
public class UIMeshTri : UICustomMesh
{
}
