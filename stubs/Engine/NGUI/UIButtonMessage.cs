// Stand-in for NGUI: UIButtonMessage. A click (the OnClick message), a press or a release (OnPress(true/false)) sends
// functionName to target, or to its own object when no target is set, with the clicked object as argument.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	public void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	public void OnPress(bool isPressed)
	{
		if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
	}

	public void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
