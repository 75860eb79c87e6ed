using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

#if UNITY_EDITOR
#if UNITY_STANDALONE_WIN
#else
using UnityEditor;
#endif
#endif

using Obnedor;

	public class WWWLoadWriter : MonoBehaviour,IDisposable {

		public enum STATUS
		{
			Non,
			Loading,
			Success,
			FullCapacity,
			ErrorEnd
		}
		
		public string LoadPath;
		public string LoadFile;
		public string WritePath;
		public string WriteFile;
		public bool OverWrite;
		
		public static WWWLoadWriter Create(GameObject go)
		{
			return go.AddComponent<WWWLoadWriter>();
		}
		private WWW www;
		
		private Dictionary<string, long> allResources;
		
		public STATUS Status {
			get;
			private set;			
		}
		// Use this for initialization
		void Awake () {
			Status = STATUS.Non;
		}

		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		void OnDestroy()
		{
			if (www != null) {
				www.Dispose();
			}
		}
		
		public bool SetLoadFile(string _LoadPath, string _LoadFile, string _WritePath, string _WriteFile, bool _OverWrite, Dictionary<string, long> allResources) 
		{
			if (Status != STATUS.Loading) {
				this.LoadPath = _LoadPath;
				this.LoadFile = _LoadFile;
				this.WritePath = _WritePath;
				this.WriteFile = _WriteFile;
				this.OverWrite = _OverWrite;

				this.allResources = allResources;
				
				TextVRAM.addText( WriteFile );
				DeviceConsole.Log(WriteFile);
				StartCoroutine(LoadAndWrite());
				
				return true;
			}
			
			return false;
		}
		
		private IEnumerator LoadAndWrite() {

			Status = STATUS.Loading;
			
			using( www = new WWW (LoadPath + "/" + LoadFile) ) {
				yield return www;
				if(string.IsNullOrEmpty(www.error)) {
					string dir_path = Path.GetDirectoryName(WritePath + "/" + WriteFile);
					if (!Directory.Exists (dir_path)) {
						Directory.CreateDirectory(dir_path);
					}
					
					if( File.Exists( WritePath + "/" + WriteFile ) ) {
						File.Delete( WritePath + "/" + WriteFile );
					}
					
					Write( www.bytes );
				} else {
					Status = STATUS.ErrorEnd;
				}
			}
			
			www = null;
			
			System.GC.Collect();
		}
		
		private void Write( byte[] bytes )
		{
			string path = WritePath + "/" + WriteFile;
			try{
				using( FileStream fs = File.Create( path ) ) {
					fs.Write( bytes, 0, bytes.Length );
				}
				
				SetNoBackupFlag(path);

				FileInfo fi = new FileInfo( path );
				if( www.bytes.Length == fi.Length )
				{
					// 配布データ準拠のキャッシュ保存はココまで
					Status = STATUS.Success;

					allResources.Remove(WriteFile);

				}else{
					Debug.Log("file is broken!!!!");
					
					File.Delete( path );

					Status = STATUS.ErrorEnd;
				}
			}catch(Exception e)
			{
				Debug.Log(e);

				File.Delete( WritePath + "/" + WriteFile );
				Status = STATUS.FullCapacity;
			}
		}

		//=================================================================
		public static void SetNoBackupFlag (string filepath)
		{
		}
	//=================================================================

	#region IDisposable implementation
	
	public void Dispose ()
	{
		if (www != null) {
			www.Dispose();
			www = null;
		}
	}
	
	#endregion


	}
