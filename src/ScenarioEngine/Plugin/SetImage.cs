/*
 * Shows or erases images on layers. Do sends commands whose source text contains "/" to Erase and
 * the rest to Set. Set picks a layer (BackGround, Chara when "p" is given, or the "l" value),
 * caches that layer's first-child UITexture, and then reuses the current texture, draws a solid
 * colour through a mask, takes a pooled texture, or queues a load. Every drawing path ends in
 * ToDrawAction, SetPosition and SetAlphaAndAnimation. While skipping, Skip keeps the last command
 * per layer, and OnSkipFinish replays them in two passes: the first creates hidden copies and
 * registers with the actor, the second shows them and applies the remaining commands.
 */
namespace ScenarioEngine.Plugin
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class SetImage : Plugin
	{
		/// <summary>
		/// Marker keys that Skip writes into the option dictionaries; OnSkipFinish reads SKIP_ERASE
		/// to tell erase commands from set commands.
		/// </summary>
		private const string SKIP_SET = "_SetImage_Set";

		private const string SKIP_ERASE = "_SetImage_Erase";

		private Dictionary<string, string> OPTION;

		private UITexture trgt;

		/// <summary>
		/// Cache from layer name to that layer's first-child UITexture, holding null when the layer
		/// does not exist.
		/// </summary>
		private Dictionary<string, UITexture> target;

		private string Layer;

		private int posX;

		private int posY;

		/// <summary>
		/// Fade time in seconds for op 1; any other positive op uses alphaTime_Short.
		/// </summary>
		private const float alphaTime_Slow = 0.5f;

		private const float alphaTime_Short = 0.1f;

		private int opt;

		private bool bPlaneTexture;    //単色画像なのか

		private Texture texture = null;

		private ScriptsParameter sp = null;

		/// <summary>
		/// non means the filename is not a colour name; values of 0 or more select a solid colour.
		/// </summary>
		private ScriptsParameter.Col TexColor = ScriptsParameter.Col.non;

		/// <summary>
		/// True when "def" is empty; the texture is then left as it is and only the position may
		/// change.
		/// </summary>
		private bool bOnlyOn = false;

		private bool isSkip = false;
		/// <summary>
		/// Chooses whether a load pauses and resumes skipping (StopSkip/StartSkip) or text analysis
		/// (StopAnalyze/StartAnalyze).
		/// </summary>
		private bool isOnSkipFinish = false;

		/// <summary>
		/// skipItems holds the last set command with a filename for each layer; skipExItems holds
		/// the last erase or empty-filename command, or null once a later image set replaces it.
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> skipItems = new Dictionary<string, Dictionary<string, string>>();
		private Dictionary<string, Dictionary<string, string>> skipExItems = new Dictionary<string, Dictionary<string,string>>();
		/// <summary>
		/// Controls the two passes of OnSkipFinish: true means the next call is the first pass.
		/// </summary>
		bool isFirstSkip = true;
		List<SetImage> skipList = new List<SetImage>();

		public SetImage(Actor actor) : base(actor)
		{
		}

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			string layerName = string.Empty;
			bool activation = false;
			// Contains "/" marks an erase command, the same test Do uses.
			if (option["sourceCommand"].Contains("/"))
			{
				layerName = "Chara";
				option[SKIP_ERASE] = "on";
				activation = false;
			}
			else
			{
				layerName = "BackGround";

				//p（座標）があったら上書き
				if (option.ContainsKey("p"))
				{
					layerName = "Chara";
				}

				option[SKIP_SET] = "on";
				activation = true;
			}

			//"l"：レイヤー指定があったら上書き
			if (option.ContainsKey("l"))
			{
				layerName = option["l"];
			}

			// Erase commands carry a number here, so a value such as "1" has length 1 and goes
			// this way; a one-character filename would also end up here.
			if (string.IsNullOrEmpty(option["def"]) || option["def"].Length == 1)
			{
				// def パラメータが空文字列または1文字だった。（ゲームを起動直後、一回もSetImageしていないところでこのパターンはあまりないと思う）
				this.skipExItems[layerName] = option;
				if (activation)
				{
					SkipHelper.ActivateTexture(layerName);
				}
				else
				{
					SkipHelper.DeactivateTexture(layerName);
				}
			}
			else
			{
				// 画像セットのコマンドの場合
				this.skipItems[layerName] = option;
				// The null entry cancels an earlier erase for this layer, so OnSkipFinish does not
				// undo the new image.
				this.skipExItems[layerName] = null;
				SkipHelper.SetNewestTexture(layerName, option["def"]);
			}
		}

		public override void OnSkipFinish()
		{
			if (this.skipItems.Count == 0 && this.skipExItems.Count == 0 && this.isFirstSkip)
			{
				return;
			}

			Actor.SystemOption sys = new Actor.SystemOption();
			sys.isSkipToSavePage = true;

			foreach (KeyValuePair<string, Dictionary<string, string>> kv in this.skipItems)
			{
				// レイヤーの画像がスキップ情報でない場合は処理しない
				if(!SkipHelper.NewestTexture(kv.Key).Equals(kv.Value["def"])) {
					continue;
				}

				// A separate instance per layer keeps each trgt apart; passing true makes any load
				// pause skipping instead of analysis.
				SetImage tmp = new SetImage(this.actor);
				tmp.Set(kv.Value, sys, true);
				if (tmp.trgt == null)
				{
					continue;
				}
				// Kept invisible until the second pass sets alpha back to 1.
				tmp.trgt.alpha = 0f;
				this.skipList.Add(tmp);
				Debugger.Log("image set", kv.Value);
			}
			if (this.isFirstSkip)
			{
				this.isFirstSkip = false;
				this.skipItems.Clear();
				//Debuggerの長押しなどからスキップされて、Plugin単体で処理される場合は、
				//Actorで文字送りのスキップを止めておく必要あり。
				this.actor.AddSkipCallback(this);
				return;
			}
			// Second pass: shows the images prepared in the first pass.
			if (this.skipList != null && this.skipList.Count > 0)
			{
				foreach (SetImage si in this.skipList)
				{
					si.trgt.alpha = 1f;
				}
				this.skipList.Clear();
			}

			foreach (KeyValuePair<string, Dictionary<string, string>> kv in this.skipExItems)
			{
				if (kv.Value == null)
				{
					//取りこぼし
					continue;
				}

				if (kv.Value.ContainsKey(SKIP_ERASE))
				{
					// 画像消去のコマンドだった場合
					if (!SkipHelper.IsActiveTexture(kv.Key))
					{
						this.Erase(kv.Value, sys);
						Debugger.Log("erase", kv.Value);
					}
				}
				else
				{
					// Runs on this instance, so its OPTION and trgt fields are overwritten.
					this.Set(kv.Value, sys, true);
					if (this.trgt != null)
					{
						this.trgt.alpha = 1f;
					}
					Debugger.Log("set", kv.Value);
				}
			}
			this.skipExItems.Clear();
			// Resets the cycle so the next skip starts with a first pass again.
			this.isFirstSkip = true;
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			if (option["sourceCommand"].Contains("/"))
			{
				this.Erase(option, systemOption);
			}
			else
			{
				this.Set(option, systemOption);
			}
        }

		/// <summary>
		/// Resumes whichever mode Set paused; a null texture still resumes but draws nothing, and a
		/// loaded one is pooled under its name before drawing.
		/// </summary>
		public void CallBack(string poolname, Texture texture)
		{
            this.texture = texture;
            if (this.isOnSkipFinish)
            {
                actor.StartSkip();
            }
            else
            {
                actor.StartAnalyze();
            }

            if (texture == null)
            {
                return;
            }

            ResourcePoolManager.RegistTexture(poolname, texture);

            ToDrawAction();
            SetPosition();
        }

		/// <summary>
		/// "p" is "x,y" and either part may be "c" to centre. Example: Setting.width 1280 and a
		/// texture 400 wide give posX = 640 - 200 = 440. Y is negated when written to
		/// localPosition, and "c" needs this.texture to be set.
		/// </summary>
		public void SetPosition()
		{
			if (OPTION.ContainsKey("p"))
			{
				Vector3 v3 = trgt.transform.parent.transform.localPosition;

				string position = OPTION["p"];
				string[] tmp = position.Split(',');

				if (tmp[0].CompareTo("c") == 0)
				{
					posX = Setting.width / 2 - this.texture.width / 2;  //中央寄せ
				}
				else
				{
					posX = ObnedorTools.ToInt(tmp[0]);
				}

				if (tmp[1].CompareTo("c") == 0)
				{
					posY = Setting.height / 2 - this.texture.height / 2;
				}
				else
				{
					posY = ObnedorTools.ToInt(tmp[1]);
				}

				trgt.transform.parent.transform.localPosition = new Vector3(posX, -posY, v3.z);
			}

			SetAlphaAndAnimation();
		}

		public void ToDrawAction()
		{
            // Positions with posX/posY as they stand; SetPosition, called right after, parses "p"
            // and moves the layer again.
            if (!bOnlyOn)
            {
                trgt.mainTexture = this.texture;
                trgt.transform.parent.transform.localPosition = new Vector3(posX, -posY, trgt.transform.parent.transform.localPosition.z);

                if (bPlaneTexture)
                {
                    trgt.color = sp.GetColor(TexColor);
                    // A solid colour is the mask texture tinted and stretched to the full screen
                    // size.
                    trgt.width = Setting.width;
                    trgt.height = Setting.height;
                }
                else
                {
                    trgt.color = sp.GetColor(ScriptsParameter.Col.white);

                    // 画像がリサイズされている場合、アスペクト比を制限してリサイズします。
                    ActorUtility.ScaleTexture(trgt);
                }
            }
            else if (OPTION.ContainsKey("p"))
            {
                trgt.transform.parent.transform.localPosition = new Vector3(posX, -posY, trgt.transform.parent.transform.localPosition.z);
            }
        }

		private void SetAlphaAndAnimation()
		{
			// Images drawn during skipping stay hidden; OnSkipFinish later makes them visible.
			if (this.isSkip)
			{
                trgt.alpha = 0;

			} else {
                float alphaTime = SetImage.alphaTime_Short;
                switch (this.opt)
                {
                    case 1: alphaTime = SetImage.alphaTime_Slow; break;
                    case 2: alphaTime = SetImage.alphaTime_Short; break;
                }

                // op 0 shows the image at once; a positive op fades it in from 0 while analysis is
                // stopped.
                if (this.opt > 0)
                {
                    trgt.alpha = 0;

                    // 描画が始まるまで、文字送りを止める
                    actor.StopAnalyze();

                    Action act = () => 
                    {
                        // 指定時間内にフェードイン・処理を終了
                        global::TweenAlpha tween = global::TweenAlpha.Begin(trgt.transform.parent.gameObject, alphaTime, 1);
                        tween.from = 0;
                        tween.ignoreTimeScale = false;
                        Utility.Delay(alphaTime, () =>
                        {
                            // 描画が終わったので、文字送りを再開する
                            actor.StartAnalyze();
                        });               
                    };

                    // フレームレートが異なると挙動がスローになる場合がある
                    // Delta time が正しくないフレームなら 1F 遅延させて実行する
                    Utility.Delay(() =>
                    {
                        // Example: with targetFrameRate 60 the limit is 0.025 s, so a 0.03 s frame
                        // delays the fade by one more frame; a negative targetFrameRate makes the
                        // limit negative, so the delay always happens.
                        if (Time.deltaTime > (1f / Application.targetFrameRate) * 1.5f)
                        {
                            Utility.Delay(act);
                        }
                        else
                        {
                            act();
                        }                       
                    });
                }
                else
                {
                    trgt.alpha = 1;

                }
            }
        }

		/// <summary>
		/// Every per-command field is reset first because one instance handles many commands.
		/// </summary>
		protected void Set(Dictionary<string, string> option, Actor.SystemOption systemOption, bool isOnSkipFinish = false)
		{
			this.OPTION = option;
			this.isSkip = systemOption.isSkipToSavePage;
			this.isOnSkipFinish = isOnSkipFinish;

			string filename = this.OPTION["def"];

			if (this.target == null)
			{
				target = new Dictionary<string, UITexture>();
			}

			//レイヤー決定
			Layer = "BackGround";

			//座標初期位置
			posX = 0;
			posY = 0;

			//オプション
			opt = 0;

			bPlaneTexture = false;

			texture = null;

			//パラメータ用インスタンス生成
			sp = new ScriptsParameter();

			//(処理最適化用)画像に色指定があるかどうか
			TexColor = ScriptsParameter.Col.non;

			bOnlyOn = false;

			if (filename.Length == 0)
			{
				//onlyonだけか（attachキャラ消去に使われる）
				bOnlyOn = true;
			}

			if (OPTION.ContainsKey("p"))
			{
				Layer = "Chara";
			}

			//パラメータ"l"：レイヤー指定があったら上書き
			if (OPTION.ContainsKey("l"))
			{
				Layer = OPTION["l"];
			}

			if (OPTION.ContainsKey("op"))
			{
				opt = ObnedorTools.ToInt(OPTION["op"]);
			}

			if (!target.ContainsKey(Layer))
			{
				GameObject tmpGameObject = LayerManager.GetLayer(Layer);
				if (tmpGameObject == null)
				{
					target[Layer] = null;
				}
				else
				{
					target[Layer] = tmpGameObject.transform.GetChild(0).GetComponent<UITexture>();
				}
			}

			// trgt is null when the layer does not exist, and then nothing is drawn.
			trgt = target[Layer];

			if (trgt == null)
			{
				return;
			}

			if (!bOnlyOn)
			{
				// 指定された画像とレイヤーが一緒で、位置情報が一緒場合は処理を止める
				if (StateController.EqualTextureName(Layer, filename)) {
					this.texture = trgt.mainTexture;
					this.SetPosition();
					Vector3 v = LayerManager.GetLayerComponent<Layer>(Layer).gameObject.transform.localPosition;
					// posY is stored as a positive value, so it is compared with the layer's y
					// times -1; same name and same position means only the alpha step is run
					// again.
					if (this.posX == (int)v.x && this.posY == (int) v.y * -1)
					{
						this.SetAlphaAndAnimation();
						return;
					}
				}
				// Recorded before any load, so later commands compare against this name.
				StateController.SetTextureName(Layer, filename);

				//単色かどうか
				TexColor = sp.getColFromName(filename);

				if ((int)TexColor >= 0)
				{
					//単色指定された時
					texture = Resources.Load("Images/mask", typeof(Texture)) as Texture;
					bPlaneTexture = true;
				}
				else
				{
					// バッファにあれば再利用する
					Texture pooledTexture = ResourcePoolManager.GetTexture(filename);
					if (pooledTexture != null)
					{
						Debugger.Log("SetImage:Load Texture from pool. : " + filename);
						this.CallBackFromPool(pooledTexture);
						return;
					}

					// もしヒープが限界を迎えていたら、不要な画像はリリースしておいて空きを空ける
					if (!ScenarioEngine.IsResourcePoolPossible())
					{
						// 表示する情報が更新されたのでプール内のデータを整理する
						ResourcePoolManager.Clear(StateController.GetTextureNames());
					}

					// 文字送りを止める
					if (isOnSkipFinish)
					{
						actor.StopSkip();
					}
					else
					{
						actor.StopAnalyze();
					}

					// 画像セット時は、クリックさせて表示を可視化させるので文字送りを一旦止める
					ResourceManager.LoadTextureQueue(filename, CallBack);
					return;
				}
			}

			ToDrawAction();
			SetPosition();
		}

		public void CallBackFromPool(Texture texture)
		{
			this.texture = texture;
			if (this.texture == null)
			{
				return;
			}

			ToDrawAction();
			SetPosition();
		}

		protected void Erase(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			// "def" holds the fade option: 0 hides at once, 1 fades over 0.5 s, and any other
			// value fades over 0.1 s.
			int optionNumber = ObnedorTools.ToInt(option["def"]);

			if (target == null)
			{
				target = new Dictionary<string, UITexture>();
			}

			//パラメータ "l":レイヤー指定があったら上書き
			string targetLayer = "Chara";

			if (option.ContainsKey("l"))
			{
				targetLayer = option["l"];
			}

			if (!target.ContainsKey(targetLayer))
			{
				GameObject tmpGameObject = LayerManager.GetLayer(targetLayer);
				if (tmpGameObject == null)
				{
					target[targetLayer] = null;
				}
				else
				{
					target[targetLayer] = tmpGameObject.transform.GetChild(0).GetComponent<UITexture>();
				}
			}

			UITexture uiTexture = target[targetLayer];

			if (uiTexture == null)
			{
				return;
			}

			// When skipping, the widget is hidden at once and MarkAsChanged flags it for redraw.
			if (systemOption.isSkipToSavePage)
			{
				uiTexture.alpha = 0;
				uiTexture.MarkAsChanged();
			}
			else if (optionNumber == 0)
			{
				uiTexture.alpha = 0;
			}
			else
			{
				float alphaTime = alphaTime_Short;

				switch (optionNumber)
				{
					case 1: alphaTime = alphaTime_Slow; break;
					case 2: alphaTime = alphaTime_Short; break;
				}

				// The fade runs on the parent object, the same object the fade-in in
				// SetAlphaAndAnimation animates.
				global::TweenAlpha tween = global::TweenAlpha.Begin(uiTexture.transform.parent.gameObject, alphaTime, 0);

				actor.StartWaitLoop(alphaTime);
				tween.ignoreTimeScale = false;
			}
		}
	}
}
