/*
 * Shows an Android inline web view from a popup window. StartURL replaces the default address and
 * opens the view. OnOK closes the view and then the window. webViewDisp stops a second open call
 * from showing another view.
 */
using UnityEngine;

namespace Obnedor
{
    // 注意
    // !!! Unity 上では表示されないので以下プラットフォームで検証が必要です!!!
    //   Android 4.x 端末 
    //

    public class UserGuidePopup : MonoBehaviour
    {
        // 内部データ
        private UIWindow window;
        private string URL_INFO = "http://www.yahoo.co.jp/";

        private bool webViewDisp = false;

        void Start()
        {
            // The window is looked up in Start, so OnOK depends on Start having run.
            window = GetComponent<UIWindow>();
        }

        void Update()
        {
        }

        //--------------------
        // ボタンから呼び出す
        public void OnOK()
        {
            webViewClose();
            window.Close();
        }

        public void StartURL(string url) {
            URL_INFO = url;
            webViewOpen();
        }

        //--------------------------
        // インラインブラウザー起動
        private void webViewOpen()
        {
            if(webViewDisp == true) return;
            webViewDisp = true;

            // Position and size are fixed values passed to the plugin: origin 30, 600 and size 520
            // by 400.
            int px = 30;
            int py = 600;
            int pw = 520;
            int ph = 400;
            EtceteraAndroid.inlineWebViewShow(URL_INFO, px, py, pw, ph);
        }

        // インラインブラウザー閉じる
        private void webViewClose()
        {
            if (webViewDisp == true)
            {
                EtceteraAndroid.inlineWebViewClose();
            }
            else
            {
                return;
            }
        }
    }
}
