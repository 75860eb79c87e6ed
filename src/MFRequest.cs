/*
 * Sends one named request to the game server as a Unity component, retries it and reports the
 * outcome through static events. StartRequest runs SendRequestInternal once per attempt. Each
 * attempt builds a POST with createWWW and createURI, waits for it, and parses the body with
 * ExtractJSON into a fresh MFRequestData. Error bits then choose whether the retry loop resends.
 * Update times out stalled attempts through AbortRequest. The static BaseURL getter, Init and the
 * long-polling URL share process-wide state that every instance reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Obnedor;
using Obnedor.MobaFrameworkUnity;
using UnityEngine;

using Obnedor.MiniJSON;

public class MFRequest : MonoBehaviour
{
	/* member variables */
	public WWW www{get; private set;}
	/// <summary>
	/// Replaced with a new instance at the start of every attempt, so error bits and parsed fields
	/// never carry over from one retry to the next.
	/// </summary>
	public MFRequestData requestData{ get; private set; }
	public State state{ get; private set; }
	/// <summary>
	/// Seconds spent in Prepared or Connecting during the current attempt; ChangeState resets it on
	/// entering Prepared and Update compares it with the 60-second limit.
	/// </summary>
	public float connectionTime { get; private set;}
	/// <summary>
	/// Reset to 0 by StartRequest; set to MaxRetryCount when no base URL is known, so that the
	/// Http/NotConnect retry branch gives up at once.
	/// </summary>
	public int retryCount{ get; private set; }
	public ConnectionMode connectionMode{ get; private set; }

	/// <summary>
	/// Bitmask that DefaultErrorReaction removes before deciding whether to raise OnError; it does
	/// not affect retries.
	/// </summary>
	public MFRequestErrorType ignoreAutoReactionErrorType;
	/// <summary>
	/// Read on every pass of the retry loop, so clearing it during a RetryWait stops further
	/// attempts.
	/// </summary>
	public bool isAutoRetry = true;
	/// <summary>
	/// Shared by all instances; once it is true, Init never registers framework sites again.
	/// </summary>
	private static bool isNetworkInitialized = false;

	/* static variables */
	private static string _BaseURL = string.Empty;
	/// <summary>
	/// Accumulated by every instance's Update; the BaseURL getter re-runs setup only after this
	/// exceeds DefaultTimeOutSeconds, then resets it to zero.
	/// </summary>
	private static float _BaseURLGetInterval = 0.0f;


	/// <summary>
	/// Cached long-polling URL; an empty value is rebuilt on the next read.
	/// </summary>
	private static string _LongPollingBaseURL = null;


	/// <summary>
	/// Request codes whose request URL and response text are not logged.
	/// </summary>
	public static List<string> debugLogSkipCode = new List<string>();

	/// <summary>
	/// Receives every response body that parses as a JSON object, before the required-key check, so
	/// it also sees responses later flagged InvalidJSON.
	/// </summary>
	public static event OnRequestHook onRequestHook = null;
	public delegate void OnRequestHook(Dictionary<string, object> json);


	/// <summary>
	/// Overwritten from each parsed response that is not in maintenance; a missing or non-string
	/// field leaves null here.
	/// </summary>
	public static string LastAppVersionResult = ResponseOK;
	public static string LastResourceVersionResult = ResponseOK;
	public static string LastMemberId = string.Empty;

	/* constants */
	public const float DefaultTimeOutSeconds = 10.0f;
	/// <summary>
	/// Compared with app_version_result; a value of "ng" flags the attempt as AppVersion.
	/// </summary>
	public const string ResponseNG = "ng";
	public const string ResponseOK = "ok";

	/* const keys */
	private const string MaintenanceKey = "maintenance";
	private const string MemberIdKey = "member_id";
	private const string AppVersionResultKey = "app_version_result";
	private const string ResourceVersionResultKey = "app_resource_result";
	private const string ResponseKey = "response";
	private const string RequestKey = "request";
	private const string DataKey = "data";
	/// <summary>
	/// Counting the first send, a request makes at most six sends, and each retry waits RetryWait
	/// (0.5 seconds) first.
	/// </summary>
	private const int MaxRetryCount = 5;
	private const float RetryWait = 0.5f;
	private const float TimeOutNormal = 60.0f; /* TimeOut時間 60秒 */
	private const float TimeOutLongPoll = 60.0f; /* TimeOut時間 60秒（30秒+α）*/

	private const string app_ver_parm = "&current_appversion=";
	private const string res_ver_parm = "&current_resource_version=";
	private const string platform_parm = "&platform_id=";
	private const string maintenance_parm = "&maintenance_mode";

	/* ignoreAutoReactionErrorType
	 * 
	 * 自動エラー反応(autoReaction)を抑止するエラーフラグを定義します
	 */
	
	#region Statics
	public static bool isConnected 
	{
		// Reading this goes through the BaseURL getter and can therefore trigger
		// re-initialization; it is true exactly when a non-empty base URL is known.
		get {
			if (string.IsNullOrEmpty(BaseURL)) {
				return false;
			}
			return true;
		}
		private set {
		}
	}


	/// <summary>
	/// BaseURLを返します、初期化していない場合は初期化します
	/// </summary>
	public static string BaseURL
	{
		get {
			DeviceConsole.Log("-OZ-:get BaseURL (now "+_BaseURL+" )");
			// The interval is reset before setup because Init reads BaseURL again through
			// isConnected; with the interval back at zero, that nested read skips this block
			// instead of re-entering it.
			if( string.IsNullOrEmpty(_BaseURL) && _BaseURLGetInterval > DefaultTimeOutSeconds ) {
				_BaseURLGetInterval = 0.0f;
				DeviceConsole.Log("-OZ-:get BaseURL init +++++++++++++++++++");
				MobaFrameWorkConnection mbconn = CommonManager.GetInstance().GetOptionManager<MobaFrameWorkConnection>();
				// mbconn.init stores any host path it obtains through the BaseURL setter, so
				// _BaseURL can already be filled when Init runs.
				mbconn.init();
				Init();
			}
			return _BaseURL;
		}

		set {
			DeviceConsole.Log("set BaseURL "+value+" ------------------------------------");
			// Null or empty values are ignored, so the setter never clears a known base URL; a
			// non-empty value is also pushed into the framework as its base host path.
			if( !string.IsNullOrEmpty(value) ) {
				_BaseURL = value;
			    Obnedor.MobaFramework.SetBaseHostpath( value );
			}
		}
	}

	/// <summary>
	/// phpが含まれるURLを返します
	/// </summary>
	public static string ServerPhpURL
	{
		get {
			string url = string.Empty;
			// Read fresh from UniLibSettings on every access; the setter discards its value.
			url = Obnedor.UniLib.ScriptableSingletonBase<Obnedor.UniLib.UniLibSettings>.GetInstance().ProductionURL;
			DeviceConsole.Log("-OZ-: get ServerPhpURL "+url);
			return url;
		}
		set {
		}
	}

	/// <summary>
	/// APIサーバのベースURLを返します
	/// </summary>
	public static string LongPollingBaseURL
	{
		get {
			if(string.IsNullOrEmpty(_LongPollingBaseURL)){
				string url = string.Empty;
				// With no base URL the result is empty, and because the cache check uses
				// IsNullOrEmpty it is rebuilt on a later read.
				if (!isConnected) {
					url = string.Empty;
				} else {
					string[] urls = BaseURL.Substring("http://".Length).Split('/');
					url = "http://" + urls [0] + ":8080";
					for (int i = 1; i < urls.Length; i++) {
						url += "/" + urls [i];
					}
				}
				_LongPollingBaseURL = url;
			}
			return _LongPollingBaseURL;
		}
	}

	private static void Init()
	{
		// Registration needs a framework host path and a known base URL, and it adds both the
		// normal URL and the port-8080 long-polling URL.
		if (!isNetworkInitialized && Obnedor.MobaFramework.SetupBaseHostpath() && isConnected) {
			Obnedor.MobaFramework.AddFrameworkSite(BaseURL);
			Obnedor.MobaFramework.AddFrameworkSite(LongPollingBaseURL);
			isNetworkInitialized = true;
		}
	}

	#endregion

	#region Mono
	private void Awake()
	{
		Init();
		state = State.Non;
	}

	private void Update()
	{
		// Runs every frame in any state and feeds the BaseURL setup throttle.
		_BaseURLGetInterval = _BaseURLGetInterval + Time.deltaTime;
		if (state == MFRequest.State.Connecting || state == MFRequest.State.Prepared) {
			connectionTime += Time.deltaTime;
			float timeOutTime;
			// Every mode resolves to 60 seconds, since TimeOutNormal and TimeOutLongPoll are
			// equal.
			if( connectionMode == ConnectionMode.Normal ) {
				timeOutTime = TimeOutNormal;
			} else if(connectionMode == ConnectionMode.Maintenance) {
				timeOutTime = TimeOutNormal;
			} else if(connectionMode == ConnectionMode.LongPolling) {
				timeOutTime = TimeOutLongPoll;
			} else {
				timeOutTime = TimeOutNormal;
			}
			
			// A timed-out attempt is aborted and also flagged Http, so the retry loop treats it
			// like a transport failure; SendRequestInternal sees the Aborted state after its yield
			// and stops.
			if (connectionTime > timeOutTime) {
				DeviceConsole.Log("-OZ-:TimeOut Request"+requestData.requestCode);
				AbortRequest();
				AddErrorType( MFRequestErrorType.Http );
			}
		}
	}

	#endregion

	#region Request External Methods
	/// <summary>
	/// Must be run with StartCoroutine. It forces Maintenance mode when DataManager reports
	/// maintenance, sends, and retries while errors allow. Afterwards OnError may be raised and
	/// then OnReactionByResponse.
	/// </summary>
	public IEnumerator StartRequest(string request_code, string request_parm = "", ConnectionMode mode = ConnectionMode.Normal)
	{		
		DeviceConsole.Log("-OZ-:MFRequest StartRequest");
		CommonManager commonManager = CommonManager.GetInstance();
		Obnedor.DataManager dataManager = Obnedor.DataManager.GetDataManager();
		

		if(dataManager.isMaintenanceMode() == true){
			mode = MFRequest.ConnectionMode.Maintenance;
		}

		connectionMode = mode;
		retryCount = 0;
		yield return StartCoroutine( SendRequestInternal(request_code, request_parm, mode) );
		DeviceConsole.Log("-OZ-:MFRequest SendRequestInternal out");

		// Only SunServer, Http and NotConnect are retried; Maintenance, AppVersion, Abort alone
		// and non-success response codes go straight to the reactions.
		if( 
		    (requestData.errorType & MFRequestErrorType.SunServer) != MFRequestErrorType.Non ||
		    (requestData.errorType & MFRequestErrorType.Http) != MFRequestErrorType.Non ||
		    (requestData.errorType & MFRequestErrorType.NotConnect) != MFRequestErrorType.Non ) {
			DeviceConsole.Log("-OZ-:MFRequest autoRetry");
			// After a successful retry the new requestData has no error bits, so the loop ends
			// through the final else branch.
			while( isAutoRetry ) {
				// SunServer is checked first, so an attempt carrying both SunServer and Http
				// follows the canResend rule. Example: code "5000" gives canResend false and the
				// loop exits, while a code starting with "4" retries until retryCount reaches 5.
				// isWait is always false, so the count is the only limit.
				if( (requestData.errorType & MFRequestErrorType.SunServer) != MFRequestErrorType.Non ) {
					if( requestData.responseCode.canResend && (retryCount < MaxRetryCount || requestData.responseCode.isWait )) {
						yield return new WaitForSeconds( RetryWait );
						retryCount++;
						yield return StartCoroutine( SendRequestInternal(request_code, request_parm, mode) );
						DeviceConsole.Log("-OZ-:MFRequest SendRequestInternal out");
						continue;
					}
					DeviceConsole.Log("-OZ-:MFRequest autoRetry out 1");
					break;
				}else if(
					(requestData.errorType & MFRequestErrorType.Http) != MFRequestErrorType.Non ||
					(requestData.errorType & MFRequestErrorType.NotConnect) != MFRequestErrorType.Non) {
					// Example: retryCount counts up from 0, and the failure that finds it at 5
					// (the sixth send) ends the loop.
					if( retryCount < MaxRetryCount ) {
					    yield return new WaitForSeconds( RetryWait );
						retryCount++;
					    yield return StartCoroutine( SendRequestInternal(request_code, request_parm, mode) );
						DeviceConsole.Log("-OZ-:MFRequest SendRequestInternal out");
					} else {
						DeviceConsole.Log("-OZ-:MFRequest autoRetry out 2");
						break;
					}
				} else {
					DeviceConsole.Log("-OZ-:MFRequest autoRetry out 3");
					break;
				}
			}
		
		}

		DeviceConsole.Log("-OZ-:MFRequest DefaultErrorReaction ...");
		// Runs once per StartRequest, after all retries, and looks only at the last attempt's
		// error bits.
		DefaultErrorReaction();
		// Raised for successes and for most errors, including ones already sent to OnError; only
		// an InvalidJSON flag suppresses it.
		if ((requestData.errorType & MFRequestErrorType.InvalidJSON) != MFRequestErrorType.InvalidJSON) {
			DeviceConsole.Log("-OZ-:MFRequest OnReactionByResponse ...");
			if(OnReactionByResponse != null) {
				OnReactionByResponse(this);
			}
		}
	}

	/// <summary>
	/// Every branch raises OnError the same way, so the chain raises it once when any of the seven
	/// listed bits survives the mask; Abort alone raises nothing. Example: errorType Http|Abort
	/// with ignoreAutoReactionErrorType Http leaves only Abort, so OnError is not raised.
	/// </summary>
	private void DefaultErrorReaction()
	{
		/* ignoreAutoReactionErrorType */
		MFRequestErrorType type = requestData.errorType & ~ignoreAutoReactionErrorType;

		/* 上から優先して、反応します */
		if ((type & MFRequestErrorType.Maintenance) != MFRequestErrorType.Non) {
			if (OnError != null) {
				OnError (this);
			}
		} else if ((type & MFRequestErrorType.AppVersion) != MFRequestErrorType.Non) {
			if (OnError != null) {
				OnError (this);
			}
		} else if ((type & MFRequestErrorType.ResourceVersion) != MFRequestErrorType.Non) {
			if (OnError != null) {
				OnError (this);
			}
		} else if ((type & MFRequestErrorType.Http) != MFRequestErrorType.Non) {
			if (OnError != null) {
				OnError (this);
			}
		} else if ((type & MFRequestErrorType.SunServer) != MFRequestErrorType.Non) {
			if (OnError != null) {
				OnError (this);
			}
		} else if ((type & MFRequestErrorType.NotConnect) != MFRequestErrorType.Non) {
			if (OnError != null) {
				OnError (this);
			}
		} else if ((type & MFRequestErrorType.InvalidJSON) != MFRequestErrorType.Non) {
			if (OnError != null) {
				OnError (this);
			}
		}
	}


	/// <summary>
	/// Performs one send. It ends in Error, Aborted or Recived, adding error bits along the way;
	/// the checks run in order and the first one that fails decides the outcome.
	/// </summary>
	private IEnumerator SendRequestInternal(string request_code, string request_parm, ConnectionMode mode)
	{
		requestData = new MFRequestData();
		
		// Entering Prepared resets connectionTime, so the timeout in Update covers each attempt
		// separately.
		ChangeState( State.Prepared );
		
		DeviceConsole.Log("-OZ-:SendRequestInternal");
		// ネットワークの接続を確認する
		if( Application.internetReachability == NetworkReachability.NotReachable ) {
			// retryCount is left unchanged here, so a device that is offline is still retried.
			AddErrorType( MFRequestErrorType.NotConnect );
			ChangeState( State.Error );
			DeviceConsole.Log("-OZ-:Network Not Connected");
			yield break;
		}
		if (!isConnected) {
			AddErrorType( MFRequestErrorType.NotConnect );
			ChangeState( State.Error );
			DeviceConsole.Log("-OZ-:Network can not Connect");
			retryCount = MaxRetryCount;
			yield break;
		}
		DeviceConsole.Log("-OZ-:SendRequestInternal createWWW");
		// request_parm ends up only in the POST body; see createWWW.
		www = createWWW( request_code, request_parm, mode );

		if(!debugLogSkipCode.Contains(request_code)) {
			Debug.Log ("-OZ-:Request : " + www.url);
		}

		ChangeState( State.Connecting );
		yield return www;
		
		DeviceConsole.Log("-OZ-:SendRequestInternal createWWW out");

		// The timeout in Update may have aborted the attempt while it waited, and AbortRequest has
		// already set the error bits.
		if( state == State.Aborted ) {
			yield break;
		}

		if(!string.IsNullOrEmpty(www.error)) {
			AddErrorType( MFRequestErrorType.Http );
			requestData.errorMessage = www.error;
			ChangeState( State.Error );
			DeviceConsole.Log("-OZ-:url : " + www.url + "error : " + www.error);
			yield break;
		}

		// An empty body counts as Http, so it is retried like a transport failure.
		if(string.IsNullOrEmpty(www.text)) {
			AddErrorType( MFRequestErrorType.Http );
			requestData.errorMessage = "empty response";
			ChangeState( State.Error );
			DeviceConsole.Log("-OZ-:url : " + www.url + "error:empty response" );
			yield break;
		}
		
		if(!debugLogSkipCode.Contains(request_code)) {
			DeviceConsole.Log ("-OZ-:Response["+request_code+"]: " + www.text);
		}
		
		DeviceConsole.Log("-OZ-:validate JSON");
		// ExtractJSON adds InvalidJSON itself on a parse failure or missing keys; the else branch
		// also adds SunServer, which makes the retry loop resend.
		if( ExtractJSON(www.text) ) {

			// Maintenance is checked before versions and the response code, and the Last* statics
			// are not updated for a maintenance response.
			if(requestData.maintenanceMode != 0) {
				AddErrorType( MFRequestErrorType.Maintenance );
				requestData.errorMessage = requestData.maintenanceMessage;
				ChangeState( State.Error );
				DeviceConsole.Log("-OZ-:requestData.maintenanceMode");
				yield break;
			}

			LastAppVersionResult = requestData.appVersionResult;
			LastResourceVersionResult = requestData.resourceVersionResult;
			LastMemberId = requestData.memberId;
			// The marker is appended to any server message; with no message, errorMessage becomes
			// just the marker.
			if (requestData.appVersionResult == ResponseNG) {
				AddErrorType( MFRequestErrorType.AppVersion );
				requestData.errorMessage += "AppVersionError";
				ChangeState( State.Error );
				DeviceConsole.Log("-OZ-:requestData.appVersionResult == ResponseNG");
				yield break;
			}

			// サーバからのステータスコードが2,4,5と返ってくるのかな？
			if (!requestData.responseCode.isSuccess) {
				
				// A non-success code sets state Error without any error bit, so it is neither
				// retried nor sent to OnError; OnReactionByResponse handlers see it through state
				// and responseCode. A server message is kept unless data is a string.
				if (requestData.data is string) {
					requestData.errorMessage = string.Format ("{0}:{1}", requestData.responseCode, requestData.data as string);
				} else if (string.IsNullOrEmpty (requestData.errorMessage)) {
					requestData.errorMessage = (string)requestData.responseCode;
				}
				ChangeState( State.Error );
				DeviceConsole.Log("-OZ-:!requestData.responseCode.isSuccess");
				yield break;
			}

			// リターン値のバリデーションが通り、成功レスポンスが返ってきた場合のみ、Recivedになる
			if (requestData.errorType == MFRequestErrorType.Non) {
				// Recived requires both a success code and no error bits.
				ChangeState (State.Recived);
				DeviceConsole.Log("-OZ-:requestData.errorType == MFRequestErrorType.Non");
			}
		} else {
			AddErrorType( MFRequestErrorType.SunServer );
			ChangeState( State.Error );
			DeviceConsole.Log("-OZ-:Invalid JSON");
		}
	}
	#endregion

	// リクエストを中断する
	public bool AbortRequest()
	{
		// リクエストが終了していたらfalseを返す
		if( www != null && www.isDone ) {
			return false;
		}
		// With no WWW yet, for example while still Prepared, the attempt is still marked Aborted
		// and true is returned.
		ChangeState( State.Aborted );
		if( www != null ) {
			www.Dispose();
			www = null;
		}
		AddErrorType( MFRequestErrorType.Abort );
		return true;
	}
	
	/// <summary>
	/// JSONを抽出し、MFRequestDataにfillします
	/// </summary>
	/// <returns><c>true</c> if valid json; otherwise, <c>false</c>.</returns>
	private bool ExtractJSON(string json_text)
	{
		// Tracks whether the required keys request and response were present; code 5103 and a
		// maintenance object set it back to true.
		bool resultFlag = true;
		Dictionary<string,object> json = null;
		try{
			json = Json.Deserialize(json_text) as Dictionary<string, object>;
		} catch (Exception e) {
			// After a parse exception responseCode keeps its default null code, so canResend is
			// true and the SunServer branch retries.
			requestData.errorMessage = "Invlid JSON : Parse Failed " + e.Message +" ;;";
			AddErrorType(MFRequestErrorType.InvalidJSON);
			return false;
		}

		// A body that parses to null or to something other than a JSON object lands here.
		if(json == null) {
			DeviceConsole.Log("-OZ-:json == null");
			AddErrorType( MFRequestErrorType.SunServer );
			AddErrorType( MFRequestErrorType.InvalidJSON );
			return false;
		}

		if(json.ContainsKey(MemberIdKey)) {
			// The as-cast leaves null for a value that is not a string.
			requestData.memberId = json[MemberIdKey] as string;
		}

		if(json.ContainsKey(AppVersionResultKey)) {
			requestData.appVersionResult = json[AppVersionResultKey] as string;
		}

		if(json.ContainsKey(ResourceVersionResultKey)) {
			requestData.resourceVersionResult = json[ResourceVersionResultKey] as string;
		}

		if(json.ContainsKey(RequestKey)) {
			requestData.requestCode = json[RequestKey] as string;
		} else {
			resultFlag = false;
		}

		if(json.ContainsKey(ResponseKey)) {
			requestData.responseCode = new MFResponseCode(json[ResponseKey] as string );
		} else {
			resultFlag = false;
		}

		if(json.ContainsKey(DataKey)) {
			requestData.data = json[DataKey];
		}

		// A top-level message replaces any errorMessage set earlier in this attempt.
		if(json.ContainsKey("message")) {
			requestData.errorMessage = json["message"] as string;
			DeviceConsole.Log("-OZ-:get message "+requestData.errorMessage);
		}else{
			DeviceConsole.Log("-OZ-:not get message");
		}

		// These comparisons use the MFResponseCode-to-string operator, so a missing response key
		// (null code) matches none of them.
		if(requestData.responseCode == "5000" ||
		   requestData.responseCode == "5001" ||
		   requestData.responseCode == "5102" ||
		   requestData.responseCode == "5103" ||
		   requestData.responseCode == "5104" ||
		   requestData.responseCode == "4110" ||
		   requestData.responseCode == "4111" ||
		   requestData.responseCode == "4114" ||
		   requestData.responseCode == "4116") {
				requestData.needStopApp = true;

				// A response with code 5103 is treated as maintenance with an empty message and
				// counts as valid even without a request key.
				if(requestData.responseCode == "5103") {
					requestData.maintenanceMode = 1;
					requestData.maintenanceMessage = string.Empty;
					resultFlag = true;
				}

		}
	
		// Read after the 5103 handling, so its mode and message override those values: response
		// "5103" with maintenance {"mode":0} ends with maintenanceMode 0 and is not flagged
		// Maintenance. Its presence alone also makes the response valid.
		if(json.ContainsKey(MaintenanceKey)) {
			Dictionary<string, object> maintenance = json[MaintenanceKey] as Dictionary<string, object>;
			if(maintenance.ContainsKey("mode")) {
				requestData.maintenanceMode = ObnedorTools.ToInt(maintenance["mode"]);
			}
			if(maintenance.ContainsKey("message")) {
				requestData.maintenanceMessage = maintenance["message"].ToString();
			}
			resultFlag = true;
		}

		// Raised for every parsed object, before the validity flag is applied.
		if(onRequestHook != null) {
			onRequestHook(json);
		}

		if( !resultFlag ) {
			requestData.errorMessage = "Invlid JSON";
			AddErrorType( MFRequestErrorType.InvalidJSON );
		}
		return resultFlag;
	}

	private void ChangeState(State next_state)
	{
		// Repeating the current state does nothing, so connectionTime resets only on a real
		// transition into Prepared.
		if (next_state == state) {
			return;
		}
		state = next_state;
		if (state == MFRequest.State.Prepared) {
			connectionTime = 0.0f;
		}
	}

    #region Events
    
	/// <summary>
	/// リクエストを処理した結果、エラーになった場合のイベント
	/// </summary>
	public static event Action<MFRequest> OnError;

	/// <summary>
	/// リクエストを処理し、リアクションが返された場合のイベント
	/// </summary>
	public static event Action<MFRequest> OnReactionByResponse;

	#endregion


	#region static methods

	/// <summary>
	/// The new component's Awake runs Init and sets state Non; the caller then runs StartRequest on
	/// it as a coroutine.
	/// </summary>
	public static MFRequest AttachRequest(GameObject go)
	{
		return go.AddComponent<MFRequest>();
	}

	/// <summary>
	/// Bits only accumulate; the next attempt's new MFRequestData is what clears them.
	/// </summary>
	void AddErrorType(MFRequestErrorType type)
	{
		requestData.errorType |= type;
	}

	public static WWW createWWW(string request_code, string parmString, ConnectionMode mode = MFRequest.ConnectionMode.Normal)
	{
		// The framework supplies headers as a JSON string, which is flattened into a string map;
		// values that are not strings become null.
		string headerJson = MobaFramework.MakeHeaders ();
		WWW www = null;
		Dictionary<string,string> headers = new Dictionary<string, string>();
		if(headerJson != null) {
			Dictionary<string,object> json = Json.Deserialize(headerJson) as Dictionary<string, object>;
			if(json == null) {
				Debug.LogError("-OZ-: header json deserialize failed");
			} else {
				foreach(System.Collections.Generic.KeyValuePair<string, object> _kvp in json) {
					headers[_kvp.Key] = _kvp.Value as string;
					Debug.Log("headers: [" + _kvp.Key + "] " + headers[_kvp.Key]);
				}
			}
		}

		// Example: code "x" with params "&a=1" gives the body "f=x&a=1" as UTF-8; passing a body
		// makes WWW send a POST.
		var form = string.Format("f={0}{1}", request_code, parmString);
		var bytes = System.Text.Encoding.UTF8.GetBytes(form);
		string uri = string.Empty;

		// Clearing parmString keeps the request parameters out of the URL, which carries only f
		// and the common version and platform parameters.
		parmString = string.Empty;
		uri = createURI (request_code, parmString, mode);
		www = new WWW( uri, bytes, headers );
		
		return www;
	}
	
	public static string createURI(string request_code, string parmString, ConnectionMode mode = MFRequest.ConnectionMode.Normal)
	{
		// Normal and Maintenance both use BaseURL; any other mode uses the port-8080 long-polling
		// URL.
		if (mode == ConnectionMode.Normal) {
			return string.Format ("{0}/index.php?f={1}{2}{3}", BaseURL, request_code, parmString, createCommonParm(mode));
		} else if(mode == ConnectionMode.Maintenance) {
			return string.Format ("{0}/index.php?f={1}{2}{3}", BaseURL, request_code, parmString, createCommonParm(mode));
		} else {
			return string.Format ("{0}/index.php?f={1}{2}{3}", LongPollingBaseURL, request_code, parmString, createCommonParm(mode));
		}
	}

	/// <summary>
	/// Same routing as the shorter overload, with opensocial_viewer_id placed before the extra
	/// parameters.
	/// </summary>
	public static string createURI(string request_code, string opensocial_id, string parmString, ConnectionMode mode = MFRequest.ConnectionMode.Normal)
	{
		if (mode == ConnectionMode.Normal) {
			return string.Format ("{0}/index.php?f={1}&opensocial_viewer_id={2}{3}{4}", BaseURL, request_code, opensocial_id, parmString, createCommonParm(mode));
		} else if(mode == ConnectionMode.Maintenance) {
			return string.Format ("{0}/index.php?f={1}&opensocial_viewer_id={2}{3}{4}", BaseURL, request_code, opensocial_id, parmString, createCommonParm(mode));
		} else {
			return string.Format ("{0}/index.php?f={1}&opensocial_viewer_id={2}{3}{4}", LongPollingBaseURL, request_code, opensocial_id, parmString, createCommonParm(mode));
		}
	}

	private static string createCommonParm(ConnectionMode mode = ConnectionMode.Normal)
	{
		// Maintenance appends a bare maintenance_mode flag with no value.
		if (mode == ConnectionMode.Maintenance) {
			return app_ver_parm + ApplicationInfo.AppVersion +
				res_ver_parm + ApplicationInfo.ResourceVersion +
					platform_parm + ApplicationInfo.PlatformID + 
					maintenance_parm;
		} else {
			return app_ver_parm + ApplicationInfo.AppVersion +
				res_ver_parm + ApplicationInfo.ResourceVersion +
					platform_parm + ApplicationInfo.PlatformID;
		}
	}
	#endregion
	
	#region enum

	/// <summary>
	/// An attempt normally moves Non, Prepared, Connecting, then Recived or Error; Error can also
	/// follow Prepared directly, and Aborted comes from the timeout or AbortRequest.
	/// </summary>
	public enum State
	{
		Non,
		Prepared,
		Connecting,
		Recived,
		Aborted,
		Error,
	}


	public enum ConnectionMode
	{
		Normal,
		LongPolling,
		Maintenance,
	}

	#endregion
}
