using UnityEngine;
using Obnedor;

namespace Obnedor
{

public class KeepImageRoot : MonoBehaviour
{
	public KeepImage keepimage;

	public static KeepImageRoot keepimageroot = null;

        /// <summary>
        /// Fetching the CommonManager instance does not set keepimageroot, so this returns null
        /// until something else assigns it.
        /// </summary>
        public static KeepImageRoot GetKeepImageRoot()
	  {
		  if(keepimageroot == null)
		  {
			  CommonManager commonManager = CommonManager.GetInstance();
		  }
		  return keepimageroot;
	  }
	
	
	// Use this for initialization
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
	}

}


}
