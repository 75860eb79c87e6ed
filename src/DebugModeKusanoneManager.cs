/*
 * A debug screen shows and edits a player's kusanone rank, kusanone count, invite count and limit
 * flag, all held in DataManager's system save data. Start fetches the DataManager and fills the
 * labels, and the click handlers then work on it. Submit reads the edited labels, sends only the
 * changed values in a "debug_kusanone" request, and applies the server's reply to DataManager. It
 * then saves and redraws the labels. The other handlers toggle or reset save flags, write the save
 * at once, and leave the screen.
 */
using System.Collections;
using Obnedor;
using UnityEngine;

public class DebugModeKusanoneManager : SceneBase
{
    /// <summary>
    /// Set in Start; every handler and updateInfo dereference it, so they rely on Start having run
    /// first.
    /// </summary>
    private DataManager dataManager;

    [SerializeField]
    private UILabel KusanoneRankText;

    [SerializeField]
    private UILabel InviteCountText;

    [SerializeField]
    private UILabel KusanoneCountText;

    [SerializeField]
    private UILabel LimitText;


    // Use this for initialization
    private IEnumerator Start()
    {
        this.dataManager = DataManager.GetDataManager();
		
        this.updateInfo();

        yield return StartCoroutine(FadeIn());
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public IEnumerator OnClickSubmit()
    {
        string param = string.Empty;
        // Label text is parsed back to ints and compared with the saved values so only edited
        // fields are sent: saved count 5 and label 7 gives "&kusanone_count=7". If nothing
        // changed, param stays empty and the request is still made.
        int kusanone_count = this.KusanoneCountText.text.ToInt();
        int invited_count = this.InviteCountText.text.ToInt();
        if (kusanone_count != this.dataManager.systemSaveData.KusanoneCount)
            param += string.Format("&kusanone_count={0}", kusanone_count );

        if (invited_count != this.dataManager.systemSaveData.InvitedCount)
            param += string.Format("&invite_count={0}", invited_count);
        MFRequest request = MFRequest.AttachRequest( gameObject );
        yield return StartCoroutine( request.StartRequest( "debug_kusanone", param, MFRequest.ConnectionMode.Normal ) );
        // The reply is applied to DataManager before any save field is read below, so later lines
        // see the server's values.
        System.Collections.Generic.Dictionary<string, object> dic = request.requestData.data.ToSimpleDictionary();
		APIUserDataResult userdata = new APIUserDataResult ( dic );
		yield return StartCoroutine ( dataManager.SetDataFromAPIResult( userdata ) );
        Debug.Log (dic["kusanone_count"] + " : " + userdata.kusanone_count);
        Debug.Log("update datamanager: " + dataManager.systemSaveData.KusanoneCount);
        // Runs after the server result is applied, so the last and current rank hold the same
        // updated value.
        this.dataManager.systemSaveData.LastKusanoneRank = this.dataManager.systemSaveData.KusanoneRank;
        dataManager.WriteSaveData();
        this.updateInfo();

        string title = "メッセージ";
        string message = "サーバーのデータを更新しました";
        TwoButtonPopup pop = TwoButtonPopup.Create();
        pop.SetTexts(title, message);
        pop.SetButtonLeft("ＯＫ");
    }

    public void OnClickReturn()
    {
        SceneChange("DebugMode", FadeType.Now_Now);
    }

    public void OnClickLimit()
    {
        // Flips the flag, then saves and redraws so LimitText shows the new state.
        this.dataManager.systemSaveData.isDebugKusanoneLimitOff = !this.dataManager.systemSaveData.isDebugKusanoneLimitOff;
        this.dataManager.WriteSaveData();
        this.updateInfo();
    }

    public void OnClickPopupClear()
    {
        dataManager.systemSaveData.ClearShowedRankPopup();
        dataManager.systemSaveData.isShowPresentPopup = true;
        dataManager.WriteSaveData();

        string title = "メッセージ";
        string message = "ポップアップ表示状態をクリアしました";
        TwoButtonPopup pop = TwoButtonPopup.Create();
        pop.SetTexts(title, message);
        pop.SetButtonLeft("ＯＫ");
    }

    private void updateInfo()
    {
        // A rank of 3 with name N shows as "3:N".
        this.KusanoneRankText.text = string.Concat(dataManager.systemSaveData.KusanoneRank, ":", dataManager.systemSaveData.KusanoneRankName);
        this.KusanoneCountText.text = (string.Empty + dataManager.systemSaveData.KusanoneCount);
        this.InviteCountText.text = (string.Empty + dataManager.systemSaveData.InvitedCount);
        this.LimitText.text = dataManager.systemSaveData.isDebugKusanoneLimitOff ? "解除中" : "未解除";
    }
}
