// Stand-in for NGUI's widgets (UIGeometry, UIWidget, UIBasicSprite, UISprite, UILabel): they hold their state; the nearest UIPanel refills a changed widget (OnFill into geometry) in its LateUpdate.
using UnityEngine;

public class UIGeometry
{
	public BetterList<Vector3> verts = new BetterList<Vector3>();
	public BetterList<Vector2> uvs = new BetterList<Vector2>();
	public BetterList<Color32> cols = new BetterList<Color32>();
	internal bool built;

	public void ClearAndAllocateBuffers(int count) { verts.Clear(); uvs.Clear(); cols.Clear(); }
}

public class UIWidget : MonoBehaviour
{
	protected UIPanel mPanel;
	protected UIGeometry mGeom = new UIGeometry();
	Color mColor = Color.white;
	int mWidth = 100, mHeight = 100;
	bool mChanged;
	float mFilledAlpha;
	public bool autoResizeBoxCollider;

	public int depth { get; set; }
	// The last geometry OnFill built, in the widget's local space.
	public UIGeometry geometry { get { return mGeom; } }
	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; mChanged = true; } } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
	public float finalAlpha { get { UIPanel p = panel; return p != null ? mColor.a * p.finalAlpha : mColor.a; } }
	public int width { get { return mWidth; } set { if (mWidth != value) { mWidth = value; mChanged = true; } } }
	public int height { get { return mHeight; } set { if (mHeight != value) { mHeight = value; mChanged = true; } } }
	public UIPanel panel { get { if (mPanel == null) mPanel = UIPanel.Find(transform); return mPanel; } }
	public bool hasBoxCollider { get { return GetComponent<BoxCollider>() != null; } }

	public virtual void MarkAsChanged() { mChanged = true; }

	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		box.center = Vector3.zero;
		box.size = new Vector3(mWidth, mHeight, 0f);
	}

	internal void UpdateGeometry(UIPanel p)
	{
		mPanel = p;
		float a = finalAlpha;
		if (!mChanged && mGeom.built && a == mFilledAlpha) return;
		mChanged = false;
		mFilledAlpha = a;
		UIGeometry g = new UIGeometry { built = true };
		OnFill(g.verts, g.uvs, g.cols);
		mGeom = g;
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Filled }
	public Type type;

	// One quad of width x height around the pivot (centre).
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		// The type field is ignored and every UV is zero, so Sliced and Filled sprites get the
		// single quad of a Simple sprite, unlike NGUI, which builds sliced and filled geometry
		// with atlas UVs.
		float x = width * 0.5f, y = height * 0.5f;
		Color c = color;
		c.a = finalAlpha;
		for (int i = 0; i < 4; i++)
		{
			verts.Add(new Vector3(i < 2 ? -x : x, i == 1 || i == 2 ? y : -y, 0f));
			uvs.Add(Vector2.zero);
			cols.Add(c);
		}
	}
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ResizeFreely }
	public enum Crispness { Never, OnDesktop, Always }

	public Overflow overflowMethod;
	public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;
	public Font trueTypeFont;
	public int fontSize = 16;
	string mText = "";

	public string text { get { return mText; } set { if (mText != (value ?? "")) { mText = value ?? ""; MarkAsChanged(); } } }

	// Blank fonts: a glyph is half the font size wide, a line the font size high.
	public void AssumeNaturalSize()
	{
		string[] lines = mText.Split('\n');
		int n = 0;
		foreach (string l in lines) n = Mathf.Max(n, l.Length);
		width = Mathf.Max(1, n * fontSize / 2);
		height = lines.Length * fontSize;
	}
}
