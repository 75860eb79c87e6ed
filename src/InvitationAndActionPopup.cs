/*
 * Fills three labels from the system save data when the popup starts, each text led by an inline
 * color tag. Button clicks open child popups under the shared popup root or open web pages. The
 * callback object and the explain callback are passed on unchanged to the ActionInfoPopup and
 * InvitationExplainPopup it creates, so callers set them before the buttons are clicked. The guide
 * page opens only when CommonManager.TryConnect returns true.
 */
using UnityEngine;

public class InvitationAndActionPopup : MonoBehaviour {
	private CommonManager commonManager = null;
	private Obnedor.DataManager dataManager = null;

    [SerializeField]
    private UILabel kusanoneRankLabel;
    [SerializeField]
    private UILabel kusanoneCountLabel;
    [SerializeField]
    private UILabel invitedCountLabel;

	private System.Action invitationExplainCallback = null;

    private GameObject SendMessage2GameObject;

    // Use this for initialization
    void Start()
    {
        this.dataManager = Obnedor.DataManager.GetDataManager();
        this.commonManager = CommonManager.GetInstance();

        // The color tag turns the rank name red, and the name is wrapped in full-width angle
        // brackets.
        this.kusanoneRankLabel.text = "[FF0000]＜" + this.dataManager.systemSaveData.KusanoneRankName + "＞";
        this.kusanoneCountLabel.text = "[321400]" + this.dataManager.systemSaveData.KusanoneCount;
        this.invitedCountLabel.text = "[321400]" + this.dataManager.systemSaveData.InvitedCount;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnClickKusanone()
    {
        GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ActionInfoPpoup", this.commonManager.popupRoot);
        ActionInfoPopup popup = obj.GetComponent<ActionInfoPopup>();
        // Passes on whatever object SetCallbackObject stored, or null if it was never called.
        popup.SetCallbackObject(SendMessage2GameObject);
    }

    public void OnClickInvite()
    {
        GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/InvitationExplainPopup", this.commonManager.popupRoot);
        Obnedor.InvitationExplainPopup popup = obj.GetComponent<Obnedor.InvitationExplainPopup>();
        // Hands the stored action to the explain popup so that the popup's OK button runs it.
        popup.SetCallBack(this.invitationExplainCallback);
    }
    public void OnClickReview()
    {
        Application.OpenURL("http://oz-app.example/oz/review.php");
    }



	public void SetInvitationExplainCallback(System.Action callback) {
		this.invitationExplainCallback = callback;
	}


    public void SetCallbackObject(GameObject obj)
    {
        this.SendMessage2GameObject = obj;
    }

    public void OnClickGuide() {
        if (CommonManager.TryConnect())
        {
            Application.OpenURL(Obnedor.DataManager.URL_UserGuideWallPaperConditions);
        }
    }
}
