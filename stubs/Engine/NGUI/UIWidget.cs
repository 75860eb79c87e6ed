// Stand-in for NGUI: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UIAtlas and UIFont.
// Widgets keep their values (color, alpha, depth, size, pivot, sprite, texture); nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] Pivot mPivot = Pivot.Center;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { mWidth = value < 2 ? 2 : value; } }
	public int height { get { return mHeight; } set { mHeight = value < 2 ? 2 : value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	// Snaps the widget to whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3((float)System.Math.Round(p.x), (float)System.Math.Round(p.y), p.z);
	}

	// Nothing is drawn, so there is no geometry to rebuild.
	public void MarkAsChanged() { }
}

public class UIBasicSprite : UIWidget
{
	[SerializeField] float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName;
	[SerializeField] UIAtlas mAtlas;
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMaterial;
	[SerializeField] Shader mShader;
	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public Material material { get { return mMaterial; } set { mMaterial = value; } }
	public Shader shader { get { return mShader; } set { mShader = value; } }

	// Takes the size of its texture.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture != null) { width = mTexture.width; height = mTexture.height; }
	}
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }
