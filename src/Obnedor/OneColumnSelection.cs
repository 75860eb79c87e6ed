/*
 * One button in a vertical list of choices, each on its own child layer under a shared parent
 * layer. OnStartSelection stores the parent and callback, hides the entry, sets its text and
 * starts loading its button texture; the entry at index 0 also loads an overlay image onto a new
 * front layer. The entry with the last index polls every 0.1 s until every sibling has loaded,
 * then activates all of them, sets their depths and fades them and the overlay in together. A
 * click removes the overlay and runs the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ScenarioEngine;


namespace Obnedor {
	public class OneColumnSelection : Selection {
		protected const float FADE_IN_DURATION = 0.6f;
		protected UILabel uiLabel;
		protected UITexture uiTexture;
		protected BoxCollider collider;
		protected Layer parent;
		protected int maxSelection;
		protected int index;
		protected Action callback;
		/// <summary>
		/// Set true once this entry's button texture has arrived; _CheckTexture waits for it on
		/// every sibling.
		/// </summary>
		protected bool isPreparing = false;
		protected Layer frontLayer;
		/// <summary>
		/// Starts true so entries without an overlay never hold up _CheckTexture; SetMode sets it
		/// false until its overlay is built.
		/// </summary>
		protected bool isPreparingMode = true;

		protected virtual void Awake() {
			uiLabel = GetComponentInChildren<UILabel>();
			uiTexture = GetComponentInChildren<UITexture>();
			uiTexture.width = (int)this.width;
			uiTexture.height = (int)this.height;
			collider = GetComponent<BoxCollider>();
		}

		public override void OnStartSelection (Layer parent, string text, Action callback, int maxSelection, int index)
		{
			this.Initialize(parent, callback, maxSelection, index);
			this.SetText(text);
			this.SetButton("com/g-game-button-04.png");
			if(index == 0) {
				this.SetMode("com/g-game-selection.png");
			}
			if(index == maxSelection - 1) {
				this.CheckTexture();
			}
		}

		protected void Initialize(Layer parent, Action callback, int maxSelection, int index) {
			this.parent = parent;
			// Shifts the position by half the texture size: a 200×80 texture moves it 100 right
			// and 40 down. The size is copied from width and height in Awake, so Awake must have
			// run first.
			this.x = this.x + this.uiTexture.width / 2;
			this.y = this.y - this.uiTexture.height / 2;
			this.collider.size = new Vector3(this.uiTexture.width, this.uiTexture.height, this.collider.size.z);
			this.callback = callback;
			this.maxSelection = maxSelection;
			this.index = index;
			// Kept hidden until the last entry's _CheckTexture activates the whole list.
			this.Deactivate();
		}

		protected void SetText(string text) {
			uiLabel.fontSize = Setting.text.size;
			this.uiLabel.text = text;
			this.uiLabel.depth = this.uiTexture.depth;
		}

		protected void SetButton(string name) {
			this.SetButton(name, null);
		}

		protected void SetButton(string name, Action callback) {
			ResourceManager.LoadTextureQueue(name, delegate(Texture t) {
				this.uiTexture.mainTexture = t;
				this.uiTexture.MakePixelPerfect();
				ActorUtility.ScaleTexture(this.uiTexture);
				this.isPreparing = true;
				if(callback != null) {
					callback.Invoke();
				}
			});
		}

		protected void SetMode(string name) {
			this.isPreparingMode = false;
			ResourceManager.LoadTextureQueue(name, delegate(Texture t){
				this.frontLayer = LayerManager.CreateFrontLayer();
				UITexture uiTexture = NGUITools.AddWidget<UITexture>(this.frontLayer.gameObject);
				uiTexture.mainTexture = t;
				uiTexture.depth = 90;
				uiTexture.MakePixelPerfect();
				ActorUtility.ScaleTexture(uiTexture);
				uiTexture.gameObject.transform.localPosition = Vector3.zero;
				this.frontLayer.x = 211;
				this.frontLayer.y = -100;
				this.frontLayer.Deactivate();
				this.isPreparingMode = true;
			}
			);
		}
	
		protected void CheckTexture() {
			Utility.Delay(0.1f, delegate() {
				this._CheckTexture();
			});
		}

		protected void _CheckTexture() {
			List<Layer> tmpChildren = this.parent.GetChildren();
			foreach(Layer l in tmpChildren) {
				OneColumnSelection selection = l.GetComponent<OneColumnSelection>();
				// If any sibling is still loading, this check is scheduled again 0.1 s later and
				// returns, with no retry limit. Every child layer must carry a OneColumnSelection
				// or a subclass of it.
				if(selection.isPreparing == false || selection.isPreparingMode == false) {
					this.CheckTexture();
					return;
				}
			}
			OneColumnSelection selection2 = this.GetFirst();
			if(selection2.frontLayer != null) {
				selection2.frontLayer.Activate();
				TweenAlpha tmpTweenAlpha2 = UITweener.Begin<TweenAlpha>(selection2.frontLayer.gameObject, FADE_IN_DURATION);
				tmpTweenAlpha2.from = 0;
				tmpTweenAlpha2.to = 1;
			}
			for(int i = 0; i < tmpChildren.Count; i++) {
				OneColumnSelection selection = tmpChildren[i].GetComponent<OneColumnSelection>();

				selection.Activate();
				UITexture uiTexture = selection.GetComponentInChildren<UITexture>();
				UILabel uiLabel = selection.GetComponentInChildren<UILabel>();
				uiTexture.depth = -(int)this.parent.z;
				// The label sits one depth above its button texture, e.g. parent z 3 gives texture
				// -3 and label -2.
				uiLabel.depth = -(int)this.parent.z + 1;

				TweenAlpha tmpTweenAlpha = UITweener.Begin<TweenAlpha>(uiTexture.gameObject, FADE_IN_DURATION);
				tmpTweenAlpha.from = 0;
				tmpTweenAlpha.to = 1;
				tmpTweenAlpha = UITweener.Begin<TweenAlpha>(uiLabel.gameObject, FADE_IN_DURATION);
				tmpTweenAlpha.from = 0;
				tmpTweenAlpha.to = 1;
				// Only the label tween reports completion, so each entry receives OnFadeIn once.
				tmpTweenAlpha.eventReceiver = selection.gameObject;
				tmpTweenAlpha.callWhenFinished = "OnFadeIn";
			}
		}

		protected OneColumnSelection GetFirst() {
			Layer l = this.parent.GetChild(0);
			return l.GetComponent<OneColumnSelection>();
		}

		protected virtual void OnFadeIn() {
		}

		public override void OnEndSelection ()
		{
		}


		/// <summary>
		/// Raises the click message event.
		/// </summary>
		private void OnClickMessage ()
		{
			// The overlay belongs to the first entry, so clicking any entry removes it before the
			// callback runs.
			OneColumnSelection first = this.GetFirst();
			if(first.frontLayer != null) {
				LayerManager.RemoveLayer(first.frontLayer);
			}
			this.callback.Invoke();
		}

	}

}
