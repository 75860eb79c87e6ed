using UnityEngine;
using Obnedor;

/// <summary>
/// Scene script that adds nothing to SceneBase.
/// </summary>
public class Dummy : SceneBase{
	
	
	// Use this for initialization
	void Start(){
	
	}
	
	// Update is called once per frame
	void Update(){
	
	}
}
