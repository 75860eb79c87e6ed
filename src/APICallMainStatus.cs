/*
 * Builds and sends the main_status request and applies its response to DataManager, and serves as
 * the base for the other status, history and registration calls. The parameter string grows by
 * chaining AddQueueParam, AddSaveDataParam and CreateDeviceNameParam, each appending a URL-escaped
 * name=value pair. RequestErrorType is shared state: the builders set it to InvalidJSON when
 * serialization yields an empty string, and Call then skips the request. ParseJSON copies user
 * data into DataManager and clears consumed queue entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Obnedor;

/// <summary>
/// TITLE00シーンの初回含めた一連の通信
/// </summary>
public class APICallMainStatus : APICall
{
  /// <summary>
  /// Reset to Non at the start of Call, then either set by a builder or overwritten with the
  /// request's error type.
  /// </summary>
  public MFRequestErrorType RequestErrorType;

  protected string AddQueueParam(string parm_string)
  {
    // A null consume list leaves both the string and the error flag unchanged.
    if (dataManager.itemConsumeData == null) { return parm_string; }
    List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

    foreach (ItemConsumeQueue queue in dataManager.itemConsumeData)
    {
      list.Add(queue.ToDictionary());
    }
    string queue_string = EtcFunctions.JSON_serializeL(list);
    // An empty serialization marks InvalidJSON and leaves the queue pair out rather than sending
    // an empty value.
    if (queue_string.Length <= 0)
    {
      RequestErrorType = MFRequestErrorType.InvalidJSON;
    }
    else
    {
      parm_string += "&queue=" + WWW.EscapeURL(queue_string);
    }
    return parm_string;
  }

  protected string AddSaveDataParam(string parm_string)
  {
    Dictionary<string, object> restore_data = dataManager.CreateRestoreSaveDataDictionay();
    string restore_json = EtcFunctions.JSON_serializeD(restore_data);

    if (restore_json.Length <= 0)
    {
      RequestErrorType = MFRequestErrorType.InvalidJSON;
    }
    else
    {
      parm_string += "&savedata=" + WWW.EscapeURL(restore_json);
    }
    return parm_string;
  }

  protected string CreateDeviceNameParam()
  {
    return string.Format(
      "&current_device_name=" + WWW.EscapeURL(SystemInfo.deviceModel));
  }

  public override IEnumerator Call()
  {
    MFRequest req = MFRequest.AttachRequest(this.gameObject);
    req.ignoreAutoReactionErrorType = MFRequestErrorType.Http | MFRequestErrorType.SunServer | MFRequestErrorType.InvalidJSON | MFRequestErrorType.NotConnect;
    RequestErrorType = MFRequestErrorType.Non;

    string param = string.Empty;
    param = AddQueueParam(param);
    param = AddSaveDataParam(param);
    param += CreateDeviceNameParam();
    // If a builder flagged InvalidJSON, no request is sent and RequestErrorType stays InvalidJSON.
    if (RequestErrorType == MFRequestErrorType.Non)
    {
      yield return StartCoroutine(req.StartRequest("main_status", param));

      RequestErrorType = req.requestData.errorType;
    }

    if (req.requestData.data != null)
    {
      yield return StartCoroutine(ParseJSON(ObnedorTools.ToSimpleDictionary(req.requestData.data)));
    }
  }

  /// <summary>
  /// main_statusで取得したデータをセットする
  /// </summary>
  protected IEnumerator ParseJSON(Dictionary<string, object> dictionary)
  {
    bool bQueueError = false;

    if (dictionary == null) { yield break; }

    // A nonzero gain_daily_wing records the daily wing flag with last_charge_time, or with an
    // empty string when that key is absent.
    int gain_daily_wing = ObnedorTools.ToInt(dictionary["gain_daily_wing"]);
    if (gain_daily_wing != 0)
    {
      string gDate = string.Empty;
      if (dictionary.ContainsKey("last_charge_time"))
      {
        gDate = (string)dictionary["last_charge_time"].ToString();
      }
      dataManager.systemSaveData.SetGainDailyWingFlag(gDate);
    }


    APIUserDataResult userdata = new APIUserDataResult(dictionary);
    yield return StartCoroutine(dataManager.SetDataFromAPIResult(userdata));


    // キューが存在するかどうか
    if (dictionary.ContainsKey("consume_queue"))
    {
      Dictionary<string, object> consumeqeue = ObnedorTools.ToSimpleDictionary(dictionary["consume_queue"]);
      
      if (consumeqeue != null)
      {
        foreach (KeyValuePair<string, object> queue in consumeqeue)
        {
          // Each entry maps a queue ID to a status code. A code of 2000 consumes that one entry,
          // and any other code is logged and, after the loop, causes the whole queue to be
          // deleted. For example, codes {a:2000, b:5001} consume a and then delete the rest.
          string status_code = queue.Value.ToString();
          if (status_code == "2000")
          {
            // 消化したキューのIDを削除する。
            dataManager.ConsumeQueue(queue.Key);
          }
          else
          {
            Debug.Log(string.Format("QueueError : {0} , {1}", status_code, queue.Key));
            bQueueError = true;
          }
        }
        // アカウント不正などの5000番台（エラーの場合）
        if (bQueueError)
        {
          // 、キューの情報を削除。
          dataManager.DeleteQueue();
        }
      }
    }
  }
}
