/*
 * Error popup whose close button quits the application. Create stops the loading indicator and
 * instantiates the prefab under a popup root that CreatePopupRoot finds or builds. OnClose adds
 * Application.Quit to the window's close-finished event before it starts the close, so the app
 * quits only after the close completes.
 */
using UnityEngine;

namespace Obnedor
{
    public class PermissionErrorPopup : MonoBehaviour {
        
        const string PrefabPath = "Prefabs/Popup/PermissionErrorPopup";
        private UIWindow window;
        
        // Use this for initialization
        void Start () {
            window = GetComponent<UIWindow>();
        }
        
        // Update is called once per frame
        void Update () {
        }
        
        public static PermissionErrorPopup Create()
		{
			Indicator.Stop();

            PermissionErrorPopup dialog = ObnedorTools.CreateFromResourcePrefabInParent<PermissionErrorPopup>(PrefabPath , CreatePopupRoot() );
            return dialog;
		}
        
        public void OnClose()
        {
            window.onCloseFinish += (go) =>
            {
                Application.Quit();
            };
            window.Close();
        }
        
        public void OnUserGuide()
        {
            Application.OpenURL(DataManager.URL_UserGuideTop);
        }

        private static GameObject CreatePopupRoot()
        {
            GameObject popupRoot = null;
            // Every PopupRoot in the scene is checked. Only those on GameObjects tagged "PopupGUI"
            // count, and when several match, the last one found wins.
            Object[] popups = FindObjectsOfType(typeof(PopupRoot));
            if( popups.Length > 0 )
            {
                foreach(Object obj in popups)
                {
                    GameObject go = (obj is Component) ? (obj as Component).gameObject : null;
                    if(go != null && go.tag == "PopupGUI" )
                    {
                        popupRoot = go;
                    }
                }
            }
            // PopupCanvasが存在しなかったら GamePopupUIRoot を Instantiate する
            if( popupRoot == null )
            {
                // When no tagged root exists, a GamePopupUIRoot is instantiated from Resources and
                // the first PopupRoot in its children is used. This lets the popup appear even in
                // a scene that has no popup UI root.
                GameObject resGO = Resources.Load("GamePopupUIRoot") as GameObject;
                GameObject rootGo = Instantiate(resGO) as GameObject;
                popupRoot = rootGo.GetComponentInChildren<PopupRoot>().gameObject;
            }
            return popupRoot;
        }
    }
}
