using UnityEngine;
using System.Collections;

namespace Obnedor {
/// <summary>
/// Keeps the screen awake while the game runs and hands sleep back to the system setting while it
/// is paused.
/// </summary>
public class SuspendChecker : MonoBehaviour {

	// Use this for initialization
	void Start () {
		//タイムアウト無し
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	// Update is called once per frame
	void Update () {
	}

	//--- Suspend Event/Resume Event ---------------------------------------------------------------------
	/// <summary>
	/// Raises the resume and suspend event.
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	void OnApplicationPause( bool pause ){
		// Unity calls this with true on pause and false on resume, so the two branches always
		// restore each other.
		if( pause){
			StartCoroutine( Suspend() );
		}else{
			StartCoroutine( Resume() );
		}
	}
	
	private IEnumerator Suspend(){
		DeviceConsole.Log ("on suspend");
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		yield break;
	}
	
	/// <summary>
	/// Resume this instance.
	/// </summary>
	/// <returns>The resume.</returns>
	private IEnumerator Resume(){
		DeviceConsole.Log ("on resume");
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		yield break;
	}
}

}
