/*
 * Owns the menu background music. Awake creates its AudioSource from a prefab under this object,
 * and Stop and Play pause or resume it, with bStoppedByGameMain recording which was called last.
 * Every frame CheckSoundOnFlag sets the global AudioListener volume to full or zero from the saved
 * sound setting, muting all audio, not only this music.
 */
using UnityEngine;
using Obnedor;

namespace Obnedor
{
	public class MenuMusicplayer : MonoBehaviour {

		private AudioSource AS;
		private DataManager dataManager;

		public bool bStoppedByGameMain; // メインのBGMと競合するので 裏で止めた判定


		void Awake()
		{
			dataManager = DataManager.GetDataManager();
			AS = ObnedorTools.CreateFromResourcePrefabInParent<AudioSource>("Prefabs/Sound/MenuMusicPlayer", this.gameObject);
		
			
			CheckSoundOnFlag();
		}
		
		// Use this for initialization
		void Start () {

			CheckSoundOnFlag();
		}

		void Update()
		{
			CheckSoundOnFlag();
		}
		

		
		/// <summary>
		/// サウンドOFFならMute
		/// </summary>
		private void CheckSoundOnFlag()
		{
				if(dataManager != null)
				{

					if (dataManager.systemSaveData.Sound)
						AudioListener.volume = 1.0f;
					else
						AudioListener.volume  = 0.0f;
				}
		}
		/// <summary>
		/// BGMを一時的に止める
		/// 戻す場合は外からStartを呼ぶ
		/// </summary>
		public void Stop()
		{
			AS.Stop();
			bStoppedByGameMain = true;

		}

		public void Play()
		{
			AS.Play();
			bStoppedByGameMain = false;
		}
	}
}
