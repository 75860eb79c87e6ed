/*
 * Combined fade-in. When the base gate fires, tex1 is cloned as rows down Height and tex2 as
 * columns across Width; rows shrink in y and columns in x. All of them shrink at once on skip, or
 * otherwise over the same selected speed. Both templates are destroyed afterwards. Unless skipped,
 * the actor waits that long and DelayDestroy removes the object along with every clone.
 */
using UnityEngine;

namespace ScenarioEngine {
public class FadeIn_op5 : FadeInBase {
	[SerializeField]
	private UITexture tex1;
	[SerializeField]
	private UITexture tex2;
	private GameObject texSample1;
	private GameObject texSample2;
	[SerializeField]
	private float[] speed;
	private float twtTime = 0.1f;

	protected override void OnAwake () {
		texSample1 = tex1.gameObject;
		texSample2 = tex2.gameObject;
	}
	
	protected override void action(){
		tex1.depth = depth;
		tex2.depth = depth;
		// Rows sit at -y, each one tex1.height below the last; 100-high rows give twelve rows for
		// Height 1138.
		for (int y = 0; y < Height; y += tex1.height) {
			MakeCopy1 (y,twtTime);
		}
		// Columns step right by tex2.width; both sizes must be positive for their loops to end.
		for (int x = 0; x < Width; x += tex2.width) {
			MakeCopy2(x,twtTime);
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
		Destroy (texSample1);
		Destroy (texSample2);
	}

	private void MakeCopy1(int y,float Duration ){
		GameObject texNew = (GameObject)Instantiate(texSample1);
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
	private void MakeCopy2(int x,float Duration ){
		GameObject texNew = (GameObject)Instantiate(texSample2);
		texNew.transform.parent = transform;
		texNew.transform.localRotation = Quaternion.identity;
		texNew.transform.localScale = new Vector3(1,1,1);
		texNew.transform.localPosition = new Vector3(x,0,0);
		if(Skip){
			texNew.transform.localScale = new Vector3(0,1,1);
		}
		else{
			TweenScale.Begin(texNew,Duration,new Vector3(0,1,1));
		}
	}

	protected override void initParam(Actor act){
		transform.localPosition = new Vector3( -( Width - 640 )/ 2, (Height - 960) /2, transform.localPosition.z);
	}

	/// <summary>
	/// Both templates take the same color, and the clones made later in action carry it over.
	/// </summary>
	protected override void setColor(ScriptsParameter.Col col){
		tex1.color = sp.GetColor (col);
		tex2.color = sp.GetColor (col);
	}
	protected override void setSpeed(int idx){
		if(idx >= 0 && idx < speed.Length)
		{
			twtTime = speed[idx];
		}
	}
}
}
