using UnityEngine;

public class LiveOnlyDEBUG : MonoBehaviour
{
    void Awake()
    {
        // Removes its whole GameObject in every build, since no condition is checked.
        Destroy(gameObject);
    }

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
