/*
 * Abstract base for server calls that run as coroutines: each subclass implements Call and reaches
 * DataManager through the cached dataManager property. The two masks group request error types so
 * that a result can be tested with a bitwise AND.
 */
using Obnedor;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// API通信クラス。通信処理はこのクラスを継承して継承先にかく。
/// </summary>
public abstract class APICall : MonoBehaviour
{
  protected const MFRequestErrorType NetworkError = MFRequestErrorType.Http | MFRequestErrorType.SunServer | MFRequestErrorType.InvalidJSON | MFRequestErrorType.NotConnect;
  protected const MFRequestErrorType SystemError = MFRequestErrorType.AppVersion | MFRequestErrorType.ResourceVersion | MFRequestErrorType.Maintenance;

  public abstract IEnumerator Call();
  private DataManager _dataManager;
  /// <summary>
  /// dataManagerの参照用。
  /// 外部からInstantiateするとそのオブジェクトにくっつくため、
  /// 動的生成されているDataManagerを利用されたい場合は参照しておく必要がある。
  /// </summary>
  protected DataManager dataManager
  {
    get
    {
      // The DataManager is looked up on first access only, and later reads reuse the same
      // reference.
      if (_dataManager == null)
      {
        _dataManager = DataManager.GetDataManager();
      }

      return _dataManager;
    }
  }
}
