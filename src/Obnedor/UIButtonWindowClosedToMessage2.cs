/*
 * On click, closes targetWindow with the chosen animation. When the close finishes, it sends the
 * configured message to targetObject.
 */
using UnityEngine;

namespace Obnedor
{
public class UIButtonWindowClosedToMessage2 : MonoBehaviour
{
    [SerializeField]
    private string message;
    [SerializeField]
    private GameObject targetObject;
    [SerializeField]
    private UIWindow targetWindow;

    public UIWindow.AnimationType closeAnimationType;

    private void OnClick()
    {
        if (targetWindow != null)
        {
            targetWindow.onCloseFinish += OnWindowClose;
            targetWindow.Close(closeAnimationType);
        }
    }
    
    private void OnWindowClose(GameObject go)
    {
        // Unsubscribing here means each click delivers the message once, and handlers don't build
        // up.
        targetWindow.onCloseFinish -= OnWindowClose;
        
        if (!string.IsNullOrEmpty(message))
        {
            targetObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }
}

}
