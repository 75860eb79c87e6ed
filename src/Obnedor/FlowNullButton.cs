/*
 * Empty right-column placeholder: it reads no data, sits at the right button x of 483 and takes
 * one part height.
 */
using UnityEngine;
using Obnedor;

namespace Obnedor {
public class FlowNullButton : FlowObject {

	[SerializeField]	private	GameObject		ColliderBox;

	public override void OnAwake() {
	}
	
	public override int SetParameter(object prm, int y) {
		
		transform.localPosition	= new Vector3(483f, y, 0f);
		gameObject.SetActive(true);
		return PartsHeight;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Its single collider box is the only object CollidersOff and CollidersOn switch.
	/// </summary>
	public override void CollidersOff() {
		ColliderBox.SetActive(false);
	}
	
	public override void CollidersOn() {
		ColliderBox.SetActive(true);
	}
}

}
