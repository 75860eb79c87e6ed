/*
 * Alpha fade-in cover whose tween does not make the actor wait. The texture is forced opaque on
 * Awake and tinted opaque with the requested color. When the base gate fires, it clears alpha and
 * is destroyed on skip. Otherwise it tweens alpha to zero, or clears it at once for a non-positive
 * speed, and DelayDestroy removes it after that time.
 */
using UnityEngine;

namespace ScenarioEngine {
public class FadeIn_op9 : FadeInBase {

	[SerializeField]
	private UITexture tex;
	[SerializeField]
	private float[] speed;
	private UITweener tw;
	private float twtTime = 0.1f;

	protected override void OnAwake () {
		// 塗り潰しに必要なパーツ
		var col = tex.color;
		tex.color = new Color (col.r,col.g, col.b, 1);
	}
	
	protected override void action(){
		tex.depth = depth;
		if (Skip)
		{
			tex.alpha = 0;
			Destroy(gameObject);
		}
		else
		{
			if(twtTime <= 0){
				tex.alpha = 0;
			}
			else{
				TweenAlpha.Begin(gameObject,twtTime,0);
			}
			// break後に呼ばせたいので 
			var dd = gameObject.AddComponent<DelayDestroy>();
			dd.setDelayTime(twtTime);
		}
	}

	protected override void initParam(Actor act){
		transform.localPosition = new Vector3((float)(-(Width - 640)/2),(float)((Height - 960)/2), 0);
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
