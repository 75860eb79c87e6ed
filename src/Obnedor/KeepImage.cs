using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// A name and atlas pair, made serializable so it can be edited in the inspector.
	/// </summary>
	[System.Serializable]
	public class ATLAS
	{
		public string name;
		public UIAtlas image;
	}
	
	[System.Serializable]
	public class TEXTURE
	{
		public string name;
		public Texture image;
	}



	public class KeepImage : MonoBehaviour
	{
		public ATLAS[] atlas;
		public TEXTURE[] texture;
	
		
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
		
		
		/// <summary>
		/// Always returns null, whatever the name, even for entries in the arrays.
		/// </summary>
		public Texture GetTexture(string name)
		{
			return null;
		}
		/// <summary>
		/// Always returns null, like GetTexture.
		/// </summary>
		public UIAtlas GetAtlas(string name)
		{
			return null;
		}
	}


}
