using UnityEngine;

namespace Obnedor{
public class DataDeletePopup : MonoBehaviour {

	private CommonManager commonManager;
	private UIWindow window;
	[SerializeField]
	private UILabel Title;
	[SerializeField]
	private UILabel Info;
	
	private int SlotIndex;
	private DataManager dataManager;
	void Awake()
	{
		this.dataManager = DataManager.GetDataManager();
	}
	// Use this for initialization
	void Start () {
			this.commonManager = CommonManager.GetInstance();
			this.window = GetComponent<UIWindow> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnOK()
	{
		// The slot index is 1-based. An index of 0 or below deletes nothing and shows no
		// completion popup.
		if(this.SlotIndex > 0){
			this.dataManager.continueData[this.SlotIndex-1].initParameters();
			ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/DataDeleteCompletePopup",this.commonManager.popupRoot);	
		}
	}
	
	public void OnCancel()
	{
		this.window.Close();
	}

	/// <summary>
	/// A long press on a used save slot (1-based) of the save or load screen opens this popup for
	/// it; once the popup has gone and the slot is empty, onDeleted runs on that screen.
	/// </summary>
	public static void Open(MonoBehaviour screen, int iID, System.Action onDeleted)
	{
		DataManager dataManager = DataManager.GetDataManager();
		ContinueData cd = dataManager.continueData[iID - 1];
		if (!dataManager.canDoAfterTouch() || !cd.isInitialized())
		{
			return;
		}
		DataDeletePopup popup = ObnedorTools.CreateFromResourcePrefabInParent<DataDeletePopup>("Prefabs/Popup/DataDeletePopup", CommonManager.GetInstance().popupRoot);
		popup.setInfoText(iID, cd.Chapter + "-" + cd.SubChapter + " " + cd.LastText);
		screen.StartCoroutine(WhenDeleted(popup.gameObject, cd, onDeleted));
	}

	private static System.Collections.IEnumerator WhenDeleted(GameObject popup, ContinueData cd, System.Action onDeleted)
	{
		while (popup != null)
		{
			yield return null;
		}
		if (!cd.isInitialized())
		{
			onDeleted();
		}
	}

	public void setInfoText(int iID, string text)
	{
		this.SlotIndex = iID;
		this.Info.text = text;
		// The title shows the 1-based slot number.
		this.Title.text = "#"+iID ;
	}
}
}
