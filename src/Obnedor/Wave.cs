/*
 * Plays two frame animations in turn by swapping UISprite names over time: first the drop, then
 * the wave. After the wave, it runs the callback and destroys its own GameObject. StartAnimation
 * shows the drop and sets its end time. Update turns elapsed time into a frame index and switches
 * to the wave, with its sound, when the drop's time runs out. Awake shifts both sprites and the
 * drop tween's target by yPosition.
 */
using System;
using UnityEngine;
using ScenarioEngine;

namespace Obnedor
{
//	obj_space.png にある 水滴ドロップ.xxx と 波.xxx のアニメーションを一つのスプライトとして構成する
public class Wave : MonoBehaviour
{
	[SerializeField]private UISprite drop;
	[SerializeField]private UISprite wave;
	[SerializeField]private UIWidget widget;
	
	[SerializeField]private string header_drop;
	[SerializeField]private string header_wave;
	
	[SerializeField]private int spriteLength_drop;
	[SerializeField]private int spriteLength_wave;
	[SerializeField]private int firstIndex;
	[SerializeField]private float duration_drop;
	[SerializeField]private float duration_wave;
	
	[SerializeField]private float yPosition;
	
	[SerializeField]private int colliderDepth;
	
	[SerializeField]private AudioSource wave_sound;

	private bool isDropStarted, isWaveStarted;
	
	private Action callback;

	private float finishTime;
	
	private string priviousSpriteName = string.Empty;
	
	public void StartAnimation(Action callback)
	{
		this.callback = callback;
		drop.gameObject.SetActive(true);
		isDropStarted = true;
		finishTime = Time.time + duration_drop;

		Debugger.Log("******************************************************.");
	}
	
	// Use this for initialization
	void Awake ()
	{
		drop.transform.localPosition += new Vector3(0, yPosition, 0);
		wave.transform.localPosition += new Vector3(0, yPosition, 0);
		
		TweenPosition drop_tp = drop.GetComponent<TweenPosition>();
		// Shifts the tween target by the same offset, so the drop still ends at its intended
		// place.
		drop_tp.to += new Vector3(0, yPosition, 0);

		widget.depth = colliderDepth;

		if( wave_sound != null )
		{
			wave_sound.Stop();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isDropStarted)
		{
			// Mathf.Lerp clamps its factor to 0..1. The 0.001 keeps the last frame below
			// firstIndex+length. With firstIndex 0, 10 sprites and 1 s: 0.35 s elapsed gives 3.49
			// → frame 3; once time is up it gives 9.999 → frame 9, not 10.
			float index = Mathf.Lerp(firstIndex, firstIndex + spriteLength_drop - 0.001f, 1 - (finishTime - Time.time)/duration_drop);
			int flooredIndex = Mathf.FloorToInt(index);
			// Pads single digits, so 3 becomes "03" and 12 stays "12".
			string index2 = flooredIndex < 10 ? "0" + flooredIndex.ToString() : flooredIndex.ToString();
			string spriteName = header_drop + index2;
			if(priviousSpriteName == spriteName) return;

			Debugger.Log("1******************************************************." + spriteName);

			drop.spriteName = spriteName;
			drop.ScaleWidget(); // refresh depth
			
			if(finishTime <= Time.time)
			{
				isDropStarted = false;
				
				// The drop is removed and the wave phase starts with its own end time.
				Destroy(drop.gameObject);
				
				wave.gameObject.SetActive(true);
				isWaveStarted = true;
				finishTime = Time.time + duration_wave;
			}
		}
		else if(isWaveStarted)
		{
			if( wave_sound != null && wave_sound.isPlaying == false )
			{
				// During the wave phase, the sound is restarted on any frame where it isn't
				// playing.
				wave_sound.Play();
			}

			float index = Mathf.Lerp(firstIndex, firstIndex + spriteLength_wave - 0.001f, 1 - (finishTime - Time.time)/duration_wave);
			int flooredIndex = Mathf.FloorToInt(index);
			string index2 = flooredIndex < 10 ? "0" + flooredIndex.ToString() : flooredIndex.ToString();
			string spriteName = header_wave + index2;
			if(priviousSpriteName == spriteName) return;

			Debugger.Log("2******************************************************." + spriteName);

			wave.spriteName = spriteName;
			wave.ScaleWidget(); // refresh depth

			if(finishTime <= Time.time)
			{
				// The callback runs before this object is destroyed.
				if(callback != null) callback();
				isWaveStarted = false;
				Destroy(this.gameObject);
			}
		}
	}
}
}
