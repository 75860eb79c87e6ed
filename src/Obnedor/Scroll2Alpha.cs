/*
 * Makes a group of labels, sprites, textures and an optional Root follow this object's tweened
 * alpha and local position, and keeps a set of colliders off until the tween has ended. Awake
 * starts everything at the tweens' "from" values, and Update copies the UILabel's alpha and the
 * position each frame. Once OnTweenEnd is called, a counter allows one more frame of copying and
 * then turns the colliders on.
 */
using UnityEngine;

namespace Obnedor
{
	public class Scroll2Alpha : MonoBehaviour {

		[SerializeField]
		private GameObject Root;
		
		[SerializeField]
		private BoxCollider[] Colliders;
		
		[SerializeField]
		private UILabel[] Texts;
		
		[SerializeField]
		private UISprite[] Sprites;
		
		[SerializeField]
		private UITexture[] Textures;

		TweenAlpha TA;
		TweenPosition TP;
		UILabel myAlpha;

		int TweenEndCounter = 0;

		void Awake()
		{
			TA = this.GetComponent<TweenAlpha>();
			TP = this.GetComponent<TweenPosition>();
			myAlpha = this.GetComponent<UILabel>();
			
			foreach(BoxCollider item in Colliders){
				item.enabled = false;
			}
			
			myAlpha.alpha = TA.from;
			this.transform.localPosition = TP.from;
		}

		void Start () {
		}
		
		void Update () {
			
			// Trace after OnTweenEnd sets the counter to 1. The next Update copies, since 1 < 2,
			// and then counts up to 2. The Update after that skips the copy, enables the colliders
			// and counts up to 3. From then on nothing else happens.
			if(TweenEndCounter < 2 ){
				if(Root!=null){
					Root.transform.localPosition = this.transform.localPosition;	// Rootを移動
				}
				foreach(UILabel item in Texts){ item.alpha = myAlpha.alpha; }
				foreach(UISprite item in Sprites){ item.alpha = myAlpha.alpha; }
				foreach(UITexture item in Textures){ item.alpha = myAlpha.alpha; }
			}
			
			if(TweenEndCounter == 2){
				foreach(BoxCollider item in Colliders){
					item.enabled = true;
				}
			}
			
			if(TweenEndCounter > 0){
				TweenEndCounter++;
			}
		}
		
		public void OnTweenEnd(){
			TweenEndCounter = 1;
		}
	}
}
