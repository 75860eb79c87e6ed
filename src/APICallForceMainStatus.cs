/*
 * Sends main_status with the same parameters as the first-status call, but treats ResourceVersion
 * as a normal response, so a resource mismatch still yields Registed or NoRegist. Only
 * ResourceVersion is put in ignoreAutoReactionErrorType here, whereas the first-status call puts
 * the network mask there.
 */
using Obnedor;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 次の初回スタート時反映させる為のMainStatus
/// </summary>
public class APICallForceMainStatus : APICallMainStatus
{
  public enum ResponseType
  {
    NoResponse,
    NoRegist,
    Registed,
    SystemNetworkError,
    NetworkError
  }

  public APICallForceMainStatus.ResponseType responseType { get; private set; }

  private void Awake()
  {
  }
	
  public override IEnumerator Call()
  {
    MFRequest req = MFRequest.AttachRequest(this.gameObject);
    req.ignoreAutoReactionErrorType = MFRequestErrorType.ResourceVersion;

    string param = string.Empty;
    if (dataManager.systemSaveData.UserID != 0)
    {
      param = AddQueueParam(param);
      param = AddSaveDataParam(param);
      param += CreateDeviceNameParam();
    }
    
    yield return StartCoroutine(req.StartRequest("main_status", param));

    // responseType is not reset before these checks, so an error type that matches no branch keeps
    // the value from an earlier call on the same component, or NoResponse on the first call.
    if ((req.requestData.errorType & NetworkError) != 0)
    {
      responseType = ResponseType.NetworkError;
    }
    else if (req.requestData.errorType == MFRequestErrorType.Non || req.requestData.errorType == MFRequestErrorType.ResourceVersion)
    { // 通信正常
      if(req.requestData.data != null)
      {// データあり
        responseType = ResponseType.Registed;
      }
      else
      {// ステータスも正常かつ、データがない
        responseType = ResponseType.NoRegist;
      }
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
