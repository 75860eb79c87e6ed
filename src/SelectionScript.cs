using UnityEngine;

public class SelectionScript : MonoBehaviour {
	
	public	int		number = 0;
	public	string	filename = string.Empty;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Empty handler; selecting does nothing here.
	/// </summary>
	public	void OnSelect() {
	}
}
