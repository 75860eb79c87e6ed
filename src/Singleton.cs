using UnityEngine;

/// <summary>
/// シングルトンの MonoBehaviour.
/// instance is the T found in the scene, or a new object carrying one when there is none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance = null;

	protected static T instance
	{
		get
		{
			if (_instance == null)
			{
				Object[] objects = FindObjectsOfType(typeof(T));
				if (objects.Length > 0)
				{
					_instance = objects[0] as T;
				}
				else
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}
}
