// Stand-in for NGUI: UIPopupList, a list of choices; setting value selects one and runs onChange
// with UIPopupList.current set to the list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelected;

	public string value
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			mSelected = value;
			UIPopupList old = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = old;
		}
	}

	public void Clear() { items.Clear(); }

	// A tap on one of the listed items.
	public void Select(string item) { if (items.Contains(item)) value = item; }

	void Start()
	{
		if (string.IsNullOrEmpty(mSelected) && items.Count > 0) value = items[0];
	}
}
