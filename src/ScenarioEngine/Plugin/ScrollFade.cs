/*
 * Slides the BackGround layer from an old picture to a new one. Do reads the two filenames from
 * "def" and the "t", "op", "p" and "d" numbers, stops text analysis, then gets textures from the
 * pool or the load queue. CallBack1 keeps the old texture and chains to CallBack2, which clones
 * the layer with the new texture and hands both objects to a ScrollFadeBase prefab that runs the
 * motion and restarts analysis when done. When the old name already matches the layer's current
 * texture, Do goes straight to CallBack2. While skipping, Skip records the target name and
 * OnSkipFinish applies it only if it is still the newest one, placing the layer at its end
 * position.
 */
namespace ScenarioEngine.Plugin
{
	using System.Collections.Generic;
	using UnityEngine;

	public class ScrollFade : Plugin
	{
		/// <summary>
		/// Options from the most recent Skip call; null means OnSkipFinish has nothing to apply.
		/// </summary>
		private Dictionary<string, string> skipOption = null;

		private GameObject backGround0;

		private UITexture texture0;

		private string filenames;

		/// <summary>
		/// Index 0 is the old image and index 1 the new one; Do, CallBack1 and CallBack2 share this
		/// array, and GetFilenames overwrites it.
		/// </summary>
		private string[] filename;

		private int duration;

		/// <summary>
		/// Taken from "op": 0 slides from the top, 1 from the bottom, 2 from the left, 3 from the
		/// right; any other value leaves both offsets at zero.
		/// </summary>
		private int direction;

		private int distance;

		private int delta;

		private float fDuration;

		private Texture Image0;

		private Texture Image1;

		private bool isSkip;

		/// <summary>
		/// When true, Image0 is never loaded, so CallBack2 keeps texture0's current texture instead
		/// of assigning Image0.
		/// </summary>
		private bool isSameTexture;

		private Dictionary<string, string> OPTION;

		public ScrollFade(Actor actor) : base(actor)
		{
		}

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			this.skipOption = option;
			// Index 1 is the new image; recording it as the newest lets OnSkipFinish tell whether
			// a later command replaced it.
			string targetTexture = this.GetFilenames(option)[1];
			SkipHelper.SetNewestTexture("BackGround", targetTexture);
		}

		public override void OnSkipFinish()
		{
			if (this.skipOption == null)
			{
				// スキップ対象はありません
				return;
			}

			string targetTexture = this.GetFilenames(this.skipOption)[1];
			// A later skipped command set a different BackGround texture, so this instance's
			// target is out of date and nothing is applied.
			if (!targetTexture.Equals(SkipHelper.NewestTexture("BackGround"))) {
				return;
			}

			// 次の画像のスキップに備えて、この段階の名前を現在の名前にしておく
			StateController.SetTextureName("BackGround", targetTexture);

			// Skipping pauses here until the texture is ready; OnSkipFinishOnLoadTexture resumes
			// it with StartSkip on both the pool path and the load path.
			actor.StopSkip();

			// 指定された画像のテクスチャがプールにあればそれを使用する
			Texture texture = ResourcePoolManager.GetTexture(targetTexture);
			if (texture == null)
			{
				ResourceManager.LoadTextureQueue(
					targetTexture,
					this.OnSkipFinishOnLoadTexture
				);
			}
			else
			{
				this.OnSkipFinishOnLoadTexture(texture);
			}
		}

