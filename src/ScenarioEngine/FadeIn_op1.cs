/*
 * Wipe fade-in along x. initParam flips the cover with x scale -1 and, with Width 720, sets its x
 * to 720 - (720 - 640) / 2 = 680. When the base gate fires, skip sets the x scale to 0 and
 * destroys the object. Otherwise a scale tween to x 0 runs over the selected speed while the actor
 * waits, and DelayDestroy removes the object after the same time.
 */
using UnityEngine;

namespace ScenarioEngine {
public class FadeIn_op1 : FadeInBase {

	[SerializeField]
	private UITexture tex;
	[SerializeField]
	private float[] speed;
	private UITweener tw;
	private float twtTime = 0.1f;
	
	protected override void OnAwake () {
	}
	
	protected override void action(){
		tex.depth = depth;
		// ダイレクトは速度を無視して変化させる
		if(Skip){
			transform.localScale = new Vector3(0,1,1);
			Destroy(gameObject);
		}	
		else
		{
			TweenScale.Begin(gameObject,twtTime,new Vector3(0,1,1));
			mActor.StartWaitLoop(twtTime);
		
			// break後に呼ばせたいので 
			var dd = gameObject.AddComponent<DelayDestroy>();
			dd.setDelayTime(twtTime);
		}
	}

	protected override void initParam(Actor act){
		transform.localPosition = new Vector3( Width - ( Width - 640 )/ 2, (Height - 960) /2, transform.localPosition.z);
		transform.localScale = new Vector3(-1,1,1);
	}

	protected override void setColor(ScriptsParameter.Col col){
		var c = sp.GetColor (col);
		tex.color = new Color (c.r,c.g,c.b,1);
	}
	protected override void setSpeed(int idx){
		if(idx >= 0 && idx < speed.Length)
		{
			twtTime = speed[idx];
		}
	}
}
}
