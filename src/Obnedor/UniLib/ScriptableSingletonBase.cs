using UnityEngine;

namespace Obnedor.UniLib
{
	/// <summary>
	/// ScriptableObject の設定シングルトン.
	/// GetInstance loads the resource named after T, or makes a new T with default values when
	/// none ships; the first result is kept.
	/// </summary>
	public class ScriptableSingletonBase<T> : ScriptableObject where T : ScriptableObject
	{
		private static T instance = null;

		public static T GetInstance()
		{
			if (instance == null)
			{
				instance = Resources.Load(typeof(T).Name, typeof(T)) as T;
				if (instance == null)
				{
					instance = ScriptableObject.CreateInstance<T>();
				}
			}
			return instance;
		}
	}
}
