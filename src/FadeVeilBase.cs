using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 画面全体を覆うフェード用のベール.
/// FadeOut covers the screen and FadeIn uncovers it, each over fadeTime, or within one frame for a
/// "Now" part of the FadeType: the first part is the fade out, the second the fade in after it.
/// The finish events fire on a later frame than the call, then their handlers are cleared.
/// </summary>
public class FadeVeilBase : MonoBehaviour
{
	public event Action onFadeInFinished;
	public event Action onFadeOutFinished;

	[SerializeField]
	private float fadeTime = 0.3f;

	private FadeType fadeType = FadeType.Normal;

	private UIRect veil;

	// A new fade ends the one before it, unless that one already goes the same way: a scene that asks for the same
	// fade out every frame then gets it once, and every handler fires when it ends.
	private int fadeCount = 0;
	private int runningTo = -1;

	void Awake()
	{
		veil = GetComponent<UIRect>();
	}

	public void FadeIn()
	{
		StartCoroutine(Fade(0.0f, fadeType == FadeType.Normal ? fadeTime : 0.0f, true));
	}

	public void FadeOut(FadeType type)
	{
		fadeType = type;
		if (runningTo == 1) return;
		StartCoroutine(Fade(1.0f, type == FadeType.Now_Now ? 0.0f : fadeTime, false));
	}

	private IEnumerator Fade(float to, float time, bool isIn)
	{
		int count = ++fadeCount;
		runningTo = (int)to;
		float from = veil.alpha;
		float start = Time.time;
		do
		{
			yield return null;
			if (count != fadeCount) yield break;
			veil.alpha = time > 0.0f ? Mathf.Lerp(from, to, (Time.time - start) / time) : to;
		} while (Time.time - start < time);
		veil.alpha = to;
		runningTo = -1;

		Action finished = isIn ? onFadeInFinished : onFadeOutFinished;
		if (isIn) onFadeInFinished = null; else onFadeOutFinished = null;
		if (finished != null)
		{
			finished();
		}
	}
}
