/*
 * Sends the user_regist request and sets isRegisted when the error type is Non or ResourceVersion;
 * any other error leaves it false, as set in Awake. Returned data is applied through the inherited
 * ParseJSON whatever the outcome, and both the flag and the error type are logged.
 */
using Obnedor;
using System.Collections;
using UnityEngine;

/// <summary>
/// ユーザー登録API
/// </summary>
public class APICallUserRegist : APICallMainStatus
{
  public bool isRegisted { get; private set; }
  public MFRequest req;
  private void Awake()
  {
    isRegisted = false;
  }
	
  public override IEnumerator Call()
  {
    req = MFRequest.AttachRequest(this.gameObject);
    req.ignoreAutoReactionErrorType = MFRequestErrorType.ResourceVersion;


    string param = string.Empty;

    yield return StartCoroutine(req.StartRequest("user_regist", param));

    if (req.requestData.errorType == MFRequestErrorType.Non)
    { // 通信正常
      isRegisted = true;
    }
    else if(req.requestData.errorType == MFRequestErrorType.ResourceVersion)
    {// リソースバージョンエラー
      isRegisted = true;
    }

    if (req.requestData.data != null)
    {
      yield return StartCoroutine(ParseJSON(ObnedorTools.ToSimpleDictionary(req.requestData.data)));
    }
    Debug.Log("[NetWork] UserRegist : " + isRegisted);
    Debug.Log("[NetWork] errorType : " + req.requestData.errorType);
  }
}
