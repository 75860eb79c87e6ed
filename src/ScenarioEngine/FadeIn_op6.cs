/*
 * Staggered row fade-in using a sprite. When the base gate fires, rows are cloned down Height, and
 * each row starts its y-scale tween one cycle after the row above; every tween lasts ten cycles.
 * The actor waits, and DelayDestroy removes the object, until the last row ends. On skip, all rows
 * collapse at once and the object is destroyed.
 */
using UnityEngine;

namespace ScenarioEngine {
public class FadeIn_op6 : FadeInBase {
	
	[SerializeField]
	private UISprite tex;
	private GameObject texSample;
	[SerializeField]
	private float[] speed;
	private UITweener tw;
	private float twtTime = 0.1f;

	protected override void OnAwake () {
		texSample = tex.gameObject;
	}
	
	protected override void action(){
		int y;
		// cycle divides the speed by the integer row count: speed 1 with 100-high rows gives 1 /
		// (1138 / 100) = 1 / 11, about 0.091, so each tween lasts about 0.91.
		float cycle = twtTime / (Height/tex.height);
		float totalDelay = cycle*(10f);
		float delay = 0;
		tex.depth = depth;
		for (y = 0; y < Height; y += tex.height) {
			MakeCopy(y,delay,totalDelay);
			delay += cycle;
		}
		// The loop leaves delay one cycle past the last row, 12 cycles for 12 rows. Stepping back
		// gives 11, so the wait is 11 + 10 = 21 cycles, about 1.91.
		delay -= cycle;
		// break後に呼ばせたいので 
		if(Skip){
			Destroy(gameObject);
		}	
		else{
			
			mActor.StartWaitLoop(delay + totalDelay);
			
			var dd = gameObject.AddComponent<DelayDestroy>();
			dd.setDelayTime(delay + totalDelay);
		}
		Destroy (texSample);
	}

	private void MakeCopy(int y,float Deray,float Duration ){
		GameObject texNew = (GameObject)Instantiate(texSample);
		texNew.transform.parent = transform;
		texNew.transform.localRotation = Quaternion.identity;
		texNew.transform.localScale = new Vector3(1,1,1);
		texNew.transform.localPosition = new Vector3(0,-y,0);
		if(Skip){
			texNew.transform.localScale = new Vector3(1,0,1);
		}
		else{
			tw = TweenScale.Begin(texNew,Duration, new Vector3(1,0,1));
			tw.delay = Deray;
		}
	}

	protected override void initParam(Actor act){
		transform.localPosition = new Vector3( -( Width - 640 )/ 2, (Height - 960) /2, transform.localPosition.z);
	}

	protected override void setColor(ScriptsParameter.Col col){
		tex.color = sp.GetColor (col);
	}
	protected override void setSpeed(int idx){
		if(idx >= 0 && idx < speed.Length)
		{
			twtTime = speed[idx];
		}
	}
}
}
