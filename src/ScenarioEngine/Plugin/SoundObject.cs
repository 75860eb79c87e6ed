/*
 * Plays or stops sounds on numbered channels. The players and the last play options for each
 * channel are static, so every instance shares them. A play command loads the clip, creates one
 * player prefab per channel the first time, sets it up, mutes it while skipping and stores its
 * options. Commands containing "/" stop the channel with a fade. While skipping, Skip remembers
 * only op 0 play commands per id, and OnSkipFinish replays them in skip mode.
 */
namespace ScenarioEngine.Plugin
{
	using System.Collections.Generic;
	using UnityEngine;

	public class SoundObject : Plugin
	{
		/// 今回の命令が再生なのか停止なのか記録する。破棄処理で流用する。
		protected bool PlayCommand = true;

		protected int channel;

		/// <summary>
		/// Static, so every instance shares it; ResetSlotInfo replaces both dictionaries with empty
		/// ones.
		/// </summary>
		private static Dictionary<int, Obnedor.SoundPlayAndDestroy> SoundSlot = new Dictionary<int, Obnedor.SoundPlayAndDestroy>();

		private static Dictionary<int, Dictionary<string, string>> SoundOption = new Dictionary<int, Dictionary<string, string>>();

		private Dictionary<string, Dictionary<string, string>> skipItems = new Dictionary<string, Dictionary<string, string>>();

		public SoundObject(Actor actor) : base(actor)
		{
		}

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			string id = option["id"];
			// A stop command drops any remembered play for the same id.
			if (option["sourceCommand"].Contains("/"))
			{
				this.skipItems.Remove(id);
			}
			else
			{
				// Only play commands with op 0 are remembered; other values are not replayed.
				int op = ObnedorTools.ToInt(option["op"]);
				// ループ再生の場合は、スキップしていく最終段で再生開始しなければならない
				if (op == 0)
				{
					this.skipItems[id] = option;
				}
			}
		}

		public override void OnSkipFinish()
		{
			if (this.skipItems.Count == 0)
			{
				return;
			}

			Actor.SystemOption sys = new Actor.SystemOption();
			sys.isSkipToSavePage = true;

			foreach (KeyValuePair<string, Dictionary<string, string>> kv in this.skipItems)
			{
				// Replayed with isSkipToSavePage set, so the fade is 0 and the player is muted.
				this.Do(kv.Value, sys);
			}
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			if (!option["sourceCommand"].Contains("/"))
			{
				this.PlayCommand = true;
				string filename = option["def"];
				int opt = ObnedorTools.ToInt(option["op"]);
				int fade = 0;

				if (option.ContainsKey("f"))
				{
					fade = ObnedorTools.ToInt(option["f"]);
				}

				channel = ObnedorTools.ToInt(option["id"]);

				// An identical file, op and channel already playing are left running untouched.
				if (SoundSlot.ContainsKey(channel) && SoundSlot[channel].isPlaying)
				{
					Dictionary<string, string> option2 = SoundOption[channel];
					string filename2 = option2["def"];
					int opt2 = ObnedorTools.ToInt(option2["op"]);
					int channel2 = ObnedorTools.ToInt(option2["id"]);

					// 既に再生中で、ファイル名とフラグ、チャンネルが同じなら処理を止める
					if (filename2.CompareTo(filename) == 0 && opt2 == opt && channel2 == channel)
					{
						return;
					}
				}

				ResourceManager.LoadSound(filename);

				// The loaded clip is read back from ResourceManager.ReturnAudioClip; null stops
				// here, before any player is created.
				AudioClip sound_clip = ResourceManager.ReturnAudioClip;
				if (sound_clip == null)
				{
					return;
				}

				// The player for a channel is created under the root layer once and reused by
				// later commands.
				if (!SoundSlot.ContainsKey(channel))
				{
					GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Sound/SoundPlayer", LayerManager.GetRootLayer().gameObject);

					Obnedor.SoundPlayAndDestroy soundPlayer = obj.GetComponent<Obnedor.SoundPlayAndDestroy>();
					SoundSlot[channel] = soundPlayer;
				}

                if (systemOption.isSkipToSavePage)
                {
                    //フェイドしないように
                    fade = 0;

                    //ループ再生中のは再生し直さないように
                    if (opt > 0)
                    {
                        // Play no call
                    }
                    else
                    {
                        SoundSlot[channel].InitParameter(sound_clip, opt, fade);
                    }
                }
                else
                {
                    SoundSlot[channel].InitParameter(sound_clip, opt, fade);
                }

                // 音を再生する前にミュートにしておく
                SoundSlot[channel].SetMute(systemOption.isSkipToSavePage);

                //読み込まれた時のオプションを再読み込み用に保存
                SoundOption[channel] = option;
			}
			else
			{
				this.PlayCommand = false;
				// For stop commands "def" holds the fade value; skipping forces it to 0.
				int fade = ObnedorTools.ToInt(option["def"]);
				channel = ObnedorTools.ToInt(option["id"]);

				if (systemOption.isSkipToSavePage)
				{
					fade = 0;
				}

				if (SoundSlot.ContainsKey(channel))
				{
					SoundSlot[channel].FinishSound(fade);
				}
			}
		}

		//調整用処理
		public static void ResetSlotInfo()
		{
			// Existing player objects are not touched; only the lookups are replaced with empty
			// ones.
			SoundSlot = null;
			SoundOption = null;

			SoundSlot = new Dictionary<int, Obnedor.SoundPlayAndDestroy>();
			SoundOption = new Dictionary<int, Dictionary<string, string>>();
		}

		/// <summary>
		/// Applies to every player created so far.
		/// </summary>
		public static void SetMute(bool mute)
		{
			foreach (Obnedor.SoundPlayAndDestroy s in SoundSlot.Values)
			{
				s.SetMute(mute);
			}
		}
	}
}
