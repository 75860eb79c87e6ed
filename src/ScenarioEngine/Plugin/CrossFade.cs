/*
 * Changes the background layer from the first to the second of two comma-separated file names in
 * "def", fading over a duration picked by the "s" option. In Do, the script is paused while
 * textures come from the pool or the load queue, through CallBack1 and then CallBack2. CallBack2
 * overlays a copy of the layer, fades it in, writes the new image onto the original, and then
 * resumes. In skip mode Skip only records the newest background name, and OnSkipFinish later
 * applies it. The Actor makes one instance per class name, so these fields are shared by every
 * CrossFade token.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// 背景をクロスフェードで変更する
    /// </summary>
    public class CrossFade : Plugin
    {
        public CrossFade(Actor actor) : base(actor) {}

        /// <summary>
        /// Indexed by the "s" option: for example, s=1 gives 0.5 seconds and s=2 gives 1.0 second.
        /// </summary>
        private float[] Duration = { 0.2f, 0.5f, 1.0f };

        private Dictionary<string, string> skipOption;

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
			skipOption = option;

			// 遷移先の画像がテクスチャプールにあるか調べる
			string filename = GetFilenames(option)[1];

			// スキップ用のテクスチャ保持リストに、最終的なテクスチャ名を格納する
			SkipHelper.SetNewestTexture("BackGround", filename);
        }

        public override void OnSkipFinish()
        {
			if (skipOption == null)
			{
				// 動きクロスフェードしたのち、これを呼ばれるとnullになっている。
				return;
			}

			string filename = GetFilenames(skipOption)[1];

			// Because Skip overwrites skipOption, this applies the background only when that
			// option's target is still the newest texture recorded for the layer.
			if ( ! filename.Equals( SkipHelper.NewestTexture( "BackGround" ) ) )
            {
                return;
            }

			// 最新のテクスチャだった場合
			StateController.SetTextureName("BackGround", filename);
			// Holds SkipLoop until the texture has loaded; OnSkipFinishOnLoadTexture releases it
			// with StartSkip.
			actor.StopSkip();

			// 読み込み姫に非同期で読み込んでおく
			this.skipFilename = filename;
			ResourceManager.LoadTextureQueue(filename, OnSkipFinishOnLoadTexture);
        }

		/// <summary>
		/// スキップ完了時に退避読み込み姫へ投げておいた非同期読み込みが終わったら呼ばれる
		/// </summary>
		/// <param name="texture">Texture.</param>
		private void OnSkipFinishOnLoadTexture(Texture texture)
		{
			// 読み込んだテクスチャは一時的にテクスチャプールに登録しておく
			ResourcePoolManager.RegistTexture(this.skipFilename, texture);

			UnityEngine.GameObject obj = LayerManager.GetLayer("BackGround");
			UITexture seTexture = obj.transform.GetChild(0).GetComponent<UITexture>();

			// The texture gets a fresh material, an opaque white color and its native size before
			// scaling, the same steps CallBack2 uses.
			seTexture.material = new Material( seTexture.shader );
			seTexture.color = new Color(1, 1, 1, 1);
			seTexture.mainTexture = texture;
			seTexture.MakePixelPerfect();
			ActorUtility.ScaleTexture(seTexture);

			actor.StartSkip();
		}

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            this.OPTION = option;
            this.isSkip = systemOption.isSkipToSavePage;

            filenames = OPTION[ "def" ];
            filename = filenames.Split( ',' );
            // Quotes are stripped from each name, so "\"a\",\"b\"" gives a and b; at least two
            // names are required.
            filename [ 0 ] = filename [ 0 ].Replace( "\"", string.Empty );
            filename [ 1 ] = filename [ 1 ].Replace( "\"", string.Empty );

            durationIdx = ObnedorTools.ToInt( OPTION [ "s" ] );

            // An out-of-range index returns before StopAnalyze, so the script goes on and the
            // background is left unchanged.
            if( durationIdx < 0 || durationIdx >= Duration.Length )
            {
                return;
            }

            backGround0 = LayerManager.GetLayer( "BackGround" );
            texture0 = backGround0.transform.GetChild( 0 ).GetComponent<UITexture>();

            // Balanced by the StartAnalyze at the top of CallBack2.
            actor.StopAnalyze();

            Texture t = null;

            // When the layer already shows the first name, only the second texture is needed and
            // texture0 keeps its current image.
            if ( StateController.EqualTextureName( "BackGround", filename [ 0 ] ) )
            {
                isSameTexture = true;
                t = ResourcePoolManager.GetTexture( filename [ 1 ] );
                if ( t == null )
                {
                    ResourceManager.LoadTextureQueue( filename [ 1 ], CallBack2 );
                }
                else
                {
                    CallBack2( t );
                }
            }
            else
            {
                isSameTexture = false;
                if ( t == null )
                {
                    ResourceManager.LoadTextureQueue( filename [ 0 ], CallBack1 );
                }
                else
                {
                    CallBack1( t );
                }
            }
        }

        public void CallBack1( Texture texture )
        {
            ResourcePoolManager.RegistTexture( filename [ 0 ], texture );
            Image0 = texture;

            Texture t = ResourcePoolManager.GetTexture( filename [ 1 ] );
            if ( t == null )
            {
                ResourceManager.LoadTextureQueue( filename [ 1 ], CallBack2 );
            }
            else
            {
                CallBack2( t );
            }
        }

        public void CallBack2( Texture texture )
        {
            ResourcePoolManager.RegistTexture( filename [ 1 ], texture );
            Image1 = texture;

            actor.StartAnalyze();

            GameObject backGround1 = null;
            UITexture texture1 = null;

            // Swaps in a fresh material made from the same shader and destroys the old one.
            Material oldMaterial = texture0.material;
            texture0.material = new Material( texture0.shader );
            if ( oldMaterial != null )
            {
                UnityEngine.Object.Destroy( oldMaterial );
            }
            texture0.color = new Color( 1, 1, 1, 1 );

            // In this branch the new image is applied at once, with no copy of the layer and no
            // fade.
            if ( isSkip == true )
            {
                if ( Image1 != null )
                {
                    texture0.mainTexture = Image1;
                    texture0.MakePixelPerfect();
                    ActorUtility.ScaleTexture( texture0 );
                }
            }
            else
            {
                // The copy keeps the original's parent and local transform, one depth higher and
                // fully transparent, so it fades in on top of the original.
                backGround1 = UnityEngine.Object.Instantiate( backGround0 ) as GameObject;
                backGround1.transform.parent = backGround0.transform.parent;
                backGround1.transform.localPosition = ObnedorTools.copyVector3( backGround0.transform.localPosition );
                backGround1.transform.localEulerAngles = ObnedorTools.copyVector3( backGround0.transform.localEulerAngles );
                backGround1.transform.localScale = ObnedorTools.copyVector3( backGround0.transform.localScale );

                texture1 = backGround1.transform.GetChild( 0 ).GetComponent<UITexture>();
                texture1.depth += 1;
                texture1.alpha = 0.0f;
                texture1.material = new Material( texture1.shader );

                if ( Image1 != null )
                {
                    if ( isSameTexture == false )
                    {
                        texture0.mainTexture = Image0;
                    }

                    texture0.MakePixelPerfect();
                    ActorUtility.ScaleTexture( texture0 );

                    texture1.mainTexture = Image1;
                    texture1.MakePixelPerfect();
                    ActorUtility.ScaleTexture( texture1 );

                    // Pauses the script again for the whole fade; the delayed action below
                    // releases it.
                    actor.StopAnalyze();

                    float duration = Duration [ durationIdx ];

                    Action act = delegate()
                    {
                        TweenAlpha tAlpha = UITweener.Begin<TweenAlpha>( backGround1, duration );

                        tAlpha.from = 0.0f;
                        tAlpha.to = 1.0f;
                        tAlpha.ignoreTimeScale = false;

                        Utility.Delay( duration, delegate()
                        {

                            UnityEngine.Object.Destroy( backGround0.GetComponent<TweenAlpha>() );

                            // When the fade ends, the original layer takes the new image and the
                            // copy is handed to DelayDestroy.
                            texture0.mainTexture = Image1;
                            texture0.alpha = 1f;
                            texture0.MakePixelPerfect();
                            ActorUtility.ScaleTexture( texture0 );

                            DelayDestroy dd = backGround1.AddComponent<DelayDestroy>();
                            dd.setDelay( 1 );

                            actor.StartAnalyze();
                        } );
                    };

                    Utility.Delay( delegate() {
                        // 60fpsも出てないよっていう
                        if (Time.deltaTime > 1f / Application.targetFrameRate * 1.5f)
                        {
                            Utility.Delay(act);
                        }
                        else
                        {
                            act();
                        }
                    } );
                }
            }

            // The new name is recorded as soon as CallBack2 runs, before the fade finishes; the
            // next Do compares against it.
            StateController.SetTextureName( "BackGround", filename [ 1 ] );
        }

        private void FinishFade()
        {
        }

        #region Property

        private string filenames;

        private string[] filename;

        private int durationIdx;

        private GameObject backGround0;

        private UITexture texture0;

        private Texture Image0;

        private Texture Image1;

        private bool isSkip;

        private string skipFilename;

        private bool isSameTexture;

        private Dictionary<string, string> OPTION;

        /// <summary>
        /// Strips all quotes, splits on commas, and overwrites the shared filenames and filename
        /// fields.
        /// </summary>
        private string[] GetFilenames(Dictionary<string, string> option)
        {
            filenames = option["def"];
            filename = filenames.Replace("\"", string.Empty).Split(',');
            filename[0] = filename[0];
            filename[1] = filename[1];
            return filename;
        }

        #endregion
    }
}
