// Stand-in for NGUI: UIPanel (alpha, clip range), UIRoot, and the value bars UIProgressBar,
// UISlider and UIScrollBar.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange;
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }

	// Nothing is drawn, so there is no draw call to rebuild.
	public void Refresh() { }
}

public class UIRoot : MonoBehaviour { }

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar { }
