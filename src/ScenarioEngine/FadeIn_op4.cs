/*
 * Row-by-row fade-in. When the base gate fires, the template texture is cloned under this object
 * at each multiple of its height, placed downward at -y. Every clone shrinks its y scale to zero,
 * at once on skip or otherwise by a tween over the selected speed. The template is then destroyed;
 * unless skipped, the actor waits that long and DelayDestroy removes the object.
 */
using UnityEngine;

namespace ScenarioEngine {
public class FadeIn_op4 : FadeInBase {
	
	[SerializeField]
	private UITexture tex;
	private GameObject texSample;
	[SerializeField]
	private float[] speed;
	private float twtTime = 0.1f;

	protected override void OnAwake () {
		texSample = tex.gameObject;
	}
	
	protected override void action(){
		tex.depth = depth;
		// A texture 100 high gives rows at y 0 to 1100, twelve clones for Height 1138; tex.height
		// must be positive for the loop to end.
		for (int y = 0; y < Height; y += tex.height) {
			MakeCopy (y,twtTime);
		}
		// break後に呼ばせたいので 
		if(Skip){
			Destroy(gameObject);
		}	

		else{
			mActor.StartWaitLoop(twtTime);
		
			var dd = gameObject.AddComponent<DelayDestroy>();
			dd.setDelayTime(twtTime);
		}
		Destroy (texSample);
	}

	private void MakeCopy(int y,float Duration ){
		GameObject texNew = (GameObject)Instantiate(texSample);
		texNew.transform.parent = transform;
		texNew.transform.localRotation = Quaternion.identity;
		texNew.transform.localScale = new Vector3(1,1,1);
		texNew.transform.localPosition = new Vector3(0,-y,0);
		if(Skip){
			texNew.transform.localScale = new Vector3(1,0,1);
		}
		else{
			TweenScale.Begin(texNew,Duration,new Vector3(1,0,1));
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
