/*
 * Keeps one process-wide cache of textures keyed by name in the static field dic. Textures enter
 * either directly by name or through a two-step reservation: SetReservName stores a pending name,
 * and the next RegistTexture(Texture) files the texture under it. Clear and Initialize empty the
 * whole cache, Clear(list) keeps only the listed names, and DestroyTexture removes one entry. When
 * Setting.location is PhoneResource, entries are only dropped from the dictionary; otherwise the
 * textures are also destroyed with DestroyImmediate.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace ScenarioEngine
{
	public class ResourcePoolManager
	{
		private static string reservName = null;
		private static Dictionary<string, Texture> dic = new Dictionary<string, Texture>();
		/// <summary>
		/// Returns the live dictionary, not a copy; the setter ignores its value.
		/// </summary>
		public static Dictionary<string, Texture> TextureList { get { return dic; } private set {} }

		public static void Initialize()
		{
			if (dic == null)
			{
			}
			else if (dic.Count > 0) {

				// 保険サーバから取得したファイルの場合は破棄しない
		  		if (Setting.location == Setting.DataLocation.PhoneResource) {

				} else {
					foreach (KeyValuePair<string, Texture> item in dic) {
						UnityEngine.Object.DestroyImmediate(item.Value, true);
					}
				}
				dic.Clear();
			}
		}

		public static void Clear()
		{
			Initialize();
		}

		public static ScenarioEngine.OnDestroyDelegate GetScenarioEngineDestroyDelegate()
		{
			return new ScenarioEngine.OnDestroyDelegate(Clear);
		}

		public static void Clear(string[] list)
		{
			Debugger.Log("ResourcePoolManager:Clear");
			if (list == null) {
				return;
			}
			if (dic == null || dic.Count == 0) {
				return;
			}
			// Works on a copy because _DestroyTexture removes entries from dic, and changing dic
			// while enumerating it would throw. Example: a cache holding a, b and c with list {b}
			// destroys a and c.
			Dictionary<string, Texture> tmp = new Dictionary<string, Texture>(dic);
			foreach (string l in list) {
				Debug.Log (l);
				if (tmp.ContainsKey (l)) {
					tmp.Remove (l);
				}
			}

			if (tmp.Count > 0) {
				foreach(KeyValuePair<string, Texture> item in tmp) {
					Debugger.Log("ResourcePoolManager:Destroy : " + item.Key);
					_DestroyTexture(item.Key);
				}
			}
		}

		public static Texture GetTexture(string name)
		{
			if (dic == null || dic.Count == 0)
			{
				return null;
			}
			else if (dic.ContainsKey(name))
			{
				return dic[name];
			}
			else
			{
				return null;
			}
		}

		public static bool RegistTexture(string name, Texture texture)
		{
			if (dic == null)
			{
				dic = new Dictionary<string, Texture>();
			}
			
			// An existing name keeps its texture; the new one is not stored.
			if (dic.ContainsKey(name))
			{
				return false;
			}
			
			dic.Add(name, texture);
			return true;
			
		}
		
		public static bool RegistTexture(Texture texture)
		{
			if (dic == null)
			{
				dic = new Dictionary<string, Texture>();
			}
			
			if (string.IsNullOrEmpty(reservName))
			{
				return false;
			}
			
			if (dic.ContainsKey(reservName))
			{
				// The reservation is used up even on failure, so the next texture needs a new
				// SetReservName.
				reservName = null;
				return false;
			}
			
			dic.Add(reservName, texture);
			reservName = null;
			return true;
		}
		
		public static bool SetReservName(string name)
		{
			// Only one name can be pending; another reservation is refused until RegistTexture
			// consumes it.
			if (!string.IsNullOrEmpty(reservName))
			{
				return false;
			}
			
			reservName = name;
			return true;
		}

		public static bool DestroyTexture(string name) 
		{
			if (dic == null)
			{
				return false;
			}
			if (!dic.ContainsKey(name)) {
				return false;
			}

			_DestroyTexture (name);
			return true;
		}

		public static bool DestroyTexture(Texture texture) 
		{
			if (dic == null)
			{
				return false;
			}
			string name = null;
			// Searches by reference; if the texture is stored under several names, the last one
			// enumerated is destroyed.
			foreach (KeyValuePair<string, Texture> item in dic) {
				if (item.Value == texture) {
					name = item.Key;
				}
			}
			if (string.IsNullOrEmpty(name)) {
				return false;
			}
			_DestroyTexture (name);
			return true;
		}

		private static void _DestroyTexture(string name) {
			// 保険サーバから取得したファイルの場合は破棄しない
			if (Setting.location == Setting.DataLocation.PhoneResource) {

			} else {
				UnityEngine.Object.DestroyImmediate (dic [name], true);
			}
			dic.Remove (name);

		}
	}
}
