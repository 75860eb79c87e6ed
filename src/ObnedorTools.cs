using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 共通ツール
/// The conversions are extension methods on object, so JSON values can be written as
/// value.ToInt() as well as ObnedorTools.ToInt(value). A null converts to 0, false or null.
/// </summary>
public static class ObnedorTools
{
	#region 変換

	/// <summary>
	/// Strings are parsed, and a string that is no whole number gives 0; other values go through
	/// Convert, so 12.0 and 12L both give 12.
	/// </summary>
	public static int ToInt(this object obj)
	{
		if (obj == null) return 0;
		if (obj is string)
		{
			int result;
			int.TryParse((string)obj, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
			return result;
		}
		return Convert.ToInt32(obj, CultureInfo.InvariantCulture);
	}

	public static float ToFloat(this object obj)
	{
		if (obj == null) return 0.0f;
		if (obj is string)
		{
			float result;
			float.TryParse((string)obj, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			return result;
		}
		return Convert.ToSingle(obj, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// true/false in any case, or a number where anything but 0 is true; null and other strings
	/// give def.
	/// </summary>
	public static bool ToBool(this object obj, bool def = false)
	{
		if (obj == null) return def;
		if (obj is bool) return (bool)obj;
		if (obj is string)
		{
			bool b;
			if (bool.TryParse((string)obj, out b)) return b;
			double d;
			if (double.TryParse((string)obj, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0;
			return def;
		}
		return Convert.ToDouble(obj, CultureInfo.InvariantCulture) != 0;
	}

	/// <summary>
	/// JSON オブジェクトを辞書として返す（オブジェクトでなければ null）
	/// </summary>
	public static Dictionary<string, object> ToSimpleDictionary(this object obj)
	{
		return obj as Dictionary<string, object>;
	}

	/// <summary>
	/// JSON 配列をリストとして返す（配列でなければ null）
	/// </summary>
	public static List<object> ToList(object obj)
	{
		return obj as List<object>;
	}

	#endregion

	#region プレハブ

	/// <summary>
	/// Resources のプレハブを parent の子として生成する。The clone keeps the prefab's local
	/// position, rotation and scale; a missing prefab gives null.
	/// </summary>
	public static GameObject CreateFromResourcePrefabInParent(string path, GameObject parent)
	{
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("prefab not found : " + path);
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = prefab.transform.localPosition;
		go.transform.localRotation = prefab.transform.localRotation;
		go.transform.localScale = prefab.transform.localScale;
		return go;
	}

	public static T CreateFromResourcePrefabInParent<T>(string path, GameObject parent) where T : Component
	{
		GameObject go = CreateFromResourcePrefabInParent(path, parent);
		return go != null ? go.GetComponent<T>() : null;
	}

	public static T CreateFromResourcePrefab<T>(string path) where T : Component
	{
		return CreateFromResourcePrefabInParent<T>(path, null);
	}

	public static T CreateGameobjectWithComponent<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	/// <summary>
	/// シーン内で最初に見つかった T（無ければ null）
	/// </summary>
	public static T FindObject<T>() where T : Component
	{
		UnityEngine.Object[] objects = UnityEngine.Object.FindObjectsOfType(typeof(T));
		return objects.Length > 0 ? objects[0] as T : null;
	}

	/// <summary>
	/// 子をすべて破棄する（破棄はフレームの終わり）
	/// </summary>
	public static void DestroyChildren(GameObject go)
	{
		for (int i = go.transform.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(go.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// スプライト差し替え後にウィジェットをスプライトの大きさに合わせ、描画を更新する
	/// </summary>
	public static void ScaleWidget(this UIWidget widget)
	{
		widget.MakePixelPerfect();
		widget.MarkAsChanged();
	}

	#endregion

	#region その他

	public static Vector3 copyVector3(Vector3 v)
	{
		return new Vector3(v.x, v.y, v.z);
	}

	public static string getFilenameWithoutPathAndExt(string path)
	{
		return Path.GetFileNameWithoutExtension(path);
	}

	/// <summary>
	/// 0 から max-1 までの乱数（1万段階の乱数を max で割った余り）
	/// </summary>
	public static int random10000(int max)
	{
		return (int)(UnityEngine.Random.value * 10000) % max;
	}

	/// <summary>
	/// 全文字が半角（isHalf）または全角か。Half-width means ASCII or half-width katakana.
	/// </summary>
	public static bool CheckStrType(string str, bool isHalf)
	{
		foreach (char c in str)
		{
			bool half = c <= '\u007e' || (c >= '\uff61' && c <= '\uff9f');
			if (half != isHalf) return false;
		}
		return true;
	}

	/// <summary>
	/// パスワードに使える文字（半角英数記号）だけか
	/// </summary>
	public static bool CheckPassCode(string str)
	{
		return Regex.IsMatch(str, @"\A[!-~]+\z");
	}

	public static string calcMd5(string str)
	{
		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
			StringBuilder sb = new StringBuilder();
			foreach (byte b in hash) sb.Append(b.ToString("x2"));
			return sb.ToString();
		}
	}

	#endregion
}
