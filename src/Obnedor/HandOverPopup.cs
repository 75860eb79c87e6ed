/*
 * Menu for ID-based handover. Callers set the public fields nmpidmode and nmpid after Create and
 * before Start runs, because Start uses them to choose the registered or unregistered display. In
 * the registered case, Start also shows the ID and sets two flags in the system save data. Each
 * button forwards a request by message name to the object set with SetCallbackObject. The
 * old-handover and add/change requests pack nmpid and two empty strings into an ArrayList.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
    public class HandOverPopup : MonoBehaviour
    {

        private const string PrefabPath = "Prefabs/Popup/HandOverPopup";

        private SceneBase sceneBase = null;
        [SerializeField]
        private UILabel regist_body;
        [SerializeField]
        private GameObject regist_display;
        [SerializeField]
        private GameObject unregist_display;

        private GameObject SendMessageGameObject;

        /// <summary>
        /// Any value other than "unregist" is treated as registered.
        /// </summary>
        public string nmpidmode = "unregist";
        public string nmpid = string.Empty;

        // Use this for initialization
        void Start()
        {
            if (this.nmpidmode.Equals("unregist"))
            {
                this.regist_display.SetActive(false);
                this.unregist_display.SetActive(true);
            }
            else
            {
                this.regist_body.text = string.Format(nmpid);
                this.regist_display.SetActive(true);
                this.unregist_display.SetActive(false);

                DataManager dataManager = DataManager.GetDataManager();
                SystemSaveData systemSaveData = dataManager.systemSaveData;
                systemSaveData.SetNmpIDFirstCheckFlg(true);
                systemSaveData.SetNmpIDLinkDispFlg(true);
            }
        }

        public void OnMailIDRegistButton()
        {
            this.SendMessageGameObject.SendMessage("OpenMailIDRegistPopup");
        }
        public void OnMailIDHandoverButton()
        {
            this.SendMessageGameObject.SendMessage("OpenMailIDHandoverPopup");
        }

        public void OnMailIDOldHandoverButton()
        {
            if (this.nmpidmode.Equals("unregist"))
            {
                // The text uses inline color tags, and each [-] ends the color span before it.
                string mess = "[321400]データの引き継ぎに[006BFF]【ナイトメアID】[-] が必要になりました。\n\n先に[FF0000]【ナイトメアID】の登録を行ってください。[-]";
                TwoButtonPopup popup = TwoButtonPopup.Create();
                popup.SetTexts("お知らせ", mess);
                popup.SetMessColor(255, 255, 255, 255);
                popup.SetMessSizeWidth(360);
                popup.SetPivot(UIWidget.Pivot.Left);
                popup.SetButtonLeft("ＯＫ", () =>
                                        {
                                            // The new popup keeps its default mode, so it opens in
                                            // the unregistered display; only nmpid and the
                                            // callback object are carried over.
                                            var popup1 = HandOverPopup.Create();
                                            popup1.nmpid = this.nmpid;
                                            popup1.SetCallbackObject(this.SendMessageGameObject);
                                        }
                );
            }
            else
            {
                // Three entries in a fixed order: the id, then two empty strings.
                System.Collections.ArrayList val = new System.Collections.ArrayList();
                val.Add(nmpid);
                val.Add(string.Empty);
                val.Add(string.Empty);
                this.SendMessageGameObject.SendMessage("OpenMailIDOldHandOverPopup", val);
            }
        }

        public void OnMailIDAddChangeButton()
        {
            System.Collections.ArrayList val = new System.Collections.ArrayList();
            val.Add(nmpid);
            val.Add(string.Empty);
            val.Add(string.Empty);
            this.SendMessageGameObject.SendMessage("OpenMailIDAddChangePopup", val);
        }

        public void OnMailIDPassReissueButton()
        {
            // Unlike the list-based requests, this one sends the id string on its own.
            this.SendMessageGameObject.SendMessage("OpenMailIDPassReissuePopup", nmpid);
        }

        public static HandOverPopup Create()
        {
            HandOverPopup popup = ObnedorTools.CreateFromResourcePrefabInParent<HandOverPopup>(PrefabPath, global::CommonManager.GetInstance().popupRoot);
            return popup;
        }

        public void SetCallbackObject(GameObject obj)
        {
            this.SendMessageGameObject = obj;
        }

    }
}
