/*
 * Opens an explanation popup when a locked feature is tapped. OnPopup clones the assigned
 * ClosedFunctionPopup, sets its text for MessID, and places it under the shared popup root.
 * dataManager is assigned in Start, so a tap before Start would dereference null.
 */
using UnityEngine;

namespace Obnedor{
//閉塞機能用のコライダー（非活性中にも当たり判定がある）
public class ClosedFunctionCollider : MonoBehaviour {


	[SerializeField]
	private ClosedFunctionPopup Popup;

    [SerializeField]
    private ClosedFunctionPopup.MessageTypeID MessID;


    private DataManager dataManager;


	//	閉塞機能の説明ポップアップ表示
	public void OnPopup(){
        // When the data manager refuses touch input, no popup is created.
        if (dataManager.canDoAfterTouch() == false)
        {
            return;
        }

		CommonManager commonManager = CommonManager.GetInstance();
		GameObject parentObject = commonManager.popupRoot;
		GameObject newPopup = GameObject.Instantiate(this.Popup.gameObject) as GameObject;
		ClosedFunctionPopup popupBase = newPopup.GetComponent<ClosedFunctionPopup>();

	    popupBase.SetText(this.MessID);
		// The clone takes the popup root's layer so it is rendered along with the other popups.
		newPopup.layer = parentObject.layer;
		newPopup.transform.parent = parentObject.transform;
		Transform trans = newPopup.transform;
		// Local position, rotation and scale are reset after reparenting so the popup sits at the
		// root's origin at unit scale.
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
	}

    // Use this for initialization
    void Start () {
        dataManager = DataManager.GetDataManager();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}//End class
}//End namespace
