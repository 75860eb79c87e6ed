/*
 * Shows load progress as a bar fill and, on request, a comment whose parent board scales open
 * vertically from a collapsed start.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
	public class NowLoadingPopup : MonoBehaviour
	{
		[SerializeField]
		private UISprite Bar;
		[SerializeField]
		private UILabel comment;
		
		void Awake()
		{
			comment.transform.parent.localScale = new Vector3(1f, 0f, 1f);
			SetCompleteRate(0.0f); // 0にセットしておく
		}
		
		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
		
		/// <summary>
		/// The rate goes straight to the sprite's fill amount, where 0 is empty and 1 is full.
		/// </summary>
		public void SetCompleteRate( float rate )
		{
			Bar.fillAmount = rate;
		}
		
		public void SetComment( string mess )
		{
			comment.text = mess;
			StartCoroutine(OpenMessageBoard());
		}
		
		/// <summary>
		/// Each call restarts from a flat board, tweens its height scale to 1 over 0.3 s, then
		/// after 0.4 s forces full scale and removes the tween component.
		/// </summary>
		private IEnumerator OpenMessageBoard()
		{
			var parent = comment.transform.parent.gameObject;
			parent.transform.localScale = new Vector3(1f, 0f, 1f);
			var ts = TweenScale.Begin(parent, 0.3f, new Vector3(1f, 1f, 1f));
			
			yield return new WaitForSeconds(0.4f);
			parent.transform.localScale = new Vector3(1f, 1f, 1f);
			Destroy(ts);
			
		}
		
	}
}
