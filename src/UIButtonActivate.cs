/*
 * On each click applies state to target through NGUITools.SetActive, so repeated clicks give the
 * same result rather than flipping it.
 */
using UnityEngine;

/// <summary>
/// Activate, deactivate, or toggle the specified game object on click.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	/// <summary>
	/// Game object that will be activated or deactivated.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Whether to activate or deactivate the game object on click.
	/// </summary>

	public bool state = true;

	void OnClick ()
	{
		if (target != null) NGUITools.SetActive(target, state);
	}
}
