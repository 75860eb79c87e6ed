// Stand-in for NGUI: UIPanel (alpha, clip range), UIRoot, and the value bars UIProgressBar,
// UISlider and UIScrollBar (a drag moves the value and tells the receiver).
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
	// The receiver of the change (set in the prefab, as the slider's change notification).
	public GameObject eventReceiver;
	public string functionName;

	// A drag of the thumb to a position (0..1): the player's "send <bar> OnDragTo <value>".
	void OnDragTo(string position)
	{
		value = float.Parse(position, System.Globalization.CultureInfo.InvariantCulture);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar { }
