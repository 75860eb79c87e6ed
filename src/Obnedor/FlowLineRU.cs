/*
 * Connector line in the flow chart; its sprite height follows the buttons count and it returns no
 * height of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnedor;

namespace Obnedor {
public class FlowLineRU : FlowObject {
	[SerializeField]	private	UISprite		Line;

	public override void OnAwake() {
	}
	
	public override int SetParameter(object prm, int y) {
	
	
		Dictionary<string, object>		dic		= prm.ToSimpleDictionary();
		
		int ButtonSum = dic["buttons"].ToInt ();
		
		// Same sizing as FlowLineLD: 4 buttons give 3*98+49 = 343; 0 buttons would give -49.
		Line.height = (ButtonSum-1)*98+49;
		
		transform.localPosition	= new Vector3(0f, y, 0f);
		gameObject.SetActive(true);
		// 幅は0
		return 0;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override void CollidersOff() {
	}
	
	public override void CollidersOn() {
	}
}

}
