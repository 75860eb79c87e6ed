using System.Collections.Generic;
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// 表示待ちポップアップの退避場所.
	/// EvacuateObject moves a popup out of sight under a holder kept across scene loads, where it
	/// goes on running (a closing popup finishes closing); ComeBack returns the last one saved to
	/// the given root, so popups come back newest first.
	/// </summary>
	public static class PopupSaveArea
	{
		private static GameObject area = null;
		private static List<GameObject> saved = new List<GameObject>();

		/// <summary>
		/// scale is the UI root's scale, so the popup keeps its size outside the root.
		/// </summary>
		public static void EvacuateObject(GameObject popup, Vector3 scale)
		{
			if (area == null)
			{
				area = new GameObject("PopupSaveArea");
				area.transform.localPosition = new Vector3(10000, 0, 0);
				Object.DontDestroyOnLoad(area);
			}
			area.transform.localScale = scale;
			popup.transform.SetParent(area.transform, false);
			saved.Add(popup);
		}

		/// <summary>
		/// false when nothing is saved (popups destroyed meanwhile are dropped).
		/// </summary>
		public static bool ComeBack(GameObject root)
		{
			while (saved.Count > 0)
			{
				GameObject popup = saved[saved.Count - 1];
				saved.RemoveAt(saved.Count - 1);
				if (popup != null)
				{
					popup.transform.SetParent(root.transform, false);
					return true;
				}
			}
			return false;
		}
	}
}
