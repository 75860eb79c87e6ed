/*
 * Vertical connector in the flow chart whose sprite height is sized from the buttons count it
 * spans.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnedor;

namespace Obnedor {
public class FlowLineLD : FlowObject {
	[SerializeField]	private	UISprite		Line;

	public override void OnAwake() {
	}
	
	public override int SetParameter(object prm, int y) {
	

		Dictionary<string, object>		dic		= prm.ToSimpleDictionary();

		int ButtonSum = dic["buttons"].ToInt ();

		// Spans buttons-1 full rows of 98 plus half a row: 3 buttons give 2*98+49 = 245, 1 button
		// gives 49.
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
