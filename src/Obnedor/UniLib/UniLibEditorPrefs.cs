/*
 * Mirrors the static PlayerPrefs API but stores nothing: every setter and delete does nothing,
 * HasKey is always false, and every getter returns the default it is given. The one-argument
 * getters first turn the key into a scoped name through GetKeyName. GetKeyName prefixes the string
 * cached by GetCurrentHash and a colon. The getters then pass that name, with the type's default,
 * to the two-argument overload. The scope string is computed once per run from the current working
 * directory and reused after that.
 */
using UnityEngine;
using UnityEngine.Internal;
using System.IO;

namespace Obnedor.UniLib
{
	/// <summary>
	/// 
	/// Unity (EditorPrefs) + MD5 based UniLib PlayerPrefs Wrapper 
	/// 
	/// !!Only available during development!!
	/// 
	/// Since editor prefs is not deterministic as its
	/// a shared storage system we cannot hash key + plugin path
	/// to get a unique seed. so use this at your own risk.
	/// worst case scenario thou unlikely the data will 
	/// be stored in editor prefs, still shared but its all the same
	/// game as the hash provides a unique path and path variations
	/// of that path will not collide unless insanely more unlikely.
	/// </summary>
	public class UniLibEditorPrefs : MonoBehaviour
	{
		/// <summary>
		/// Cached scope prefix; while it is empty, GetCurrentHash computes it on first use.
		/// </summary>
		static string currentHash = string.Empty;

		/// <summary>
		/// Deletes all keys.
		/// </summary>
		public static void DeleteAll ()
		{
		}

		/// <summary>
		/// Deletes the key.
		/// </summary>
		/// <param name="key">Key.</param>
		public static void DeleteKey (string key)
		{
		}

		/// <summary>
		/// Gets the bool.
		/// </summary>
		/// <returns>The bool.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		public static bool GetBool (string key, [DefaultValue("false")] bool defaultValue)
		{
			// The key is not read here; the result depends only on defaultValue, and the same
			// holds for the float, int and string overloads.
			return defaultValue;
		}

		/// <summary>
		/// Gets the bool.
		/// </summary>
		/// <returns>The bool.</returns>
		/// <param name="key">Key.</param>
		[ExcludeFromDocs]
		public static bool GetBool(string key)
		{
			bool defaultValue = false;
			// The scoped name is what reaches the two-argument overload, so callers of either
			// overload end up in the same place.
			return GetBool (GetKeyName (key), defaultValue);
		}

		/// <summary>
		/// Gets the float.
		/// </summary>
		/// <returns>The float.</returns>
		/// <param name="key">Key.</param>
		[ExcludeFromDocs]
		public static float GetFloat(string key)
		{
			float defaultValue = 0.0F;
			return GetFloat (GetKeyName (key), defaultValue);
		}

		/// <summary>
		/// Gets the float.
		/// </summary>
		/// <returns>The float.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		public static float GetFloat (string key, [DefaultValue("0.0F")] float defaultValue)
		{
			return defaultValue;
		}

		/// <summary>
		/// Gets the int.
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="key">Key.</param>
		[ExcludeFromDocs]
		public static int GetInt(string key)
		{
			int defaultValue = 0;
			return GetInt (GetKeyName (key), defaultValue);
		}

		/// <summary>
		/// Gets the int.
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		public static int GetInt (string key, [DefaultValue("0")] int defaultValue)
		{
			return defaultValue;
		}

		/// <summary>
		/// Gets the string.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="key">Key.</param>
		[ExcludeFromDocs]
		public static string GetString(string key)
		{
			string defaultValue = string.Empty;
			return GetString (GetKeyName (key), defaultValue);
		}

		/// <summary>
		/// Gets the string.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		public static string GetString (string key, [DefaultValue("\"\"")] string defaultValue)
		{
			return defaultValue;
		}

		/// <summary>
		/// Determines whether the key exist.
		/// </summary>
		/// <returns>,true if the key exist; otherwise, <c>false</c>.</returns>
		/// <param name="key">Key.</param>
		public static bool HasKey (string key)
		{
			// Always false, matching getters that never find a stored value.
			return false;
		}

		/// <summary>
		/// Sets the bool.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">If set to <c>true</c> value.</param>
		public static void SetBool (string key, bool value)
		{
			// This wrapper is pointless for editor.
		}

		/// <summary>
		/// Sets the float.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public static void SetFloat (string key, float value)
		{
			// This wrapper is pointless for editor.
		}
			
		/// <summary>
		/// Sets the int.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public static void SetInt (string key, int value)
		{
			// This wrapper is pointless for editor.
		}
			
		/// <summary>
		/// Like the other setters, it discards both key and value.
		/// </summary>
		public static void SetString (string key, string value)
		{
			// This wrapper is pointless for editor.
		}
			
		// Build the actual key that the variable will be stored with
		private static string GetKeyName (string key)
		{
			string hash = GetCurrentHash ();
			// Keys that already carry the prefix and colon are returned unchanged, so scoping
			// twice gives the same name. For example, with prefix h, "vol" becomes "h:vol" and
			// "h:vol" stays "h:vol". A null key throws here.
			if (key.StartsWith (hash + ":"))
				return key;
			else
				return hash + ":" + key;
		}
		
		// Get the path of the current game we're running
		private static string GetCurrentHash ()
		{
			// Computed on the first call only, so a later change of working directory does not
			// change the prefix.
			if (string.IsNullOrEmpty (currentHash))
				currentHash = ObnedorTools.calcMd5 (Directory.GetCurrentDirectory ());
		
			return currentHash;
		}
	}
}