		private void OnSkipFinishOnLoadTexture(Texture texture) {
			GameObject tmpBackGround = LayerManager.GetLayer("BackGround");
			UITexture tmpTexture0 = tmpBackGround.transform.GetChild(0).GetComponent<UITexture>();
			tmpTexture0.color = new Color(1f, 1f, 1f, 1f);

			// シナリオデータセットの取得・生成
			int op = ObnedorTools.ToInt(this.skipOption["op"]);
			int delta = ObnedorTools.ToInt(this.skipOption["d"]);
			int distance = ObnedorTools.ToInt(this.skipOption["p"]);

			Vector3 tmpDistance = new Vector3(0f, 0f, 0f);
			Vector3 tmpStartPos = new Vector3(0f, 0f, 0f);

			// Example: op 0, d 100, p 300 gives a start offset of (0, 300) and a step of (0,
			// -100).
			switch (op)
			{
				// 上からスライドして出現
			case 0:
				tmpDistance = new Vector3(0f, -delta, 0f);
				tmpStartPos = new Vector3(0, distance, 0f);
				break;
				//下からスライドして出現
			case 1:
				tmpDistance = new Vector3(0f, delta, 0f);
				tmpStartPos = new Vector3(0f, -distance, 0f);
				break;
				// 左からスライドして出現
			case 2:
				tmpDistance = new Vector3(delta, 0f, 0f);
				tmpStartPos = new Vector3(-distance, 0f, 0f);
				break;
				// 右からスライドして出現
			case 3:
				tmpDistance = new Vector3(-delta, 0f, 0f);
				tmpStartPos = new Vector3(distance, 0f, 0f);
				break;
			}

			Vector3 tmpPrevPos = ObnedorTools.copyVector3(tmpBackGround.transform.localPosition);
			Vector3 tmpGoalPos = tmpPrevPos + tmpStartPos;
			// The layer ends at prev + start + step, which is the same end point CallBack2 uses
			// when skipping; with the numbers above and prev (0,0) this is (0, 200).
			tmpBackGround.transform.localPosition = tmpGoalPos + tmpDistance;

			// テクスチャ変更
			tmpTexture0.mainTexture = texture;
			tmpTexture0.MakePixelPerfect();
			ActorUtility.ScaleTexture(tmpTexture0);

			actor.StartSkip();
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			OPTION = option;
			isSkip = systemOption.isSkipToSavePage;

			// シナリオデータセットの取得・生成
			filenames = OPTION["def"];
			// Splits on the comma first and then strips the quotes from each part; fewer than two
			// parts makes filename[1] throw.
			filename = filenames.Split(',');
			filename[0] = filename[0].Replace("\"", string.Empty);
			filename[1] = filename[1].Replace("\"", string.Empty);
			duration = ObnedorTools.ToInt(OPTION["t"]);
			direction = ObnedorTools.ToInt(OPTION["op"]);
			distance = ObnedorTools.ToInt(OPTION["p"]);
			delta = ObnedorTools.ToInt(OPTION["d"]);
			// Converts milliseconds to seconds, e.g. "t" 1500 gives 1.5f.
			fDuration = duration / 1000.0f;

			backGround0 = LayerManager.GetLayer("BackGround");
			// The layer object is what moves; its first child's UITexture is what shows the
			// picture.
			texture0 = backGround0.transform.GetChild(0).GetComponent<UITexture>();

			// フェードが終わったらクリックを解禁するので、それまでは文字送り等は止める
			actor.StopAnalyze();

			// 古い画像にに指定した画像がある場合
			if (StateController.EqualTextureName("BackGround", filename[0])) {
				// 新しいテクスチャのコールバックを開始
				isSameTexture = true;
				Texture newTexture = ResourcePoolManager.GetTexture(filename[1]);
				if (newTexture == null)
				{
					ResourceManager.LoadTextureQueue(filename[1], this.CallBack2);
				}
				else
				{
					this.CallBack2(newTexture);
				}
				return;
			}

			// 古い画像のコールバックを開始する
			isSameTexture = false;
			// The old texture must arrive first; CallBack1 then fetches the new one, so CallBack2
			// runs only after both are known.
			Texture oldTexture = ResourcePoolManager.GetTexture(filename[0]);
			if (oldTexture == null)
			{
				ResourceManager.LoadTextureQueue(filename[0], this.CallBack1);
			}
			else
			{
				this.CallBack1(oldTexture);
			}
		}

		public void CallBack1(Texture texture)
		{
			Image0 = texture;

			// プール内のテクスチャを取得する
			Texture newTexture = ResourcePoolManager.GetTexture(filename[1]);

            // プールに無ければ、新規に読み込む
            if (newTexture == null)
			{
				ResourceManager.LoadTextureQueue(filename[1], this.CallBack2);
			}
			else
			{
				this.CallBack2(newTexture);
			}
		}

