/*
 * Opens and closes a window by tweening its scale between a tiny start size and full size, while
 * Update sets the widget's alpha every frame from the current x scale, so the fade follows the
 * scale without a tween of its own. Initialize must run first, because Update does nothing until
 * the UIRect is cached. Each animation coroutine starts a TweenScale, waits for that tween's
 * finish callback and then removes the tween component.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
	/// <summary>
	/// 拡大+フェードのアニメーション
	/// <para>拡大アニメーション：0→100％ </para>
	/// <para>フェードアニメーション：0.1→0.65%の間に0→100％ </para>
	/// </summary>
	public class UIWindowAnimationScaleAndAlpha : WindowAnimationBase 
	{
		private const float animationTime = 0.25f;
		private const UITweener.Method tweenMethod = UITweener.Method.EaseInOut;
		

		// Use this for initialization
		public override void Initialize () 
		{
			// Starts collapsed so the window is hidden before OpenAnimation grows it.
			transform.localScale = StartScale;
			this.trans = transform;
			this.uirect = GetComponent<UIRect>();
		}
		
		#region OpenAnimation

		// 出現時の大きさ
		private static Vector3 StartScale = new Vector3( 0.01f, 0.01f, 1 );

		public override IEnumerator OpenAnimation()
		{
			bool tweening = true;

			transform.localScale = StartScale;

			// 0 => 1
			TweenScale ts = TweenScale.Begin( gameObject, animationTime, Vector3.one );
			ts.method = tweenMethod;
			// Passing true registers the callback for one call only; it clears the flag that the
			// loop below polls each frame.
			EventDelegate.Add( ts.onFinished, LambdaCallback.Create( gameObject, () => {
				tweening = false;
			} ).Exec, true );

			while( tweening )
			{
				yield return null;
			}

			Object.Destroy( ts );
		}
		#endregion


		private Transform	trans;
		private UIRect		uirect;
		
		// 開始のスケール値
		private static float thresholdScale = 0.65f;
		// 最小値
		private static float thresholdScaleMin = 0.1f;

		private void Update()
		{
			if( uirect == null ) return;

			float now = trans.localScale.x;
			float alpha = 1;
			
			// Alpha rises linearly from 0 at scale 0.1 to 1 at scale 0.65, so for a scale of 0.375
			// it is (0.375 - 0.1) / 0.55 = 0.5; below 0.1 it clamps to 0.
			if( now < thresholdScale )
			{
				alpha = ( now - thresholdScaleMin ) / ( thresholdScale - thresholdScaleMin );
				alpha = Mathf.Clamp01( alpha );
			}

			uirect.alpha = alpha;
		}

		#region CloseAnimation

		public override IEnumerator CloseAnimation()
		{
			bool tweening = true;

			// Shrinks back to StartScale, and Update fades the alpha out along the way.
			TweenScale ts = TweenScale.Begin( gameObject, animationTime, StartScale );
			ts.method = tweenMethod;
			EventDelegate.Add( ts.onFinished, LambdaCallback.Create( gameObject, () => {
				tweening = false;
			} ).Exec, true );
			
			while( tweening )
			{
				yield return null;
			}

			Object.Destroy( ts );
		}
		#endregion

	}
}
