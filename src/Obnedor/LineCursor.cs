/*
 * Blinking cursor widget. Awake queues the load of its image. OnStartAnimation activates it, makes
 * it fully opaque and restarts the blink clock. Update then switches the texture between visible
 * and hidden every 0.6 seconds, and OnEndAnimation deactivates and hides it.
 */
using UnityEngine;
using ScenarioEngine;

namespace Obnedor {
	public class LineCursor : ScenarioEngine.Cursor {
		[SerializeField]
		private UITexture uiTexture;
		private const float FLASH_DURATIONA = 0.6f;
		private float time = 0;
		private bool isLoadedTexture = false;

		/// <summary>
		/// Raises the awake event.
		/// </summary>
		protected virtual void Awake() {
			this.SetTexture("com/g-game-line-cursor.png");
		}

		protected void SetTexture(string textureName) {
			ResourceManager.LoadTextureQueue(textureName, delegate(Texture texture) {
				uiTexture.mainTexture = texture;
				ActorUtility.ScaleTexture(uiTexture);
			}
			);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update() {
			float currentTime = UnityEngine.Time.time;
			// One blink cycle lasts 1.2 s, measured from this.time: opaque for 0.6 s, then
			// transparent for 0.6 s, then opaque again with the clock reset. For example, a start
			// at 10.0 s hides it after 10.6 s and shows it again after 11.2 s.
			if(currentTime > this.time + FLASH_DURATIONA + 0.6f) {
				uiTexture.alpha = 1;
				this.time = currentTime;
			} else if(currentTime > this.time + FLASH_DURATIONA) {
				uiTexture.alpha = 0;
			}
		}

		public override void OnStartAnimation ()
		{
			this.Activate();
			uiTexture.alpha = 1;
			// Depth is the negated z of the parent layer, e.g. z 5 gives depth -5.
			uiTexture.depth = -(int)this.GetParentLayer().z;
			time = UnityEngine.Time.time;
		}

		public override void OnEndAnimation ()
		{
			this.Deactivate();
			uiTexture.alpha = 0;
		}

	}
}