        public void CallBack2(Texture texture)
		{
			Image1 = texture;

			// Analysis is released at once; the animated path stops it again before starting the
			// tween, while the skip path and a null Image1 leave it running.
			actor.StartAnalyze();

			GameObject tmpImageObject = null;
			UITexture uiBackground = null;

			// Resets the original widget to full opacity before anything is drawn on it.
			texture0.color = new Color(1f, 1f, 1f, 1f);

			// シナリオデータセットの取得・生成
			Vector3 tmpDistance = new Vector3(0f, 0f, 0f);
			Vector3 tmpStartPos = new Vector3(0f, 0f, 0f);

			switch(direction){
				// 上からスライドして出現
			case 0:
				tmpDistance = new Vector3(0f, -delta, 0f);
				tmpStartPos = new Vector3(0f, distance, 0f);
				break;
				//下からスライドして出現
			case 1:
				tmpDistance = new Vector3(0f, delta, 0f);
				tmpStartPos = new Vector3(0f, -distance, 0f);
				break;
				// 左からスライドして出現
			case 2:
				tmpDistance = new Vector3(delta, 0f, 0f);
				tmpStartPos = new Vector3(-distance, 0f, 0f);
				break;
				// 右からスライドして出現
			case 3:
				tmpDistance = new Vector3(-delta, 0f, 0f);
				tmpStartPos = new Vector3(distance, 0f, 0f);
				break;
			}

			Vector3 tmpPrevPos = ObnedorTools.copyVector3(backGround0.transform.localPosition);
			// tmpGoalPos is the previous position plus the start offset; it is passed to the tween
			// together with tmpPrevPos and tmpDistance.
			Vector3 tmpGoalPos = tmpPrevPos + tmpStartPos;

			// スキップ時はテクスチャを入れ替えて終了
			if(isSkip){
				// The skip path jumps straight to the end position with the new texture and
				// creates no clone or tween.
				if(Image1 != null){
					backGround0.transform.localPosition = tmpGoalPos + tmpDistance;
					texture0.mainTexture = Image1;
					texture0.MakePixelPerfect();
					ActorUtility.ScaleTexture(texture0);
				}
			}

			else{
				// 対象になるゲームオブジェクトを生成
				tmpImageObject = GameObject.Instantiate(backGround0);
				tmpImageObject.transform.parent = backGround0.transform.parent;
				tmpImageObject.transform.localPosition = ObnedorTools.copyVector3(backGround0.transform.localPosition) + tmpDistance;
				tmpImageObject.transform.localEulerAngles = ObnedorTools.copyVector3(backGround0.transform.localEulerAngles);
				tmpImageObject.transform.localScale = ObnedorTools.copyVector3(backGround0.transform.localScale);
				uiBackground = tmpImageObject.transform.GetChild(0).GetComponent<UITexture>();

				// Raising the clone's depth by one draws it above the original widget.
				uiBackground.depth = uiBackground.depth + 1; //先頭になるように
				// Each widget gets its own Material built from its shader, so changes to one do
				// not reach the other.
				uiBackground.material = new Material(uiBackground.shader); //マテリアル変更

				// 新しい画像にテクスチャをセットする
				if (Image1 != null) {

					// もし同じ名前の画像を表示していた場合はテクスチャを冗長的に取らないように切り替える
					if(!isSameTexture){
						texture0.mainTexture = Image0;
					}

					texture0.material = new Material(texture0.shader); //マテリアル変更
					ActorUtility.ScaleTexture(texture0);

					uiBackground.mainTexture = Image1;
					ActorUtility.ScaleTexture(uiBackground);

					actor.StopAnalyze();

					// Fadeまたその他を実装しているTweeenに任せて、その制御コールバックでActorの制御をテンプレートにとる
					var tmpPlugin = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Fade/ScrollFadeBase", tmpImageObject);
					ScrollFadeBase tween = tmpPlugin.GetComponent<ScrollFadeBase>();
					// The completion delegate restarts analysis and forces one actor.Update so the
					// script continues on that frame.
					tween.InitParameter(
						backGround0, tmpImageObject, 
						tmpDistance, tmpPrevPos, tmpGoalPos, 
						fDuration, Image1, 
						delegate () {
							// ActorのStopAnalyzeをStartAnalyzeで止める
							actor.StartAnalyze();

							// 強制的に一回Updateを走らせる
							actor.Update();
						}
					);
				}
			}

			// 次の画像のスキップに備えて、現在の名前もjsonの画像名にする
			StateController.SetTextureName("BackGround", filename[1]);
		}

		/// <summary>
		/// Removes every quote before splitting and stores the result in the shared filename
		/// fields, so calling it from Skip or OnSkipFinish replaces what Do set.
		/// </summary>
		private string[] GetFilenames(Dictionary<string, string> option)
		{
			filenames = option["def"];
			filename = filenames.Replace("\"", string.Empty).Split(',');
			filename[0] = filename[0];
			filename[1] = filename[1];
			return filename;
		}
	}
}
