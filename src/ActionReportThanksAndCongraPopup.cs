/*
 * Shows a thank-you popup for reaching a grassroots rank. On Start it looks up the rank's display
 * name from the system save data. It then fills two label templates with that name and with
 * updateRankNum, and picks one of two message images depending on whether the rank is at least 6.
 * Callers must set kusanoneRank and updateRankNum before Start runs, because Start reads them only
 * once. OnClickForm opens a message form popup under the shared popup root.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionReportThanksAndCongraPopup : MonoBehaviour {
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
    public string kusanoneRankName;
    /** お礼イラストのランク*/
    [SerializeField]
    private UILabel kusanoneRankText;
    /** お礼イラストの教示文*/
    [SerializeField]
    private UILabel kusanoneThanksText;
    /** メッセージ絵 max4rank1*/
    [SerializeField]
    private GameObject kusanoneMessageText_rank5;
    /** メッセージ絵 max4rank2*/
    [SerializeField]
    private GameObject kusanoneMessageText_rank6;


    private string thanksText =
         "[321400]＜オズの国の歩き方＞のご招待＆草の根クチコ\n"
        +"ミ活動へのご協力、ありがとうございます。\n"
        +"（招待人数＋草の根活動報告件数）がめでたく\n"
        +"[006BFF]{0}件[321400]に到達しました！";
    #endregion

    #region MonoBehaviour functions

    void Start() {
        dataManager = Obnedor.DataManager.GetDataManager();
        commonManager = CommonManager.GetInstance();
        // The returned dictionary must hold a "rank_name" entry; if that value is not a string,
        // the `as` cast gives null and the rank label shows an empty name.
        Dictionary<string, object> kusanoneRankData = dataManager.systemSaveData.GetKusanoneRankData(kusanoneRank);
        kusanoneRankName = kusanoneRankData["rank_name"] as string;
        // The label's own inspector text is the format template, so its {0} is replaced here by
        // the rank name.
        kusanoneRankText.text = string.Format(kusanoneRankText.text, kusanoneRankName);
        kusanoneThanksText.text = string.Format(kusanoneThanksText.text, updateRankNum);

        // Rank 6 and above shows the rank6 image; every lower value, including 5 or less, shows
        // the rank5 image, so exactly one of the two is active.
        if (kusanoneRank >= 6) {
            kusanoneMessageText_rank5.SetActive(false);
            kusanoneMessageText_rank6.SetActive(true);
        }
        else {
            kusanoneMessageText_rank5.SetActive(true);
            kusanoneMessageText_rank6.SetActive(false);
        }
    }

    void Update() {

    }

    #endregion

    public void OnClickForm() {
        GameObject formPopUp = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ActionMessageFormPopup",
                                                                            commonManager.popupRoot);
    }
}
