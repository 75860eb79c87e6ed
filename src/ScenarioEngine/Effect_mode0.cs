/*
 * Runs effects on a GameObject at a fixed tick rate. EffectBase adds Time.deltaTime in Start and
 * every Update, and calls the virtual _Action once the total passes 1/fps. Finish runs _Finish and
 * then destroys the object. Effect_mode0 shakes the layers named at setup: each tick moves every
 * layer by the same random offset around the coordinates recorded in Initialize, and finishing
 * puts those coordinates back.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine {
public class EffectBase : MonoBehaviour {
	protected Actor mActor;
	
	protected float time;
	protected float oneFrameTime;
	protected bool isLoop;
	
	void Start(){
		Action ();
	}
	// Update is called once per frame
	void Update () {
		Action ();
	}
	
	void Action(){
		time += Time.deltaTime;
		if (time > oneFrameTime) {
			_Action ();
			time = 0;
		}
	}
	protected virtual void _Action(){}

	public void Initialize(Actor act, int fps){
		mActor = act;
		oneFrameTime = 1f / fps;
	}

	public void Finish(){
		_Finish ();
		Destroy (gameObject);
	}
	
	protected virtual void _Finish(){}
}
                       
public class Effect_mode0 : EffectBase {
	int count;
	int size;


	// UIオブジェクトかシーン上のレイヤを登録するよ UI:Layer
	Dictionary<Layer,Vector3> layers = new Dictionary<Layer, Vector3>();
	
	public void Initialize (Actor actor, int fps, int count, int size, List<string> layerNames) {
		Initialize(actor, fps);
		this.count = count;
		this.size = size;
		foreach (var n in layerNames) {
			var obj = LayerManager.GetLayerComponent<Layer>(n);
			layers.Add(obj, new Vector3(obj.x,obj.y,obj.z));
		}
		if(count == 0){
			isLoop = true;
		}
	}

	protected override void _Action ()
	{
		// Offsets lie in [-size, size); with size 4 and Random.value 0.25, sx is 0.25 * 8 - 4 =
		// -2.
		var sx = Random.value * size * 2 - size;
		var sy = Random.value * size * 2 - size;

		foreach(var obj in layers){
			var o = obj.Key;
			var v = obj.Value;
			o.vec2 = new Vector2(v.x + sx,v.y + sy);
		}
		if (isLoop) {
			return;
		}
		// With count 2, the ticks at count 2, 1 and 0 all shake, and the third tick also finishes.
		if (count == 0) {
			Finish();
		}
		count--;
	}

	protected override void _Finish ()
	{

		foreach(var obj in layers){
			var o = obj.Key;
			var v = obj.Value;
			o.x = v.x;
			o.y = v.y;
			o.z = v.z;
		}
	}
}
}
