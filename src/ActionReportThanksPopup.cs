/*
 * Shows a thank-you popup for ranks 1 to 4. Start fills the rank and thanks label templates from
 * kusanoneRankName and updateRankNum, which the caller sets beforehand. It then shows only the
 * message image matching kusanoneRank. OnClickShowPicture opens the rank's wallpaper page when a
 * URL exists and the connection check passes. OnClose hands kusanoneRankMax on to
 * ActionReportEndPopup.ShowThanksPopup.
 */
using UnityEngine;

public class ActionReportThanksPopup : MonoBehaviour {
    #region
    /** 共通マネージャー */
    CommonManager commonManager;
    /** データマネージャー */
    Obnedor.DataManager dataManager;
    /** 新規お礼イラストネーム*/
    [System.NonSerialized]
    public int updateRankNum;
    [System.NonSerialized]
    public int kusanoneRank;
    [System.NonSerialized]
    public int kusanoneRankMax;
    [System.NonSerialized]
    public string kusanoneRankName;
    /** お礼イラストのランク*/
    [SerializeField]
    private UILabel kusanoneRankText;
    /** お礼イラストの教示文*/
    [SerializeField]
    private UILabel kusanoneThanksText;
    /** メッセージ絵 rank1*/
    [SerializeField]
    private GameObject MessRank1;
    /** メッセージ絵 rank2*/
    [SerializeField]
    private GameObject MessRank2;
    /** メッセージ絵 rank3*/
    [SerializeField]
    private GameObject MessRank3;
    /** メッセージ絵 rank4*/
    [SerializeField]
    private GameObject MessRank4;
    #endregion

    #region MonoBehaviour functions


    void Start() {
        dataManager = Obnedor.DataManager.GetDataManager();
        commonManager = CommonManager.GetInstance();
        kusanoneRankText.text = string.Format(kusanoneRankText.text, kusanoneRankName);
        kusanoneThanksText.text = string.Format(kusanoneThanksText.text, updateRankNum);
        // All four images are hidden first so that at most one stays visible; a rank outside 1 to
        // 4 falls through the switch and leaves every image hidden.
        MessRank1.SetActive(false);
        MessRank2.SetActive(false);
        MessRank3.SetActive(false);
        MessRank4.SetActive(false);
        switch (kusanoneRank)
        {
            case 1:
                MessRank1.SetActive(true);
                break;
            case 2:
                MessRank2.SetActive(true);
                break;
            case 3:
                MessRank3.SetActive(true);
                break;
            case 4:
                MessRank4.SetActive(true);
                break;
        }
    }

    void Update() {

    }

    #endregion

    public void OnClickShowPicture() {
        //壁紙ページに飛ぶ
        string url = Obnedor.DataManager.GetWallpaperSite(kusanoneRank);
        // An empty URL means the rank has no wallpaper page, and the button does nothing.
        if (url != string.Empty) {
            if (CommonManager.TryConnect(null)) {
                Application.OpenURL(url);
            }
        }
    }
    public void OnClose()
        {
            ActionReportEndPopup.ShowThanksPopup(commonManager, dataManager, kusanoneRankMax, false, 0);
        }
}
