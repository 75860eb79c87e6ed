/*
 * Flow-chart heading part: it sets its label from the title key, which must be present, places
 * itself at x 0 and the given y, and takes one part height. It has no colliders, so both collider
 * methods do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnedor;

namespace Obnedor {
public class FlowTitle : FlowObject {

	[SerializeField]	private	UILabel			Title;

	public override void OnAwake() {
	}
	
	public override int SetParameter(object prm, int y) {
		Dictionary<string, object>		dic		= prm.ToSimpleDictionary();
		Title.text				= dic["title"].ToString();
		
		transform.localPosition	= new Vector3(0f, y, 0f);
		gameObject.SetActive(true);
		return PartsHeight;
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
