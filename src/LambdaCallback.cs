using System;
using UnityEngine;

/// <summary>
/// ラムダを EventDelegate などに渡すためのコンポーネント.
/// Exec runs the action; with once, the component removes itself after the first run.
/// </summary>
public class LambdaCallback : MonoBehaviour
{
	private Action action;
	private bool once;

	public static LambdaCallback Create(GameObject go, Action action)
	{
		return Create(go, action, false);
	}

	public static LambdaCallback Create(GameObject go, Action action, bool once)
	{
		LambdaCallback callback = go.AddComponent<LambdaCallback>();
		callback.action = action;
		callback.once = once;
		return callback;
	}

	public void Exec()
	{
		if (action != null)
		{
			action();
		}
		if (once)
		{
			action = null;
			Destroy(this);
		}
	}
}
