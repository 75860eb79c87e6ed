// Stand-in for NGUI: UIInput, a text field; its value is shown on the label below it.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			UILabel label = GetComponentInChildren<UILabel>();
			if (label != null) label.text = mValue;
		}
	}

	// Typed text, added at the end of the value; a disabled field takes none.
	public void Insert(string text) { if (enabled) value = mValue + text; }
}
