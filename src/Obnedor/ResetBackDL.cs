using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Obnedor
{
public class ResetBackDL : MonoBehaviour
{
    private BackDL BDL;
    private ResetBackDL RBDL;

	void Awake ()
    {
        BDL = this.gameObject.GetComponent<BackDL>();
        RBDL = this;
	}
	
	void Start ()
    {

	}

    void Update()
    {
        if (BDL != null)
        {
            Destroy(BDL);
            BDL = null;

            this.gameObject.AddComponent<BackDL>();

            Destroy(RBDL);
        }
    }
}

}
