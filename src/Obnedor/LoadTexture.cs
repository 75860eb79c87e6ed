/*
 * Loads textures or text from local asset bundles through a first-in, first-out request queue.
 * Each Queue overload adds a request and calls StartQueue, which starts _StartQueue only when
 * nothing is loading. The coroutine handles the head request and, when finished, clears isLoading
 * and calls StartQueue again for the next one. A request carries a texture callback or a text
 * callback, and the texture callback wins if both are set. The request's callback runs once on
 * each exit path, receiving a null texture or empty text on failure, and failures are reported to
 * the optional listeners.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ScenarioEngine;

namespace Obnedor
{

	public class LoadTexture : MonoBehaviour
	{
		private class Info
		{
			public string filename { get; set; }
			public Action<Texture> callback { get; set; }
			public Action<string> textCallback { get; set; }
			/// <summary>
			/// When true, the bundle holds the image as a TextAsset of encoded bytes rather than as
			/// a Texture.
			/// </summary>
			public bool bytes;
		}
		
		public Texture texture;
		private string filename = string.Empty;
		private List<Info> queue = new List<Info> ();
		private Action callback;
		private bool isLoadStarted = false;
		private WWW www;
		
		protected AssetBundle assetbundle {
				get;
				private set;
		}
		
		private LoadTextureListener textureListener;
		private LoadTextListener textListener;
		
		// Use this for initialization
		void Start ()
		{
				// Start replaces the listeners with those found on this GameObject, possibly null,
				// so the setters only take effect when called after Start.
				textureListener = GetComponent<LoadTextureListener> ();
				textListener = GetComponent<LoadTextListener> ();
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
		
		public void SetTextureListener (LoadTextureListener listener)
		{
				textureListener = listener;
		}
		
		public void SetTextListener (LoadTextListener listener)
		{
				textListener = listener;
		}

		public void Queue (string name, Action<Texture> cb, bool bytes)
		{
				Info info = new Info ();
				info.filename = name;
				info.callback = cb;
				info.bytes = bytes;
				
				queue.Add (info);
				StartQueue ();
		}

		/// <summary>
		/// Leaves bytes false, so the image is loaded as a Texture asset.
		/// </summary>
		public void Queue (string name, Action<Texture> cb)
		{
				Info info = new Info ();
				info.filename = name;
				info.callback = cb;
				
				queue.Add (info);
				StartQueue ();
		}

		
		public void Queue (string name, Action<string> callback)
		{
				Info info = new Info ();
				info.filename = name;
				info.textCallback = callback;
				
				queue.Add (info);
				StartQueue ();
		}
		private bool isLoading;
		
		public void StartQueue ()
		{
				if (queue.Count == 0) {
						return;
				}
				// A request queued during a load waits here; the running coroutine picks it up
				// when it finishes.
				if (isLoading) {
						return;
				}
				isLoading = true;
				StartCoroutine (_StartQueue ());
		}
		
		private IEnumerator _StartQueue ()
		{
				Info info = queue [0];
				queue.RemoveAt (0);
				
				string name = info.filename;
				
				Action<Texture> callback = info.callback;
				Action<string> textCallback = info.textCallback;
				bool bytes = info.bytes;
				
				Texture tex = null;
				string text = string.Empty;
				
				string path = ResourceManager.AssetBundleRootPath + "/" + name + ".unity3d";
				// Path.GetFullPath resolves a relative asset bundle root against the working
				// directory before both the existence check and the file URL.
				path = System.IO.Path.GetFullPath (path);
				
				// A missing file is answered immediately with a null texture or empty text, and no
				// listener is notified.
				if (!System.IO.File.Exists (path)) {
						if (callback != null) {
								callback (tex);
						} else if (textCallback != null) {
								textCallback (text);
						}
						isLoading = false;
						if (queue.Count > 0) {
								StartQueue ();
						}
						yield break;
				}
				
				string log = @"load texture file is : [";
				if (textCallback != null) {
						log = @"load text file is : [";
				}
				string url = "file://" + path;
				DeviceConsole.Log (log + url + @"]");
				
				WWW ww = null;
				// The WWW is created inside try but awaited outside it, because C# forbids yield
				// return in a try block that has a catch clause.
				try {
						ww = new WWW (url);
				} catch (Exception e) {
						Debug.Log (e.Message);
						if (callback != null) {
								callback (tex);
								if (textureListener) {
										textureListener.OnLoadTextureFailure (new object[] { e.Message, path });
								}
						} else if (textCallback != null) {
								textCallback (text);
								if (textListener) {
										textListener.OnLoadTextFailure (e.Message);
								}
						}
						isLoading = false;
						if (queue.Count > 0) {
								StartQueue ();
						}
						if (ww != null) {
								ww.Dispose ();
						}
						ww = null;
						yield break;
				}

				while (!ww.isDone)
				{
						yield return null;
				}

				if(string.IsNullOrEmpty(ww.error))
				{
						try
						{
								assetbundle = ww.assetBundle;
						}
						catch (Exception e)
						{
								assetbundle = null;
								if (callback != null)
								{
										if (textureListener)
										{
												textureListener.OnLoadTextureFailure (new object[] { e.Message, path });
										}
										
										// In the texture case the callback runs with null here,
										// and is cleared so it does not run again below.
										callback (null);
										callback = null;
								}else
								{
										if( textListener )
										{
												textListener.OnLoadTextFailure(e.Message);
										}
								}
						}
				}else
				{
						// On a WWW error the listener is told, and the callback still runs at the
						// end with a null texture or empty text, because assetbundle stays null.
						if (callback != null)
						{
								if (textureListener)
								{
										textureListener.OnLoadTextureFailure (new object[] { ww.error, path });
								}

						}
						else
						{
								if (textListener)
								{
										textListener.OnLoadTextFailure (ww.error);
								}
						}
				}
				ww.Dispose ();
				ww = null;
				
				if (assetbundle != null) {
						if (callback != null) {
								string TexObjectName = ObnedorTools.getFilenameWithoutPathAndExt (name);
								if (bytes) {
										TextAsset TA = assetbundle.LoadAsset (TexObjectName, typeof(TextAsset)) as TextAsset;
										// If the TextAsset is missing, tex stays null.
										if (TA != null) {
												Texture2D texture2d = new Texture2D (0, 0, TextureFormat.ARGB32, false);
												// LoadImage resizes the 0x0 texture to the image's size.
												texture2d.LoadImage (TA.bytes);
												tex = texture2d;
										}
								} else {
										tex = assetbundle.LoadAsset<Texture> (TexObjectName);
								}
						} else if (textCallback != null) {
								string TexObjectName = ObnedorTools.getFilenameWithoutPathAndExt (name);
								TextAsset TA = assetbundle.LoadAsset<TextAsset> (TexObjectName);
								
								if (TA == null) {
										if (textListener) {
												textListener.OnLoadTextFailure (TexObjectName + "is not found");
										}
								} else {
										text = TA.text;
								}
						}
						
						// Unload(false) frees the bundle but keeps the texture or text already
						// loaded from it.
						assetbundle.Unload (false);
						assetbundle = null;
				}
				
				if (callback != null) {
						callback (tex);
				} else if (textCallback != null) {
						textCallback (text);
				}
				isLoading = false;
				if (queue.Count > 0) {
						StartQueue ();
				}
		}

}

}
