/*
 * Downloads resource bundles into the cache folder in the background, grouped by chapter, and
 * keeps progress in ApplicationInfo so that a broken run can resume. StartDownload launches
 * Download. Download gets the latest version and file lists from the server through
 * UpdateTargetResource. It then builds the pending set, either from the server or from saved
 * lists, buckets it by chapter, reorders each bucket and feeds the buckets to a pool of
 * WWWLoadWriter components in LoadFiles. SetLoading saves progress every twenty files and on
 * failure. End tears the pool down and, after an error with auto-retry on, restarts with half as
 * many threads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Obnedor
{
	public class BackDL : MonoBehaviour {

		/// <summary>
		/// Outcome of the last run: Download sets Loading and End sets one of the final values, and
		/// Loading is what makes a second StartDownload return false.
		/// </summary>
		public enum STATUS
		{
			Non,
			Loading,
			Success,
			FullCapacity,
			ErrorEnd,
		}

		// reserve AssetBundle max = 30
		private const int MAX_LIST_COUNT = 30;

		public const string SystemVersion = "1.0.0";

		/// <summary>
		/// Pool of request components, one per thread; LoadFiles creates it and End disposes,
		/// destroys and clears it.
		/// </summary>
		private	WWWLoadWriter[]	WLW	= null;
		
		/// <summary>
		/// Chooses the large or base variant of each bundle in getEnableFilename and
		/// getLoadFilenameByEnableFilename.
		/// </summary>
		private bool		Large					= false;
		private bool		bForceDownload			= false;
		private bool		isForceStop				= false;
		private bool		isError					= false;
		private bool		isFull					= false;
		/// <summary>
		/// Only End reads this; Stop(false) clears it so that a deliberate stop ends without a
		/// retry.
		/// </summary>
		private bool		isAutoRetry				= false;
		/// <summary>
		/// When set, Download keeps only the chapter range from loadStartChapter to loadEndChapter
		/// and does not record the version as installed.
		/// </summary>
		private bool		isMinimumDownload		= false;
		private int			loadStartChapter		= 0;
		private int			loadEndChapter			= 0;

		private string											resourceRoot;
		private string											latestVersion;
		private Dictionary<string, string>						latestResources;
		private Dictionary<string, string>						changeResources;
		/// <summary>
		/// Pending files keyed by cache name; PrepareDownloadFilenamesFromServer stores 1 for every
		/// entry, SetLoading persists the dictionary, and every writer receives it.
		/// </summary>
		private Dictionary<string, long>						loadingResources;
		/// <summary>
		/// Maps a cache file name to its chapter number, which GetDownloadList uses as the bucket
		/// index.
		/// </summary>
		private Dictionary<string, long>						resourcesInChapter;
		private MFRequest										request;

		public	STATUS	Status													{ get; private set; }

		/// <summary>
		/// Size of the request pool, kept within 1..10 by setThreadNumLimitter.
		/// </summary>
		public int WWWthreads { get; private set; }
		/// <summary>
		/// Unlike downloadCount, StartDownload never resets this, so it keeps counting across runs
		/// and retries.
		/// </summary>
		public	int eternalCount { get; private set; }
		public int totalDownloadCount { get; private set; }
		/// <summary>
		/// Counts files handed to a writer, not files finished; totalDownloadCount is set in
		/// Download after chapter filtering.
		/// </summary>
		public int downloadCount { get; private set; }

		// キャッシュファイルフォルダパス
		private static string cachePath
		{
			get
			{
				return ScenarioEngine.ResourceManager.AssetBundleRootPath;
			}
		}

		private static string cacheOldPath
		{
			get
			{
				return ScenarioEngine.ResourceManager.AssetBundleRootOldPath;
			}
		}

		// ******************************************************************
		// Monobehaviour Functions
		// ******************************************************************

		private void Awake()
		{
			DeviceConsole.Log( "BackDL Awaked !!" );
			Status		= STATUS.Non;
			// Default pool of six threads until StartDownload or SetThreadNum changes it.
			setThreadNumLimitter( 6 );
		}

		private void Start()
		{
		}

		private void Update()
		{
		}


		public bool StartDownload( bool _Large, bool force, int numOfThread )
		{
			return StartDownload( _Large, force, numOfThread, 0, -1 );
		}

		public bool StartDownload( bool _Large, bool force, int numOfThread, int startChapter, int endChapter )
		{
			// A run already in progress makes this return false without touching any state.
			if( this.Status != STATUS.Loading )
			{
				setThreadNumLimitter( numOfThread );
				TextVRAM.addText( "Start BackDL" );
				totalDownloadCount	= 0;
				downloadCount		= 0;

				bForceDownload		= force;
				Large				= _Large;
				isForceStop			= false;
				isError				= false;
				isFull				= false;
				isAutoRetry			= true;
				loadStartChapter	= startChapter;
				// A negative start chapter falls back to 1, but isMinimumDownload below stays
				// false for it because it tests the raw argument.
				if( loadStartChapter < 0 )
				{
					loadStartChapter = 1;
				}
				loadEndChapter		= endChapter;

				// 最小データDLか
				isMinimumDownload	= startChapter > 0 ? true : false;

				// Unity runs Download up to its first yield inside this call, so Status is already
				// Loading when true is returned.
				StartCoroutine( Download() );
				return true;
			}
			return false;
		}

		public bool StopAndStartDownload( bool _Large, bool force, int numOfThread, System.Action callback )
		{
			return StopAndStartDownload( _Large, force, numOfThread, 0, -1, callback );
		}

		public bool StopAndStartDownload( bool _Large, bool force, int numOfThread, int startChapter, int endChapter, System.Action callback )
		{
			// Stop(false) makes the running LoadFiles abort and stops End from retrying;
			// CheckStopAndStart then waits until that run has left Loading.
			Stop( false );
			StartCoroutine( CheckStopAndStart( _Large, force, numOfThread, startChapter, endChapter, callback ) );
			return true;
		}

		public void Stop( bool autoRetry = true )
		{
			isForceStop = true;
			isAutoRetry = autoRetry;
		}

		// 指定章までのデータをダウンロード
		public void LoadChapter( int chapter )
		{
			isMinimumDownload = true;
			loadEndChapter = chapter;
		}

		private IEnumerator CheckStopAndStart( bool _Large, bool force, int numOfThread, int startChapter, int endChapter, System.Action callback )
		{
			// Waits one frame first; if no download was running, Status is not Loading and the new
			// run starts on that next frame.
			yield return null;
			while( Status == STATUS.Loading )
			{
				yield return null;
			}
			// The callback runs after StartDownload even if StartDownload returned false.
			StartDownload( _Large, force, numOfThread, startChapter, endChapter );
			if( callback != null )
			{
				callback();
			}
		}

		private List<string> GetLatestResources( Dictionary<string, string> obj )
		{
			List<string> result = new List<string>();
			// Each server path is mapped to its cache name. Paths that map to empty (non-bundles
			// or the other size variant) are dropped, and the rest are kept only when forced or
			// not yet in the cache.
			foreach( var r in obj.Values )
			{
				var enableFilename = getEnableFilename( Large, r );
				if( enableFilename.Length == 0 )
				{
					// スキップ
				}
				else
				{
					// 強制ダウンロード=Onなら
					if( bForceDownload || !System.IO.File.Exists( BackDL.cachePath + "/" + enableFilename ) )
					{
						result.Add( enableFilename );
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Changed files are queued whether or not they are already cached, since no existence
		/// check is made here; a null dictionary yields an empty list.
		/// </summary>
		private List<string> GetChangeResources( Dictionary<string, string> obj )
		{
			List<string> result = new List<string>();
			if( obj != null )
			{
				foreach( var r in obj.Values )
				{
					var enableFilename = getEnableFilename( Large, r );
					if( enableFilename.Length > 0 )
					{
						result.Add( enableFilename );
					}
				}
			}
			return result;
		}

		private bool IsScriptFile( string filename )
		{
			// Sから始まるファイル名をスクリプトファイルと判断する
			return filename.IndexOf( "S" ) == 0;
		}

		/// <summary>
		/// Clearing LoadingResourceVersion is what makes IsLoading false and ends resume mode.
		/// </summary>
		public void ResetLoading()
		{
			ApplicationInfo.LoadingResourceVersion	= string.Empty;
			latestVersion							= string.Empty;
		}

		/// <summary>
		/// Wipes all saved progress and the old cache when the relevant major number is below 1.
		/// That number is taken from the loading version while a load is pending, and from the
		/// installed version otherwise. Any string that GetVersion cannot parse counts as major 0
		/// and also triggers the reset; the "0.0.0" written here parses the same way.
		/// </summary>
		public void UpdateResourceVersion()
		{
			int[] currentRes, loadingRes;
			currentRes	= GetVersion( ApplicationInfo.ResourceVersion );
			loadingRes	= GetVersion( ApplicationInfo.LoadingResourceVersion );

			bool resReset = true;
			if( IsLoading() )
			{
				// ロード中
				if( loadingRes[0] >= 1 )
				{
					// メジャーバージョンアップなし
					resReset = false;
				}
			}
			else
			{
				if( currentRes[0] >= 1 )
				{
					resReset = false;
				}
			}

			if( resReset )
			{
				// メジャーバージョンアップが行われた時だけリソースを削除
				DeviceConsole.Log( "UpdateResourceVersion:" + ApplicationInfo.ResourceVersion + ", " + ApplicationInfo.LoadingResourceVersion );
				ResetLoading();
				ApplicationInfo.LoadingResourceList		= string.Empty;
				ApplicationInfo.ChapterResourceList		= string.Empty;
				ApplicationInfo.ResourceVersion			= "0.0.0";
				ApplicationInfo.ResourceManagingSystemVersion	= "0.0.0";
				DeleteOldCache();
			}
		}

		/// <summary>
		/// Parses an "x.y.z.l" version into four ints: the first three as numbers and the first
		/// letter of the last part as an offset from 'a', clamped to 0..25. For example, "1.2.3.C"
		/// gives [1, 2, 3, 2]. Any string without exactly four dot-separated parts, including the
		/// empty string and "0.0.0", yields four zeros.
		/// </summary>
		private int[] GetVersion( string version )
		{
			string[] separater	= version.Split( '.' );
			int[] result		= new int[separater.Length];
			if( separater.Length != 4 )
			{
				return new int[4];
			}
			for( int i=0; i<3; i++  )
			{
				result[i]	= ObnedorTools.ToInt( separater[i] );
			}
			separater[3]	= separater[3].ToLower();
			result[3]		= separater[3][0] - 'a';
			result[3]		= Mathf.Clamp( result[3], 0, 25 );
			return result;
		}

		/// <summary>
		/// Persists the run state so that IsLoading becomes true and
		/// PrepareDownloadFilenamesFromLocal can rebuild the same lists after an error or a
		/// restart.
		/// </summary>
		private void SetLoading()
		{
			ApplicationInfo.LoadingResourceVersion	= latestVersion;
			ApplicationInfo.LoadingResourceList		= ScenarioEngine.Utility.SerializeJson( loadingResources );
			ApplicationInfo.ChapterResourceList		= ScenarioEngine.Utility.SerializeJson( resourcesInChapter );
		}

		/// <summary>
		/// Promotes the pending version to the installed one only when nothing is installed yet
		/// (ResourceVersion is "0.0.0") and a load is pending; otherwise it does nothing.
		/// </summary>
		public void SaveLoadingVersionAsFirstDownloadversion()
		{
			if( haveMinimunDataSet() || !IsLoading() )
			{
				return;
			}
			ApplicationInfo.ResourceVersion					= ApplicationInfo.LoadingResourceVersion;
			ApplicationInfo.ResourceManagingSystemVersion	= BackDL.SystemVersion;
			ResetLoading();
		}

		public bool IsLoading()
		{
			return !ApplicationInfo.LoadingResourceVersion.Equals( string.Empty );
		}

		/// <summary>
		/// Reads the saved chapter map rather than the live field, so it needs no instance. It is
		/// true only when every file of the chapters up to and including chapter is in the cache
		/// and at least one file belongs to chapter itself. For example, with a→1, b→2, c→3 and
		/// chapter 2, a and b must exist and c is ignored.
		/// </summary>
		public static bool hasChapter( int chapter )
		{
			if( ApplicationInfo.ChapterResourceList.Equals( string.Empty ) )
			{
				return false;
			}
			Dictionary<string, long> resourcesInChapter	= ScenarioEngine.Utility.JsonToDictionary<long>(
				ScenarioEngine.Utility.DeserializeJson( ApplicationInfo.ChapterResourceList )
			);
			bool includeChapterFile = false;

			foreach( var resource in resourcesInChapter )
			{
				if( resource.Value > chapter )
				{
					continue;
				}

				if( !System.IO.File.Exists( BackDL.cachePath + "/" + resource.Key ) )
				{
					return false;
				}
				if( resource.Value == chapter )
				{
					includeChapterFile = true;
				}
			}
			return includeChapterFile;
		}

		private void PrepareDownloadFilenamesFromLocal()
		{
			// Resume path: rebuilds both dictionaries from the strings saved by SetLoading instead
			// of asking the server again.
			var loadingObj			= ScenarioEngine.Utility.DeserializeJson( ApplicationInfo.LoadingResourceList );
			var resourcesInChapObj	= ScenarioEngine.Utility.DeserializeJson( ApplicationInfo.ChapterResourceList );

			loadingResources		= ScenarioEngine.Utility.JsonToDictionary<long>( loadingObj );
			resourcesInChapter		= ScenarioEngine.Utility.JsonToDictionary<long>( resourcesInChapObj );
		}

		private IEnumerator PrepareDownloadFilenamesFromServer()
		{
			List<string> newList	= GetLatestResources( latestResources );
			List<string> changeList	= GetChangeResources( changeResources );

			// 重複を削除
			List<string> temp		= newList.Concat( changeList ).Distinct().ToList<string>();
			loadingResources		= new Dictionary<string, long>();
			foreach( var r in temp )
			{
				loadingResources[r]	= 1;
			}

			// 章アセットバンドルリストをキャッシュする
			using( WWW www = new WWW( resourceRoot + "/ResourcesInChapter.txt" ) )
			{
				yield return www;
				if( string.IsNullOrEmpty( www.error ) )
				{
					// ロード完了
					try
					{
						resourcesInChapter	= ScenarioEngine.Utility.JsonToDictionary<long>(
							ScenarioEngine.Utility.DeserializeJson( www.text )
						);
					}
					catch( System.Exception ex )
					{
						ScenarioEngine.Debugger.Log( "error when resourcesInChapter get ", ex.Message );
						isError = true;
					}
				}
				else
				{
					// ロード未完了
					ScenarioEngine.Debugger.Log( "error when resourcesInChapter get", www.error );
					isError = true;
				}
			}
		}

		private List<List<string>> GetDownloadList()
		{
			// One list per chapter number, up to MAX_LIST_COUNT, so list[0] holds chapter 0; files
			// missing from resourcesInChapter are never downloaded.
			List<List<string>> list	= new List<List<string>>();
			for( int i=0; i<MAX_LIST_COUNT; ++i )
			{
				list.Add( new List<string>() );
			}

			// 章ごとのリストに振り分ける
			foreach( var resource in loadingResources.Keys )
			{
				if( resourcesInChapter.ContainsKey( resource ) )
				{
					int chapter	= (int)resourcesInChapter[resource];
					list[chapter].Add( resource );
				}
			}
			return list;
		}

		private int GetMaxChapter()
		{
			// The largest chapter number in the map, or 0 when the map is empty.
			long max = 0;
			foreach( var chapter in resourcesInChapter.Values )
			{
				if( chapter > max )
				{
					max	= chapter;
				}
			}
			return (int)max;
		}

		private IEnumerator LoadFiles( string resourceRoot, List<List<string>> downloadList )
		{
			// HTTPリクエストスレッド生成
			WLW	= new WWWLoadWriter[WWWthreads];
			for( int lw=0; lw<WWWthreads; ++lw )
			{
				WLW[lw]	= WWWLoadWriter.Create( gameObject );
			}

			// Hands each file, chapter by chapter, to the first idle writer and waits a frame
			// while all are busy. Before each handoff it scans the pool, so a writer reporting
			// ErrorEnd or FullCapacity, or a Stop call, aborts the run by setting isError or
			// isFull.
			foreach( var chapterList in downloadList )
			{
				foreach( var filename in chapterList )
				{
					// 空いている、リクエストスレッドを探す
					while( true )
					{
						if( isForceStop )
						{
							isError	= true;
							yield break;
						}
						int iW0;
						for( iW0 = 0; iW0 < WWWthreads; ++iW0 )
						{
							if( WLW[iW0].Status == WWWLoadWriter.STATUS.ErrorEnd )
							{
								isError	= true;
								yield break;
							}
							if( WLW[iW0].Status == WWWLoadWriter.STATUS.FullCapacity )
							{
								isFull	= true;
								yield break;
							}
							if( WLW[iW0].Status != WWWLoadWriter.STATUS.Loading )
							{
								// The writer gets the server path (with large/ or base/ put back
								// for Image/ names), the cache name and the shared
								// loadingResources dictionary.
								WLW[iW0].SetLoadFile( resourceRoot, getLoadFilenameByEnableFilename( Large, filename ), BackDL.cachePath, filename, true, loadingResources );
								break;
							}
						}
						if( iW0 >= WWWthreads )
						{
							// 全てのリクエストスレッドが
							// 動作中で、1フレーム待機
							yield return null;
						}
						else
						{
							break;
						}
					}
					downloadCount++;
					eternalCount++;
					// Progress is written every 20 handed-out files; with 47 files the saves fall
					// at 20 and 40, and Download saves again at the end.
					if( downloadCount % 20 == 0 )
					{
						SetLoading();
					}
				}
			}
			// 全てのリクエストスレッドの完了をまつ
			while( true )
			{
				if( isForceStop )
				{
					isError	= true;
					yield break;
				}

				int finishCount = 0;
				for( int iW00 = 0; iW00 < WWWthreads; ++iW00 )
				{
					if( WLW[iW00].Status == WWWLoadWriter.STATUS.ErrorEnd )
					{
						isError	= true;
						yield break;
					}
					if( WLW[iW00].Status == WWWLoadWriter.STATUS.FullCapacity )
					{
						isFull	= true;
						yield break;
					}
					if( WLW[iW00].Status != WWWLoadWriter.STATUS.Loading )
					{
						finishCount++;
					}
				}
				if( finishCount >= WWWthreads )
				{
					// 全てのリクエストスレッドが完了
					break;
				}
				// 動作中で、1フレーム待機
				yield return null;
			}
		}

		/// <summary>
		/// ゲームデータのバージョンアップ
		/// </summary>
		/// <returns>The next data.</returns>
		private IEnumerator UpdateTargetResource()
		{
			// DL最新バージョンと更新対象取得
			request	= MFRequest.AttachRequest( gameObject );
			request.ignoreAutoReactionErrorType = MFRequestErrorType.All;
			yield return StartCoroutine( request.StartRequest( "resource_list", string.Empty, MFRequest.ConnectionMode.Normal ) );
			if( request.requestData.errorType != MFRequestErrorType.Non )
			{
				TextVRAM.addText( "BackDL:Got Resource List is Error" );
				isError	= true;
				yield break;
			}
			Dictionary<string, object> data	= request.requestData.data as Dictionary<string, object>;
			resourceRoot	= data["latest_resource_root"] as string;
			latestVersion	= data["latest_version"] as string;
			latestResources	= ScenarioEngine.Utility.JsonToDictionary<string>( data["latest_resource"] );
			changeResources	= ScenarioEngine.Utility.JsonToDictionary<string>( data["change_resource"] );

			// A pending earlier run wins over the server's latest: latestVersion takes its
			// version, and the last segment of resourceRoot is replaced with it, so "root/NEW"
			// becomes "root/OLD". Download then takes the lists from local storage.
			if( IsLoading() )
			{
				// 強制ダウンロード失敗時かアプリ起動時のデータロード中
				ScenarioEngine.Debugger.Log( "restart from previous error" );
				latestVersion	= ApplicationInfo.LoadingResourceVersion;
				resourceRoot	= resourceRoot.Substring( 0, resourceRoot.LastIndexOf( "/" ) + 1 ) + ApplicationInfo.LoadingResourceVersion;
			}
			else
			{
				ScenarioEngine.Debugger.Log( "start newly" );
			}

			ScenarioEngine.Debugger.Log( "resource root path is", resourceRoot );
			ScenarioEngine.Debugger.Log( "resource version is", latestVersion );
			ScenarioEngine.Debugger.Log( "latest resources is", latestResources );
			ScenarioEngine.Debugger.Log( "change resources is", changeResources );
		}

		/// <summary>
		/// ゲームデータのバージョンアップ
		/// </summary>
		/// <returns>The next data.</returns>
		private IEnumerator Download()
		{
			// Set before the first yield so that StartDownload and CheckStopAndStart see Loading
			// at once.
			Status = STATUS.Loading;

			// DL最新バージョンと更新対象取得
			yield return StartCoroutine( UpdateTargetResource() );
			if( isError )
			{
				End( STATUS.ErrorEnd );
				yield break;
			}

		
			// A pending run resumes from the saved lists; otherwise the lists come from the server
			// and are saved at once so that a later failure can resume.
			if( IsLoading() )
			{
				PrepareDownloadFilenamesFromLocal();
			}
			else
			{
				yield return StartCoroutine( PrepareDownloadFilenamesFromServer() );
				if( isError )
				{
					End( STATUS.ErrorEnd );
					yield break;
				}

				// ダウンロードデータ情報をSaveDataに保存
				SetLoading();
			}

			ScenarioEngine.Debugger.Log( "resources version is", latestVersion );
			ScenarioEngine.Debugger.Log( "all resources is", loadingResources );
			ScenarioEngine.Debugger.Log( "resources in chapter is", resourcesInChapter );

			var downloadList = GetDownloadList();
			foreach( var dd in downloadList )
			{
				ScenarioEngine.Debugger.Log( "download list is", dd );
			}

			if( isMinimumDownload )
			{
				// 一部章までのDL
				int count		= loadEndChapter - loadStartChapter + 1;
				int maxChapter	= GetMaxChapter();
				if( loadEndChapter < 0 )
				{
					// 最終章までロードするとき
					count	= maxChapter;
				}
				count				= Mathf.Max( 1, count );
				count				= Mathf.Min( count, maxChapter - loadStartChapter + 1 );
				downloadList		= downloadList.GetRange( loadStartChapter, count );
			}

			totalDownloadCount	= 0;
			// The total counts only files in the kept buckets, after Shuffle has reordered each
			// one.
			for( int i=0; i<downloadList.Count; ++i )
			{
				downloadList[i]	= Shuffle( downloadList[i] );
				totalDownloadCount	+= downloadList[i].Count;
			}
			yield return StartCoroutine( LoadFiles( resourceRoot, downloadList ) );
			// Both failure paths save progress first so that the next run can resume; ErrorEnd may
			// also start a retry inside End.
			if( isError )
			{
				SetLoading();
				End( STATUS.ErrorEnd );
				yield break;
			}
			if( isFull )
			{
				SetLoading();
				End( STATUS.FullCapacity );
				yield break;
			}

			// Only a full run records latestVersion as installed and clears the pending state.
			if( isMinimumDownload )
			{
				// 最少データセットダウンロード時は完了を書き込まない
				SetLoading();
			}
			else
			{
				// 完了を書き込む
				ApplicationInfo.ResourceVersion					= latestVersion;
				ApplicationInfo.ResourceManagingSystemVersion	= BackDL.SystemVersion;
				ResetLoading();
			}

			ScenarioEngine.Debugger.Log( "resource version is", ApplicationInfo.ResourceVersion );
			ScenarioEngine.Debugger.Log( "loading resource version is", ApplicationInfo.LoadingResourceVersion );
			End( STATUS.Success );
		}

		// 単純に追加しているとコマンドの下にスクリプトファイルが大量に連なってしまうので、
		// スクリプトファイルだけを後ろに回しながら割合を調整しランダム感を出す
		private List<string> Shuffle( List<string> list )
		{
			// Splits names starting with "S" from the rest and emits them in rounds, with the
			// ratios as shares out of 10. Each round adds scripts until scriptCount reaches
			// scriptRatio × round, then resources until resourceCount reaches resourceRatio ×
			// round. For 3 scripts and 17 resources (1.5 and 8.5) the order is 2 scripts, 9
			// resources, 1 script, 8 resources, and each group keeps its original order.
			if( list == null || list.Count == 0 )
			{
				return list;
			}

			LinkedList<string> resources	= new LinkedList<string>();
			LinkedList<string> scripts		= new LinkedList<string>();

			foreach( var str in list )
			{
				if( str.IndexOf( "S" ) == 0 )
				{
					scripts.AddLast( str );
				}
				else
				{
					resources.AddLast( str );
				}
			}

			float scriptRatio	= ( float)scripts.Count / ( scripts.Count + resources.Count ) * 10.0f;
			float resourceRatio	= 10.0f - scriptRatio;

			int scriptCount		= 0;
			int resourceCount	= 0;
			int count			= 1;

			List<string> suffledList	= new List<string>();
			while( true )
			{
				if( scripts.Count > 0 && scriptRatio * count > scriptCount )
				{
					suffledList.Add( scripts.First.Value );
					scripts.RemoveFirst();
					scriptCount++;
					continue;
				}
				else
				{
					while( resources.Count > 0 )
					{
						if( resourceRatio * count <= resourceCount )
						{
							break;
						}
						suffledList.Add( resources.First.Value );
						resources.RemoveFirst();
						resourceCount++;
					}
				}
				count++;
				if( scripts.Count == 0 && resources.Count == 0 )
				{
					break;
				}
			}
			return suffledList;
		}

		private void End( STATUS st )
		{
			// Disposes and destroys the request and every writer whatever the outcome, then
			// retries after ErrorEnd when isAutoRetry is set.
			Status			= st;
			bForceDownload	= false;
			Destroy( request );
			for( int i=0; i<WWWthreads; ++i )
			{
				try
				{
					if( WLW[i] != null )
					{
						WLW[i].Dispose();
					}
					Destroy( WLW[i] );
				}
				catch( System.Exception e )
				{
					Debug.Log( "error on BackDL finished:" + e );
				}
			}
			WLW				= null;

			if( Status == STATUS.ErrorEnd && isAutoRetry ) 
			{
				// Integer halving: 6 threads retry with 3, then 1, and then 0 ends the chain, so a
				// default run gets at most two retries.
				int rebuildNum	= Mathf.FloorToInt( WWWthreads / 2 );
				if( rebuildNum == 0 )
				{
					return;
				}
				ScenarioEngine.Debugger.Log( "back dl retry. num of thread is", rebuildNum );
				DeviceConsole.Log( "back dl retry. num of thread is" + rebuildNum );
				TextVRAM.addText( "back dl retry. num of thread is" + rebuildNum );
				// bForceDownload was cleared above, so retries are never forced; start chapter 0
				// also turns isMinimumDownload off, while loadEndChapter is kept.
				StartDownload( Large, bForceDownload, rebuildNum, 0, loadEndChapter );
			}
		}

		public static bool haveMinimunDataSet()
		{
			if( ApplicationInfo.ResourceVersion != "0.0.0" )
			{
				// 最少データセットがある場合はtrue
				return true;
			}
			return false;
		}
		#region stabdby add threads function

		// Inc Decボタンで使われてる処理
		public void incThreadNum()
		{
			// Ignored while loading; otherwise it cycles through 1..10, wrapping from 10 to 1.
			if( Status == STATUS.Loading )
			{
				return;
			}
			WWWthreads++;
			if( WWWthreads > 10 )
			{
				WWWthreads = 1;
			}
		}
		// SetThreadButtonで使われてる処理
		public void SetThreadNum( int num )
		{
			if( Status == STATUS.Loading )
			{
				return;
			}
			DeviceConsole.Log( "http request number is " + num );
			setThreadNumLimitter( num );
		}

		private void setThreadNumLimitter( int num )
		{
			WWWthreads = num;
			if( WWWthreads > 10 )
			{
				WWWthreads = 10;
			}
			else if( WWWthreads <= 0 )
			{
				WWWthreads = 1;
			}
		}

		private string getEnableFilename( bool Large, string filename )
		{
			// Maps a server path to its cache name for the chosen size, and only names containing
			// ".unity3d" qualify. With Large, "large/x.unity3d" becomes "x.unity3d" and "base/..."
			// is rejected; without Large the roles swap. Other bundle paths pass unchanged, and an
			// empty result means skip.
			string largeFolder = "large/";
			string baseFolder = "base/";
			string unityEx = ".unity3d";
			var enableFilename = string.Empty;

			if( filename.IndexOf( unityEx ) >= 0 ) // ".unity3d"の文字列が含まれていればsetする
			{ // assetBundleのファイル名を抽出してenableにセットする
				if( Large )
				{
					if( filename.IndexOf( largeFolder ) == 0 )
					{
						enableFilename = filename.Substring( largeFolder.Length );
					}
					else if( filename.IndexOf( baseFolder ) == 0 )
					{
						enableFilename = string.Empty;
					}
					else
					{
						enableFilename = filename;
					}
				}
				else
				{ // Normal
					if( filename.IndexOf( largeFolder ) == 0 )
					{
						enableFilename = string.Empty;
					}
					else if( filename.IndexOf( baseFolder ) == 0 )
					{
						enableFilename = filename.Substring( baseFolder.Length );
					}
					else
					{
						enableFilename = filename;
					}
				}
			}
			return enableFilename;
		}

		private string getLoadFilenameByEnableFilename( bool Large, string filename )
		{
			// Reverses getEnableFilename for names under "Image/" by prefixing "large/" or
			// "base/", e.g. "Image/a.unity3d" becomes "base/Image/a.unity3d" when not Large; other
			// names are used as they are.
			string imageFolder = "Image/";
			string largeFolder = "large/";
			string baseFolder = "base/";
			var loadFilename = string.Empty;

			loadFilename = filename;
			if( filename.IndexOf( imageFolder ) == 0 )
			{
				// 書き出し先がLargeかNormalかで変わる
				if( Large )
				{
					loadFilename = largeFolder + loadFilename;
				}
				else
				{
					loadFilename = baseFolder + loadFilename;
				}
			}
			return loadFilename;
		}

		public void ResetBackDL()
		{
			gameObject.AddComponent<ResetBackDL>();
		}

		#endregion

		#region OldCacheDeleter

		/// <summary>
		/// 古いデータセットがさし込まれていた場合は消す
		/// </summary>
		public static void DeleteOldCache()
		{
			// Removes the contents of the old cache root but not the root itself; in each group
			// the first failed deletion silently skips the rest.
			string folderPath = cacheOldPath;
			if( string.IsNullOrEmpty( folderPath ) ||
				!System.IO.Directory.Exists( folderPath ) )
			{
				// no folder path
				return;
			}
			System.IO.DirectoryInfo rootDir = new System.IO.DirectoryInfo( folderPath );
			System.IO.DirectoryInfo[] dirs = rootDir.GetDirectories();
			if( dirs.Length > 0 )
			{
				try
				{
					foreach( System.IO.DirectoryInfo dir in dirs )
					{
						System.IO.Directory.Delete( dir.FullName, true );
					}
				}
				catch
				{
				}
			}
			
			System.IO.FileInfo[] files = rootDir.GetFiles();
			if( files.Length > 0 )
			{
				try
				{
					foreach( System.IO.FileInfo file in files )
					{
						System.IO.File.Delete( file.FullName );
					}
				}
				catch
				{
				}
			}
		}
		#endregion
	}
}
