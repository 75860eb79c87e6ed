/*
 * Turns an Escape key press into the actions configured on this object. Each frame Update checks
 * the key and calls Escape. Escape first decides whether an open popup or the option popup blocks
 * the press, then fires every action that has a target. Start fills any action reference left
 * empty in the inspector from a matching component on the same GameObject, so explicit assignments
 * take priority. Awake caches the CommonManager whose popupRoot is read on every press.
 */
using UnityEngine;
using Obnedor;

public class EscapeClick : MonoBehaviour
{
    private CommonManager commonManager;
    public GameObject escapeTarget;
    public string functionName;
    public UIButtonMessage escapeButtonMessage;
    public UIButtonWindowClosedToMessage escapeCloseMessage;
    public UIButtonWindowClosedToMessage2 escapeCloseMessage2;
    public UIWindow escapeCloseWindow;
    public bool enableOnShowPopup = true;
    public bool enableOnShowOption;

    void Awake()
    {
        commonManager = CommonManager.GetInstance();
    }

    // Use this for initialization
    void Start()
    {
        // Only null references are filled; if the component is missing from the GameObject, the
        // field stays null and Escape skips that action.
        if (escapeButtonMessage == null)
        {
            UIButtonMessage message = gameObject.GetComponent<UIButtonMessage>();
            if (message != null)
            {
                escapeButtonMessage = message;
            }
        }

        if (escapeCloseMessage == null)
        {
            UIButtonWindowClosedToMessage message = gameObject.GetComponent<UIButtonWindowClosedToMessage>();
            if (message != null)
            {
                escapeCloseMessage = message;
            }
        }

        if (escapeCloseMessage2 == null)
        {
            UIButtonWindowClosedToMessage2 message = gameObject.GetComponent<UIButtonWindowClosedToMessage2>();
            if (message != null)
            {
                escapeCloseMessage2 = message;
            }
        }

        if (escapeCloseWindow == null)
        {
            UIWindow window = gameObject.GetComponent<UIWindow>();
            if (window != null)
            {
                escapeCloseWindow = window;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Escape();
        }
    }

    private void Escape()
    {
        if (DEBUG.isLogPringEnabled)
        {
            Debug.Log("popup show: " + commonManager.popupRoot.GetComponent<PopupRoot>().isPopupActive() +
                " enable: " + enableOnShowPopup);
        }
        if (commonManager.popupRoot.GetComponent<PopupRoot>().isPopupActive() && enableOnShowPopup == false)
        {
            return;
        }

        if (DEBUG.isLogPringEnabled)
        {
            Debug.Log("option show: " + OptionPopup.isShowOption() + " enable: " + enableOnShowPopup +
                 " option: " + enableOnShowOption);
        }
        // With the option popup showing, the press still passes if either flag is true; for
        // example, enableOnShowPopup false with enableOnShowOption true lets it through.
        if (OptionPopup.isShowOption() && enableOnShowPopup == false && enableOnShowOption == false)
        {
            return;
        }

        // The actions are independent: each non-null one fires in this order, so one press can
        // both send a message and close a window.
        if (escapeButtonMessage != null)
        {
            // Component.SendMessage calls the named method on every MonoBehaviour of that
            // component's GameObject, not only on this component.
            escapeButtonMessage.SendMessage("Send");
        }
        if (escapeCloseMessage != null)
        {
            escapeCloseMessage.SendMessage("OnClick");
        }
        if (escapeCloseMessage2 != null)
        {
            escapeCloseMessage2.SendMessage("OnClick");
        }
        if (escapeCloseWindow != null)
        {
            escapeCloseWindow.Close();
        }
        if (escapeTarget != null && !string.IsNullOrEmpty(functionName))
        {
            escapeTarget.SendMessage(functionName);
        }
    }
}
