// Stand-in for NGUI: the tweens TweenAlpha (alpha of the object's UIRect: widget or panel),
// TweenColor (UIWidget color), TweenPosition (transform.localPosition), TweenScale
// (transform.localScale) and TweenVolume (AudioSource volume), each with its Begin.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	float mAlpha = 1f;

	UIRect rect
	{
		get
		{
			UIRect r = GetComponent<UIRect>();
			if (r == null) r = GetComponentInChildren<UIRect>();
			return r;
		}
	}

	public float value
	{
		get { UIRect r = rect; return r != null ? r.alpha : mAlpha; }
		set { mAlpha = value; UIRect r = rect; if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		// Here a duration of zero or less leaves the tween running, so the end alpha is applied on
		// its next Update. NGUI's Begin (here and in TweenColor, TweenPosition and TweenScale)
		// instead applies the end value at once and disables the tween.
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	Color mColor = Color.white;

	public Color value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : mColor; }
		set { mColor = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float f, bool isFinished)
	{
		value = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f, from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Lerp(from, to, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.transform.localScale;
		comp.to = scale;
		return comp;
	}
}

public class TweenVolume : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source != null) source.volume = Mathf.Lerp(from, to, factor);
	}

	public static TweenVolume Begin(GameObject go, float duration, float volume)
	{
		TweenVolume comp = Begin<TweenVolume>(go, duration);
		AudioSource source = go.GetComponent<AudioSource>();
		comp.from = source != null ? source.volume : 1f;
		comp.to = volume;
		return comp;
	}
}
