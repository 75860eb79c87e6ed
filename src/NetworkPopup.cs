/*
 * Shows the two notices tied to the daily free wing refill: one saying the day's wings were added,
 * and one that sends the player back to the Title scene once isForceGoTitle reports it is due.
 * Both return false without showing anything when limiterItems.FreeWing is set, and both restart
 * the force-title timer from their OK button.
 */
using UnityEngine;

public class NetworkPopup
{
    public NetworkPopup()
    {
    }

    // Show daily free wing.
    public static bool ShowGainDailyWing()
    {
        Obnedor.DeviceConsole.Log("CheckShowGainDailyWing");

        Obnedor.DataManager data = Obnedor.DataManager.GetDataManager();

        if (data.limiterItems.FreeWing)
        {
            return false;
        }

        // Ok Button
        if (data.systemSaveData.ShowGainWingPopup)
        {
            Obnedor.DeviceConsole.Log("ShowGainDailyWing:true");

            // Runs before the popup is built, so it takes effect whether or not the player ever
            // presses OK.
            data.systemSaveData.ConsumeGainDailyWingFlag();
            Obnedor.TwoButtonPopup popup = Obnedor.TwoButtonPopup.Create();
            popup.SetTexts("お知らせ", "今日の分の羽根が補充されました。");
            popup.SetButtonRight("ＯＫ", () =>
            {
                // After wing supplied, go to the title.
                data.systemSaveData.SetNowTimeForForceGoTitle();
            });
            // True tells the caller a popup is now open.
            return true;
        }

        return false;
    }

    // ・wingのプレゼントがあればその後にタイトルに戻す
    // ・1日以上経過していたらチェック
    public static bool ShowForceServerAccess()
    {
		// The Windows player never gets this check.
		if(Application.platform == RuntimePlatform.WindowsPlayer) return false;
        Obnedor.DataManager data = Obnedor.DataManager.GetDataManager();
        if (data.limiterItems.FreeWing)
        {
            return false;
        }

        if (data.systemSaveData.isForceGoTitle())
        {
            Obnedor.TwoButtonPopup popup = Obnedor.TwoButtonPopup.Create();
            popup.SetTexts("お知らせ", "１日が経過しました\n\n羽根の補充確認のため、\n一度タイトル画面に戻ります");
            popup.SetButtonRight("ＯＫ", () =>
            {
                // After wing supplied, go to the title.
                data.systemSaveData.SetNowTimeForForceGoTitle();

                // Go Title
                Obnedor.SceneBase scene = ObnedorTools.FindObject<Obnedor.SceneBase>();
                if (scene != null) scene.SceneChange("Title", FadeType.Normal);
            });
            return true;
        }

        return false;
    }
}
