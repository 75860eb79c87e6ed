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

	public void setInfoText(int iID, string text)
	{
		this.SlotIndex = iID;
		this.Info.text = text;
		// The title shows the 1-based slot number.
		this.Title.text = "#"+iID ;
	}
}
}
