/*
 * Runs a scenario as a Unity singleton component. Initialize hands setup to Initializer and sets
 * hasInitialized only when its callback fires. StartEngine then builds the history, parser and
 * actor, and Update drives actor.Update each frame. Exceptions from initialization or updating are
 * caught, logged and forwarded to an optional ExceptionListener on the same GameObject. They also
 * set a flag that stops all further updates.
 */
using UnityEngine;
using System;

namespace ScenarioEngine {
  /// <summary>
  /// シナリオを読み込んで実行する。
  /// </summary>
  public class ScenarioEngine : Singleton<ScenarioEngine> {

    #region dispatch
    public delegate void OnDestroyDelegate();
    /// <summary>
    /// onDestroyを呼ぶだけだよ!!!!
    /// </summary>
    public OnDestroyDelegate onDestroy;
    #endregion

    /// <summary>
    /// このシナリオエンジンで動かしているパーサー
    /// </summary>
    /// <value>パーサー</value>
    public Parser parser {
      get;
      private set;
    }

    /// <summary>
    /// このシナリオエンジンで動かしているアクター
    /// </summary>
    /// <value>アクター</value>
    public Actor actor {
      get;
      private set;
    }

    /// <summary>
    /// シナリオの履歴
    /// </summary>
    /// <value>ヒストリ</value>
    public History history {
      get;
      private set;
    }

    /// <summary>
    /// リソースマネージャなどの初期化を行ったらTureにしてください
    /// </summary>
    /// <value>初期化が完全に終了したらTrue</value>
    public bool hasInitialized {
      get;
      private set;
    }

    /// <summary>
    /// シナリオエンジンが始まっている時はtrue
    /// </summary>
    /// <value>The has started.</value>
    public bool hasStarted {
      get;
      private set;
    }

    /// <summary>
    /// シナリオエンジンを初期化する
    /// </summary>
    /// <param name="saveNamespace">セーブ用Namespace</param>
    public void Initialize(string saveNamespace, SaveData.All saveData) {
      Initialize(saveNamespace, saveData, null);
    }

    public void Initialize(string saveNamespace, SaveData.All saveData, Action callback) {
      // Reset first so StartEngine refuses to run until Initializer's callback arrives. If
      // Initializer throws, the flag stays false.
      hasInitialized = false;
      CheckExceptionAndDo(() => {
        Initializer.Initialize(this, saveNamespace, saveData, () => {
          hasInitialized = true;
          if (callback != null) {
            callback();
          }
        });
      });
    }

    /// <summary>
    /// シナリオエンジンを開始する
    /// </summary>
    /// <remarks>
    /// 初期化が完了していない場合はエラーを通知します
    /// </remarks>
    public void StartEngine() {
      if (!hasInitialized) {
        TellException(new ScenarioEngineException("you must initialize ScenarioEngine!"));
        return;
      }

      // Each call builds a fresh history, parser and actor, replacing any from an earlier start.
      history = new History(Setting.historyLength);
      parser = new Parser();
      actor = new Actor(this, parser, history);
      hasStarted = true;
    }

    // Update is called once per frame
    void Update() {

      if (!hasInitialized) { return; }
      if (!hasStarted) { return; }
      // Once an exception has been reported, isException stays set, since nothing in this class
      // clears it, and the actor is no longer updated.
      if (isException) { return; }

      CheckExceptionAndDo(() => {
        actor.Update();
      });
    }

    private bool isException = false;

    /// <summary>
    /// Both catch branches route into TellException. A non-engine exception is rewrapped keeping
    /// only its message.
    /// </summary>
    private void CheckExceptionAndDo(Action action) {
      try {
        action();
      }
      catch (ScenarioEngineException e) {
        TellException(e);
      }
      catch (Exception e) {
        TellException(e);
      }
    }

    private void OnDestroy() {
      if (onDestroy != null) {
        onDestroy();
      }

      onDestroy = null; // Delegateのリーク防止
      Debugger.Log("Scenario Engine destroyed!");
    }

    private void TellException(ScenarioEngineException e) {
      Debugger.Log("Scenario engine error!", e.Message);
      Debugger.Log("error stack trace is", e.StackTrace);
      isException = true;

      // The listener is optional. Without one, the error is only logged and the engine halts.
      var listener = GetComponent<ExceptionListener>();
      if (listener == null) { return; }
      listener.OnException(e);
    }

    private void TellException(Exception e) {
      // The new exception is never thrown, so its StackTrace is null, and the original stack trace
      // and inner exception are not passed on.
      TellException(new ScenarioEngineException(e.Message));
    }

    /// <summary>
    /// systemMemorySize is in megabytes. For example, 2048 MB gives 2147483648 bytes; after
    /// subtracting the used heap, at least 134217728 bytes (128 MB) must remain.
    /// </summary>
    public static bool IsResourcePoolPossible() {
      uint heapSize = UnityEngine.Profiler.usedHeapSize;
      // バイトに変換
      ulong systemMemory = (ulong)SystemInfo.systemMemorySize * 1024 * 1024;
      ulong freeMemory = systemMemory - heapSize;
      if (freeMemory < (128 * 1024 * 1024)) {
        return false;
      }

      return true;
    }

    [ContextMenu("Draw Setting Info")]
    public void DrawSetting() {
      Debug.Log("location = \n" + Setting.location);
      Debug.Log("Text = \n" + Setting.text.ToString());
    }

    #region gizmos
    void OnDrawGizmosSelected() {
      // Runs only in play mode, when LayerManager can be queried; Gizmos.color is restored
      // afterwards.
      if (!Application.isPlaying) {
        return;
      }

      var saveColor = Gizmos.color;
      DrawTextLayerGizmos(LayerManager.GetLayer("Text").GetComponent<TextLayer>(), Color.yellow);
      DrawTextLayerGizmos(LayerManager.GetLayer("InnerText").GetComponent<TextLayer>(), Color.green);
      DrawTextLayerGizmos(LayerManager.GetLayer("SynopsisText").GetComponent<TextLayer>(), Color.blue);
      Gizmos.color = saveColor;
    }

    /// <summary>
    /// The local named center is actually the box size: maxWidth and maxHeight, both scaled by the
    /// x lossy scale. The box is then shifted half its size right and down from the layer position.
    /// For example, 200×100 at scale 0.01 draws a 2×1 box centered at position + (1, -0.5).
    /// </summary>
    void DrawTextLayerGizmos(TextLayer layer, Color color) {
      float width = layer.maxWidth;
      float height = layer.maxHeight;
      float lossyScale = layer.transform.lossyScale.x;

      width *= lossyScale;
      height *= lossyScale;
      Vector3 center = new Vector3(width, height, 0);
      Vector3 pos = layer.transform.position;
      pos +=
        new Vector3((width * 0.5f), -(height * 0.5f), 0);
      Gizmos.color = color;
      Gizmos.DrawWireCube(pos, center);
    }
    #endregion
  }

  /// <summary>
  /// Engine error type: TellException reports every failure as one of these, wrapping other
  /// exceptions by message.
  /// </summary>
  public class ScenarioEngineException : Exception {
    public ScenarioEngineException()
      : base() {
    }

    public ScenarioEngineException(string message)
      : base(message) {
    }

    public ScenarioEngineException(string message, Exception inner)
      : base(message, inner) {
    }
  }

}
