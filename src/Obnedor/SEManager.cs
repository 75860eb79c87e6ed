/*
 * Keeps one shared effect volume in the 0 to 1 range and pushes it to every spawned effect object,
 * found by its SETag component. PlaySE creates a child object with its own AudioSource and SETag,
 * and StartSE gives it the current volume. Update calls RemoveSENotPlay each frame, which destroys
 * tagged objects whose source has stopped. muteFlag saves the volume before zeroing it and writes
 * 0 or 1 to PlayerPrefs on every set.
 */
using UnityEngine;

namespace Obnedor
{
	public class SEManager : MonoBehaviour
	{
		public const string SE_SAVE_NAME = "SE_PRONUNCIATION_FLAG";

		/// <summary>
		/// Volume saved when muting turns on; it is written back when muting turns off.
		/// </summary>
		float keepVolume;

		/// 音量
		float _volume = 1.0f;
		public float volume
		{
			get { return _volume; }
			set
			{
				// While muted, this setter ignores writes, so muteFlag must clear _muteFlag before
				// restoring keepVolume, and must zero the volume before setting _muteFlag.
				if (_muteFlag == true) return;

				_volume = value;

				// Example: 1.5 becomes 1.0 and -0.2 becomes 0.
				if (_volume > 1.0f)
					_volume = 1.0f;

				else if (_volume < 0)
					_volume = 0;

				Object[] objs = Object.FindObjectsOfType(typeof(SETag));

				foreach (SETag obj in objs)
				{
					GameObject ctrl = obj.gameObject;

					AudioSource rap;
					if (ctrl.GetComponent<AudioSource>() == null)
					{
						rap = ctrl.GetComponent<AudioSource>();
					}
					else
					{
						rap = ctrl.GetComponent<AudioSource>();
					}

					rap.volume = _volume;
				}
			}
		}

		/// ミュートフラグ
		bool _muteFlag = false;
		public bool muteFlag
		{
			get { return _muteFlag; }
			set
			{
				//適用中
				if (value == false && _muteFlag == true)
				{
					_muteFlag = value;
					volume = keepVolume;
				}
				//まだ未使用
				else if (value == true && _muteFlag == false)
				{
					keepVolume = volume;
					volume = 0;
					_muteFlag = value;
				}

				// The preference is written on every set, even when the value has not changed.
				if (value == false)
				{
					PlayerPrefs.SetInt(SE_SAVE_NAME, 0);
				}
				else
				{
					PlayerPrefs.SetInt(SE_SAVE_NAME, 1);
				}
			}
		}

		void Awake()
		{
			// PlayOneShot uses this source, passing _volume on each call instead of relying on the
			// setter.
			gameObject.AddComponent<AudioSource>();
		}

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
			//再生し終わったSEを削除
			RemoveSENotPlay();
		}

		/// SE再生
		public void PlayOneShot(AudioClip ac)
		{
			GetComponent<AudioSource>().PlayOneShot(ac, _volume);
		}

		public GameObject PlaySE(AudioClip ac)
		{
			//SEごとのオブジェクトを用紙する
			GameObject newCtrlObj = NGUITools.AddChild(gameObject);
			AudioSource newCtrl = newCtrlObj.AddComponent<AudioSource>();
			// The SETag lets the volume setter and RemoveSENotPlay find this object.
			newCtrl.gameObject.AddComponent<SETag>();

			//音の格納
			newCtrl.clip = ac;

			//再生をスタートする
			StartSE(newCtrl);

			// The caller may keep or stop the object; otherwise it is destroyed in the first
			// Update after playback ends.
			return newCtrlObj;
		}

		/// SE再生
		public void StartSE(AudioSource getAs)
		{
			getAs.loop = false;
			getAs.PlayDelayed(0);
			getAs.volume = _volume;
		}


		public void RemoveSENotPlay()
		{
			//タグを調べてくる
			Object[] objs = Object.FindObjectsOfType(typeof(SETag));


			foreach (SETag obj in objs)
			{
				GameObject ctrl = obj.gameObject;

				AudioSource rap;
				if (ctrl.GetComponent<AudioSource>() == null)
				{
					rap = ctrl.GetComponent<AudioSource>();
				}
				else
				{
					rap = ctrl.GetComponent<AudioSource>();
				}


				//すでに再生し終わっている
				if (rap.isPlaying == false)
				{
					Destroy(ctrl);
				}
			}
		}
	}
}
