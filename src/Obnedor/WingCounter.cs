/*
 * Each frame, compares the pocket wing count with Limitter. At or above it, Enabled is shown and
 * Disabled hidden; below it, the reverse. For example, with Limitter 1 and zero wings, Disabled
 * stays visible. Only DataManager is used; the other two fields are never assigned.
 */
using UnityEngine;

namespace Obnedor
{
		// アタッチしたGameObjectが実行可能かどうかを制御するもの()
		public class WingCounter : MonoBehaviour
		{
				// ボタンの有効・無効判定
				[SerializeField] private GameObject Disabled;
				[SerializeField] private GameObject Enabled;
				[SerializeField] private int Limitter;

				// 内部データ
				private SceneBase sceneBase = null;
				private CommonManager commonManager = null;
				private DataManager dataManager = null;

				void Awake ()
				{
						dataManager = DataManager.GetDataManager ();
				}

				// Use this for initialization
				void Start ()
				{

				}

				// Update is called once per frame
				void Update ()
				{
						// ボタンの有効無効判定

						if (dataManager.limiterItems.WingNum >= Limitter) {
								Disabled.SetActive (false);
								Enabled.SetActive (true);
						} else {
								Disabled.SetActive (true);
								Enabled.SetActive (false);
						}

				}

		}
}
