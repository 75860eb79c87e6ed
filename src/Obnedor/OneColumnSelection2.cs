/*
 * A variant of the list in which the last entry becomes a text-free button with its own image.
 * That button ends at a fixed spot and pulses after it fades in, and the first entry uses a
 * different overlay image. The pulse moves alpha between 1 and 0.2 over 0.8 s each way, and each
 * tween's finish message starts the opposite tween.
 */
using UnityEngine;
using System;
using ScenarioEngine;


namespace Obnedor {
	public class OneColumnSelection2 : OneColumnSelection {
		private const float FLASH_DURATION = 0.8f;
		private bool isFlashAnimation = false;

		protected override void Awake() {
			base.Awake();
		}

		public override void OnStartSelection (Layer parent, string text, Action callback, int maxSelection, int index)
		{
			this.Initialize(parent, callback, maxSelection, index);
			if(index == maxSelection - 1) {
				this.CheckTexture();
				foreach(Layer l in parent.GetChildren()) {
					// Moves every layer already under the parent down by half of one entry height
					// plus vertical padding, e.g. height 80 and padding 20 give 50.
					l.y -= (this.height + this.padding.y) / 2;
				}
				this.SetButton("com/g-game-button-05.png", delegate() {
					// Applied only after the button texture loads, so this entry ends at this
					// fixed spot.
					this.x = 470;
					this.y = -760;
				}
				);
				this.SetText(string.Empty);
				this.isFlashAnimation = true;
			} else {
				this.SetButton("com/g-game-button-04.png");
				this.SetText(text);
			}
			if(index == 0) {
				this.SetMode("com/g-game-check.png");
			}
		}

		public override void OnEndSelection ()
		{
		}

		protected override void OnFadeIn ()
		{
			if(this.isFlashAnimation == false) {
				return;
			}
			this.FadeOut();
		}

		protected void FadeInCallback() {
			this.FadeOut();
		}

		protected void FadeOutCallback() {
			this.FadeIn();
		}

		protected void FadeIn() {
			TweenAlpha tmpTweenAlpha = TweenAlpha.Begin(this.gameObject, FLASH_DURATION, 1);
			tmpTweenAlpha.eventReceiver = this.gameObject;
			tmpTweenAlpha.callWhenFinished = "FadeInCallback";
		}

		protected void FadeOut() {
			TweenAlpha tmpTweenAlpha = TweenAlpha.Begin(this.gameObject, FLASH_DURATION, 0.2f);
			tmpTweenAlpha.eventReceiver = this.gameObject;
			tmpTweenAlpha.callWhenFinished = "FadeOutCallback";
		}
	}

}
