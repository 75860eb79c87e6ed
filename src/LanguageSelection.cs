/*
 * Fills a popup list with Localization's known languages and selects the current language during
 * Awake. Start then hooks the list's change event, so choosing an entry sets
 * Localization.language.
 */
using UnityEngine;


/// <summary>
/// Language selection popup list.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	/// <summary>
	/// Automatically select the appropriate starting language.
	/// </summary>

	void Awake ()
	{
		mList = GetComponent<UIPopupList>();
		Refresh();
	}

	void Start() { EventDelegate.Add(mList.onChange, () => { Localization.language = UIPopupList.current.value; }); }

	/// <summary>
	/// Refresh currently visible texts.
	/// </summary>

	public void Refresh ()
	{
		// Does nothing if the list or the language table is missing. Otherwise it rebuilds all
		// entries from scratch.
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
			{
				mList.items.Add(Localization.knownLanguages[i]);
			}
			mList.value = Localization.language;
		}
	}
}
