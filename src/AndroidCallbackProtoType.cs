using System.Reflection;
using UnityEngine;

/// <summary>
/// Billing用プロトタイプスクリプト
/// Billing通信結果コールバック
/// </summary>
public class AndroidCallbackProtoType : MonoBehaviour,
    IAndroidConsumeCallback,             //Billing消費処理
    IAndroidPaymentProductCallback,      //Billing購入処理
    IAndroidProductRequestCallback,      //Billing商品情報取得処理
    IAndroidRestoreCallback,             //Billing復元処理
    IAndroidRestoreNumCallback,          //Billing復元数カウント処理
    IAndroidStartBillingCallback         //Billing開始処理
{
    #region Interface

    /// <summary>
    /// 【購入履歴復元】 レシスの投稿に対してリクエストを送る直前に実行
    ///
    /// 備考：
    /// ・message は未使用
    /// 
    /// </summary>
    /// <param name="message"></param>
    public void onRestorePrepareRequest(string message)
    {
        // Every callback here only logs its method name and the message; no purchase state is
        // changed.
        Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
    }

    /// <summary>
    /// 【購入履歴復元】 レシスの投稿が完了して、サーバーから復元の支度が完了したレスポンスが受け取れた
    ///
    /// 備考：
    /// ・message は「－１（完了ミスが発生した時）」・「購入件数（正常値）」となる
    /// ・message でリストア件数が取得可能
    /// ・リストア件数のみで、項目内容に関してはサーバーでマッピングしているので取れない
    ///
    /// </summary>
    /// <param name="message"></param>
    public void onRestorePostRequest(string message)
    {
        // Per the summary, the message is "-1" on failure or otherwise the restored count, given
        // as text that has to be parsed.
        Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
    }

    /// <summary>
    /// 【購入履歴復元】 Play Storeからのレシートの取得が完了して、復元準備が完了
    ///
    /// 備考：
    /// ・message はない
    /// </summary>
    /// <param name="message"></param>
    public void onRestoreFinished(string message)
    {
        Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
    }

    /// <summary>
    /// 【購入履歴復元】 Play Storeからのレシートの取得が失敗
    ///
    /// 備考：
    /// ・message はない
    /// </summary>
    /// <param name="message"></param>
    public void onRestoreFailed(string message)
    {
        Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
    }

    /// <summary>
    /// 【購入履歴復元】 Play Store処理中に予期せぬExceptionが発生
    ///
    /// 備考：
    /// ・message はない
    /// </summary>
    /// <param name="message"></param>
    public void onRestoreException(string message)
    {
        Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
    }

	/// <summary>
	/// 【商品情報取得】 戻り値のHasMapにキーが含まれていない
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onProductRequestNotId(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【商品情報取得】 指定したProductIDが無効
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onProductRequestInvalid(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【商品情報取得】 指定したProductIDの商品情報取得成功
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onProductRequestInfo(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【商品情報取得】 商品情報取得処理中に予期せぬExceptionが発生
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onProductRequestException(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【購入処理】 指定したProductIDの購入処理に失敗した
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onPaymentTransactionPurchasedRequestFailed(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【購入処理】 指定したProductIDの購入レシートの送信を開始した
	///
	/// 備考：
	/// ・message はない
	/// </summary>
    /// <param name="message"></param>
    public void onPaymentTransactionPurchasedPrepareRequest(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【購入処理】 購入レシートの送信が失敗した
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onPaymentTransactionPurchasedPostRequest(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
    /// 【購入処理】 Play Storeで購入が完了
    ///
    /// 備考：
    /// ・message はない
    /// </summary>
    /// <param name="message"></param>
    public void onPaymentTransactionPurchasedFinished(string message)
    {
        Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
    }

    /// <summary>
    /// 【購入処理】 Play Storeからキャンセルを受け取った
    ///
    /// 備考：
    /// ・message はない
    /// </summary>
    /// <param name="message"></param>
    public void onPaymentTransactionCancel(string message)
    {
        Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
    }

	/// <summary>
	/// 【消費商品処理】 Play Storeで消費が完了
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onConsumeSuccess(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【消費商品処理】 消費失敗
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onConsumeFailed(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【消費商品処理】 消費失敗
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onConsumeException(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【Billing開始】 処理成功
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onStartBillingSuccess(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【Billing開始】 課金アイテム所持状態
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onStartBillingItemAlreadyOwnerd(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【Billing開始】 Exceptionが発生
	///
	/// 備考：
	/// ・message はない
	/// </summary>
	/// <param name="message"></param>
	public void onStartBillingException(string message)
	{
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}

	/// <summary>
	/// 【資格情報復元】 処理成功(かつリストア件数>０件）
	///
	/// 備考：
	/// ・"0"もしくは"1"が正常に返る
	/// 　"0"は、おまけの権利なし
	/// 　"1"は、おまけの権利あり
	/// </summary>
    /// <param name="message"></param>
    public void onRestoreNum(string message)
    {
        // The message is "0" or "1" as a string, and in this class it is only logged.
        Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
    }

	/// <summary>
	/// 【資格情報復元】 処理成功(かつリストア件数が０件）
	///
	/// 備考：
	/// ・"nostock"が正常に返る
	/// </summary>
	/// <param name="message"></param>
	public void onRestorePaymentNumException(string message)
	{
		// Here "nostock" means success with zero items to restore, even though the method name
		// says exception.
		Debug.Log("func:" + MethodBase.GetCurrentMethod().Name + " message:" + message);
	}
    #endregion
}
