/*
 * Plays one clip on the serialized AudioSource, either a set number of times or looping, and
 * resets the source when playback ends. InitParameter starts playback, with op 2 fading in through
 * TweenVolume. Update counts down finished plays, or waits out a finish request, and then calls
 * DestroyClip. FinishSound ends playback at once, after the current play, or after a fade.
 * DestroyClip only stops the source and restores its defaults; the GameObject is left in place.
 */
using UnityEngine;

namespace Obnedor
{
public class SoundPlayAndDestroy : MonoBehaviour
{
	[SerializeField] private AudioSource AS;
	[SerializeField] private float FadeTime = 2f;

	/// <summary>
	/// Plays still to go. A value of 0 or less makes the source loop, so Update never counts down.
	/// With lcount 3, Update sees the stop and goes 3→2 and plays, 2→1 and plays, then 1→0 and
	/// resets: three plays in all.
	/// </summary>
	private int loopCounter;
	/// <summary>
	/// Set by FinishSound. Update then only waits for the source to stop or fall to zero volume.
	/// </summary>
	private bool bFinishing;
	private bool bMute;
	
	public bool isPlaying
	{
		get;
		private set;
	}

	private float[] pitch = new float[]{ 1.0f, 1.0594631f, 1.122462f, 1.1892071f, 1.2599211f, 1.3348398f, 1.4142135f, 1.4983071f, 1.587401f, 1.6817929f, 1.7817974f, 1.8877486f, 2.0f };
	// ------------------------------------------------------------------------
	
	void Start()
	{
	}
	
	void Update()
	{
		if( bFinishing ){
			if(AS.isPlaying != true || AS.volume <= 0 ){
				DestroyClip();
			}
		}else if(this.AS.isPlaying != true && loopCounter > 0 ){
			loopCounter--;
			
			if( loopCounter == 0 ){
				DestroyClip();
			}else{
				this.AS.Play();
			}
		}
	}
	
	void OnDestroy()
	{
		ScenarioEngine.Plugin.SoundObject.ResetSlotInfo();
		AS = null;
	}
	
	public void InitParameter( AudioClip ac, int lcount, int op )
	{
		this.bFinishing = false;
		this.AS.clip = ac;
		this.loopCounter = lcount;
		if( loopCounter > 0 )
		{
			this.AS.loop = false;	
		}else{
			this.AS.loop = true;
		}
		
		switch( op ){
		case 0:
		default:
			break;
		case 1:
			break;
		case 2:
			this.AS.volume = 0.011f;	// こうしなければ如何しても最初は音が大きい
			// Raises the volume to 1 over FadeTime.
			TweenVolume.Begin( this.gameObject, FadeTime, 1f );
			break;
		}
		
		this.AS.enabled = true;
		// Rewinding to 0 restarts the clip from its beginning even when the source was already
		// playing.
		this.AS.time = 0;
		
		this.AS.Play(0);
		
		this.isPlaying = true;
	}
	
	public void SetPitch( float fPitch )
	{
		this.AS.pitch = fPitch;
	}
	
	public void SetOnkai( int onkai )
	{
		// The index is clamped into the table, so -3 gives pitch 1.0 and 20 gives pitch 2.0.
		if( onkai < 0 ){
			onkai = 0;
		}
		
		if( onkai >= pitch.Length ){
			onkai = pitch.Length - 1;
		}
		
		this.AS.pitch = pitch[onkai];
	}
	
	public void FinishSound( int op ){
		
		switch( op ){
		case 0:
		default:
			DestroyClip();
			this.bFinishing = true;
			break;
		case 1:
			this.bFinishing = true;
			AS.loop = false;
			break;
		case 2:
			this.bFinishing = true;
			TweenVolume.Begin( this.gameObject, FadeTime, 0 );
			break;
		}
	}
	
	void DestroyClip()
	{
		// AS is null after OnDestroy.
		if( AS == null ){
			return;
		}
		
		isPlaying = false;

		AS.Stop();
		AS.clip = null;
		AS.mute = false;
		bMute = false;
		AS.volume = 1;
		AS.loop = false;
		AS.pitch = 1;
	}
	
	public void SetMute( bool mute )
	{
		// DestroyClip resets both bMute and AS.mute together, so this comparison stays in step
		// with the source.
		if( bMute != mute )
		{
			bMute = mute;
			AS.mute = bMute;
		}
	}
}

}
