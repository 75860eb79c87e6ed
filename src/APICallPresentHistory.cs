/*
 * Fetches the present history and turns it into one display string in GetMessage, with the entry
 * count in GetCount. Every error type is excluded from automatic reaction, so a failure only sets
 * responseType to Error. Entries that share the same formatted date and message are merged into
 * one block that lists each of their items.
 */
using Obnedor;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレゼント履歴
/// </summary>
public class APICallPresentHistory : APICallMainStatus
{
  public enum ResponseType
  {
    NoResponse,
    NoError,
    Error
  };

  public APICallPresentHistory.ResponseType responseType { get; private set; }
  public MFRequest req;

  public int GetCount = 0;
  public string GetMessage = string.Empty;

  private void Awake()
  {
    responseType = ResponseType.NoResponse;
  }
  
  public override IEnumerator Call()
  {
    req = MFRequest.AttachRequest(this.gameObject);
    req.ignoreAutoReactionErrorType = MFRequestErrorType.All;


    string param = string.Empty;

    yield return StartCoroutine(req.StartRequest("present_history", param));

    // ResourceVersion is accepted as success here, as it is in the forced status call.
    if (req.requestData.errorType == MFRequestErrorType.Non || req.requestData.errorType == MFRequestErrorType.ResourceVersion)
    { // 通信正常
      responseType = ResponseType.NoError;

      if (req.requestData.data == null)
      {// データなし、ここではあり得ない
      }
      else
      {// データあり
        Dictionary<string, object> data = req.requestData.data as Dictionary<string, object>;

        Dictionary<string,string> parts = new Dictionary<string, string>();	// 毎回初期化する。
        {	// 先頭に、取得件数を入れておく。
          // The count is the number of keys in the response, and the loop below uses it as the
          // range of string keys "0" up to Count-1.
          GetCount=data.Count;
        }
        int iW00;
        string sMess;
        for(iW00=0; iW00<data.Count; iW00++){
          Dictionary<string, object> dat = data[iW00.ToString()] as Dictionary<string, object>;

          //{"message":"\u30c1\u30e5\u30fc\u30c8\u30ea\u30a2\u30eb","item_id":202,"quantity":1,"date":"20130911192112"}
          {
            sMess=string.Empty;

            // The date is a 14-digit string split by position. For example, 20130911192112 becomes
            // [2013/09/11 19:21] followed by a newline.
            string sW00 = dat["date"].ToString();
            sMess += "["+sW00.Substring(0,4) + "/" + sW00.Substring(4,2) + "/" + sW00.Substring(6,2)+" ";
            sMess += sW00.Substring(8,2)+":"+sW00.Substring(10,2)+"]\n";
            sMess += dat["message"] + "\n";
          }
          // 獲得内容
          {
            string sItem = string.Empty;

            // CommonManager.ITEMIDの内容を見る。100-101-102,201-202-203-204-205-206-207.
            string sW00 = dat["item_id"].ToString();	// 番号の文字列を取得。
            // An item ID outside the listed ones leaves sItem empty, so only the spacing is added
            // for that entry.
            if(sW00.CompareTo("100")==0){
              sItem = "金の羽根" + dat["quantity"] + "枚\n";
            }else if(sW00.CompareTo("101")==0){
              sItem = "クリスタル" + dat["quantity"] + "個\n";
            }else if(sW00.CompareTo("102")==0){
              sItem = "不死鳥の羽根\n";
            }else if(sW00.CompareTo("201")==0){
              sItem = "セーブスロット１\n";
            }else if(sW00.CompareTo("202")==0){
              sItem = "セーブスロット２\n";
            }else if(sW00.CompareTo("203")==0){
              sItem = "セーブスロット３\n";
            }else if(sW00.CompareTo("204")==0){
              sItem = "セーブスロット４\n";
            }else if(sW00.CompareTo("205")==0){
              sItem = "セーブスロット５\n";
            }else if(sW00.CompareTo("206")==0){
              sItem = "バックログ\n";
            }else if(sW00.CompareTo("207")==0){
              sItem = "章ジャンプ\n";
            }

            // sMess, the date-and-message header, is the grouping key, so a repeated header
            // appends its item after two spaces instead of writing the header again.
            if(parts.ContainsKey(sMess)){	// 同じメッセージが存在すれば、そこに追加する。
              parts[sMess] = parts[sMess] + "  " + sItem;
            }else{	// なければ、追加する。
              parts[sMess] = sMess + "  " + sItem;
            }

          }
        }
        {	// メッセージを一つにくっつける。
          GetMessage=string.Empty;

          sMess=string.Empty;
          // Each group is followed by a blank line, and the groups appear in the dictionary's
          // enumeration order.
          foreach(string st in parts.Values){
            sMess += st;
            sMess += "\n";
          }
          GetMessage=sMess;
        }
      }	// ◆データはあるはず。ここだけ。
    }
    else
    {
      responseType = ResponseType.Error;
      yield break;
    }
  }
}
