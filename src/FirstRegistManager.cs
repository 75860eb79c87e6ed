/*
 * Scene class adding no members or behaviour beyond what SceneBase provides.
 */
using UnityEngine;
using Obnedor;

public class FirstRegistManager : SceneBase {
	
}
