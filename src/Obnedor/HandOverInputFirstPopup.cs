/*
 * Offers data handover before first play. On start it shows one of two display groups, chosen by
 * whether an ID is registered in the system save data. Its buttons send messages by name to the
 * object given through SetCallbackObject, which must be set before any click. The first-play
 * button records the first-check flag in the save data before it sends its message.
 */
using UnityEngine;

namespace Obnedor
{
    public class HandOverInputFirstPopup : MonoBehaviour
    {

        private const string PrefabPath = "Prefabs/Popup/HandOverInputFirstPopup";

        private SceneBase sceneBase = null;
        [SerializeField]
        private GameObject regist_disp;
        [SerializeField]
        private GameObject unregist_disp;

        private GameObject SendMessageGameObject;

        private System.Action onConsent;

        // Use this for initialization
        void Start()
        {
            DataManager dataManager = DataManager.GetDataManager();
            SystemSaveData systemSaveData = dataManager.systemSaveData;

            // Exactly one of the two groups is active after this branch.
            if (systemSaveData.IsNmpIDRegist)
            {
                this.regist_disp.SetActive(true);
                this.unregist_disp.SetActive(false);
            }
            else
            {
                this.regist_disp.SetActive(false);
                this.unregist_disp.SetActive(true);
            }
        }

        public void OnFirstPlay()
        {
            DataManager dataManager = DataManager.GetDataManager();
            SystemSaveData systemSaveData = dataManager.systemSaveData;
            // The flag is saved before the message goes out, so the receiver already sees it set.
            systemSaveData.SetNmpIDFirstCheckFlg(true);
            SendMessageGameObject.SendMessage("OnFirstPlayButton");
        }

        public void OnOpenHandoverPopup()
        {
            this.SendMessageGameObject.SendMessage("CheckMailID");
        }

        public static HandOverInputFirstPopup Create()
        {
            HandOverInputFirstPopup popup = ObnedorTools.CreateFromResourcePrefabInParent<HandOverInputFirstPopup>(PrefabPath, global::CommonManager.GetInstance().popupRoot);
            return popup;
        }

        public void SetOnClose(System.Action callback)
        {
            this.onConsent = callback;
        }

        public void SetCallbackObject(GameObject obj)
        {
            this.SendMessageGameObject = obj;
        }
    }
}
