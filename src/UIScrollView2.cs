using UnityEngine;

/// <summary>
/// 左右 2 ページの横スクロール.
/// Dragging moves this object between x = 0 (left page) and x = -pageWidth (right page);
/// isRight is true past the middle.
/// </summary>
public class UIScrollView2 : MonoBehaviour
{
	public bool HorizontalOn = true;

	[SerializeField]
	private float pageWidth = 640.0f;

	public bool isRight
	{
		get { return transform.localPosition.x < -pageWidth / 2; }
	}

	void OnDrag(Vector2 delta)
	{
		if (!HorizontalOn) return;
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Clamp(pos.x + delta.x, -pageWidth, 0.0f);
		transform.localPosition = pos;
	}
}
