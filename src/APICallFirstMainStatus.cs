/*
 * Runs the first main_status request of a session and sorts the outcome into a ResponseType that
 * callers read after the coroutine ends. The network error types are put in
 * ignoreAutoReactionErrorType so that this class classifies them itself. When a user ID is saved,
 * the queue, the save data and the device name are sent. Any returned data is then applied through
 * the inherited ParseJSON.
 */
using Obnedor;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 初回MainStatus
/// </summary>
public class APICallFirstMainStatus : APICallMainStatus
{
  public enum ResponseType
  {
    NoResponse,
    NoRegist,
    Registed,
    SystemNetworkError,
    NetworkError,
    ResourceVersionError,

  }
  public APICallFirstMainStatus.ResponseType responseType { get; private set; }

  public MFRequest req;
  private void Awake()
  {
  }
  
  public override IEnumerator Call()
  {
    req = MFRequest.AttachRequest(this.gameObject);
    req.ignoreAutoReactionErrorType = NetworkError;


    string param = string.Empty;
    // A zero user ID sends an empty parameter string, so nothing local is uploaded before the
    // server reports registration.
    if (dataManager.systemSaveData.UserID != 0)
    {
      param = AddQueueParam(param);
      param = AddSaveDataParam(param);
      param += CreateDeviceNameParam();
    }

    yield return StartCoroutine(req.StartRequest("main_status", param));

    // The checks run in order and the first match wins, and an error type that matches none of
    // them leaves NoResponse. For example, errorType Non with null data gives NoRegist.
    responseType = ResponseType.NoResponse;
    if ((req.requestData.errorType & NetworkError) != 0)
    {
      responseType = ResponseType.NetworkError;
    }
    else if (req.requestData.errorType == MFRequestErrorType.Non)
    {// 通信正常
      if (req.requestData.data != null)
      {// データあり
        responseType = ResponseType.Registed;
      }
      else
      {// ステータスも正常かつ、データがない
        responseType = ResponseType.NoRegist;
      }
    }
    else if (req.requestData.responseCode == "2000" && req.requestData.data == null)
    {// 何らかエラーで：ただし、データがない。（未登録ユーザー扱い）
      responseType = ResponseType.NoRegist;
    }
    else if (req.requestData.errorType == MFRequestErrorType.ResourceVersion)
    {// リソースバージョンエラー
      responseType = ResponseType.ResourceVersionError;
    }
    else if ((req.requestData.errorType & SystemError) != 0)
    {
      responseType = ResponseType.SystemNetworkError;
    }

    if (req.requestData.data != null)
    {
      yield return StartCoroutine(ParseJSON(ObnedorTools.ToSimpleDictionary(req.requestData.data)));
    }
    Debug.Log("[NetWork]Check User State : " + responseType);
  }
}
