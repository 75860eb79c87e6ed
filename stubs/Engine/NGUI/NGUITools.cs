// Stand-in for NGUI: NGUITools, helpers for children, widgets, colliders, layers and the clipboard.
using UnityEngine;

public static class NGUITools
{
	// The system clipboard of this device: kept in memory.
	public static string clipboard { get; set; }

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget { return AddWidget<T>(go, int.MaxValue); }

	// A new child carrying the widget; depth int.MaxValue means above every widget under go.
	public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
	{
		if (depth == int.MaxValue)
		{
			depth = 0;
			foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
				if (w.depth >= depth) depth = w.depth + 1;
		}
		GameObject child = AddChild(go);
		child.name = typeof(T).Name;
		T widget = child.AddComponent<T>();
		widget.depth = depth;
		return widget;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName, int depth)
	{
		UISprite sprite = AddWidget<UISprite>(go, depth);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	// A box collider on go, as large as the largest widget under it.
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		int w = 0, h = 0;
		foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>())
		{
			w = Mathf.Max(w, widget.width);
			h = Mathf.Max(h, widget.height);
		}
		box.size = new Vector3(w, h, 0f);
		return box;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
	}

	// True when child is parent or lies under it.
	public static bool IsChild(Transform parent, Transform child)
	{
		if (parent == null) return false;
		for (Transform t = child; t != null; t = t.parent)
			if (t == parent) return true;
		return false;
	}

	// Destroys at the end of the frame, but takes a game object out of its parent at once.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}
}
