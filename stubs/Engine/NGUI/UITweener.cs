// Stand-in for NGUI: UITweener, the base of the tweens. A tween waits its delay, then runs over its
// duration on game time (Time.deltaTime), applying its value each frame. A Once tween ends by
// applying the end value, disabling itself, running onFinished and sending callWhenFinished to
// eventReceiver; Loop and PingPong tweens run until disabled.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method;
	public Style style;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;

	[SerializeField] float mFactor;
	[SerializeField] int mDirection = 1;
	[SerializeField] bool mStarted;
	[SerializeField] float mWait;

	void Update()
	{
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= Time.deltaTime; return; }

		mFactor += mDirection * (duration > 0f ? Time.deltaTime / duration : 1f);
		if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.FloorToInt(mFactor);
		else if (style == Style.PingPong && mFactor > 1f) { mFactor = Mathf.Clamp01(2f - mFactor); mDirection = -1; }
		else if (style == Style.PingPong && mFactor < 0f) { mFactor = Mathf.Clamp01(-mFactor); mDirection = 1; }

		if (style != Style.Once || mFactor < 1f) { Sample(mFactor, false); return; }
		mFactor = 1f;
		Sample(1f, true);
		enabled = false;
		EventDelegate.Execute(onFinished);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	// Applies the value at the given point (0..1) of the tween, eased by its method.
	public void Sample(float factor, bool isFinished)
	{
		float f = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) f = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f));
		else if (method == Method.EaseOut) f = Mathf.Sin(0.5f * Mathf.PI * f);
		else if (method == Method.EaseInOut) f = f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI);
		OnUpdate(f, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Back to the start value; the delay is waited again.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = 0f;
		mDirection = 1;
		Sample(0f, false);
	}

	// The tween of type T on go (added if missing), restarted as a Once tween of this duration.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}

	protected static Vector3 Lerp(Vector3 a, Vector3 b, float f)
	{
		return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
	}
}
