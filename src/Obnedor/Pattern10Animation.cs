/*
 * Flip-book animation on a UISprite: elapsed time divided by frameTime picks a character of
 * animSequence, and that character's place in 0-9 then a-z selects the SpriteName entry. With
 * frameTime 0.1 and sequence "01a", at 0.25 seconds frame 2 shows SpriteName[10]; unknown
 * characters change nothing.
 */
using UnityEngine;

namespace Obnedor
{
public class Pattern10Animation : MonoBehaviour {
		private UISprite AnimationObject;
		public string[] SpriteName;
		public float frameTime = 0.1f; // 1フレームあたりの秒数
		public string animSequence;  // 再生するアニメ
		private string IndexString = "0123456789abcdefghijklmnopqrstuvwxyz";
		private float StartTime;
		
		public void Awake()
		{
				AnimationObject = base.gameObject.GetComponent<UISprite>();
		}
		
		public void Start() {
			StartTime = Time.time;
		}
		
		void Update()
		{
			
			float index = (Time.time - StartTime) / frameTime;
			int SpriteIndex = (int)index % animSequence.Length;

			int IndexArrayIndex = IndexString.IndexOf(animSequence.Substring(SpriteIndex, 1));
			for (int i = 0; i < SpriteName.Length; i++) {
				if (i == IndexArrayIndex) {
						AnimationObject.spriteName = SpriteName[i];
						AnimationObject.MakePixelPerfect ();
				}
			}
		}

}
}
