using UnityEngine;
using System;

namespace Obnedor
{
    /// <summary>
    /// Terms-consent popup whose left button runs the consent callback set by SetOnClose. Its right
    /// button opens a further copy with a refusal message, carrying the same callback. Each popup
    /// takes only one button press, so after a refusal only the new copy can consent. The other
    /// buttons open the terms, privacy policy and item pages. RePosition moves the chosen UI parts
    /// to preset positions.
    /// </summary>
    public class TermsCheckPopup : MonoBehaviour {

        const string PrefabPath = "Prefabs/Popup/TermsCheckPopup";

        private UIWindow window;
        
        [SerializeField]private UILabel Mess;

        [SerializeField]
        private Transform[] uis;
        [SerializeField]
        private Vector3[] uisPos;

        private Action onConsent;
        
        private bool isPush;

        // Use this for initialization
        void Start () {
            this.window = this.GetComponent<UIWindow>();
        }
        
        // Update is called once per frame
        void Update () {
        }

        public void SetMessage(string message)
        {
            this.Mess.text = message;
        }

        public void OnLeftButton()
        {
            // Set on the first left or right press and never cleared, so this popup ignores every
            // later press of either button.
            if (this.isPush) { return; }
            this.isPush = true;

            if (this.onConsent != null)
            {
                this.onConsent();
            }
            // Cleared after the call, so the callback runs at most once through this popup.
            this.onConsent = null;
        }
        
        public void OnRightButton()
        {
            if (this.isPush) { return; }
            this.isPush = true;

            var p = TermsCheckPopup.Create();
            p.SetMessage("ご同意いただけない場合、ゲームをプレイすることはできません！\n\n利用規約とプライバシーポリシーをご確認の上、ご同意くださいますようお願いいたします。");
            // The new popup takes over the same callback, so consent on any later copy still runs
            // the original action.
            p.SetOnClose(this.onConsent);
            p.RePosition();
        }



        public void OnTermsButton()
        {
            Application.OpenURL( DataManager.URL_UserGuideTerms );
        }
        
        public void OnPolicyButton()
        {
            Application.OpenURL( DataManager.URL_UserGuidePolicy );
        }

        public void OnItemButton()
        {
            Application.OpenURL( DataManager.URL_UserGuideItemSpec );
        }

        public static TermsCheckPopup Create()
        {
			Indicator.Stop();

            TermsCheckPopup dialog = ObnedorTools.CreateFromResourcePrefabInParent<TermsCheckPopup>(PrefabPath , CommonManager.GetInstance().popupRoot );
            return dialog;
        }

        public void SetOnClose(System.Action callback)
        {
            this.onConsent = callback;
        }

        public void RePosition()
        {
            // Each uis[i] is moved to uisPos[i] by index. When uisPos is missing or empty, nothing
            // moves.
            if (this.uis != null && this.uisPos != null && 0 < this.uisPos.Length)
            {
                for (int i = 0; i < this.uis.Length; i++)
                {
                    this.uis[i].localPosition = this.uisPos[i];
                }
            }
        }
    }
}
