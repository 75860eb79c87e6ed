/*
 * Shadows UnityEngine.Debug for any code where this global static class is the Debug in scope.
 * Log, LogWarning and every DrawLine overload have empty bodies, so those calls produce nothing in
 * debug and release builds alike; their arguments are still evaluated and then discarded. LogError
 * and both LogException overloads pass their arguments unchanged to UnityEngine.Debug, so errors
 * and exceptions still reach the Unity log. isDebugBuild only relays Unity's flag, and none of the
 * methods here consult it.
 */
using UnityEngine;

/// <summary>
/// DeviceConsoleのDebug版ラッパー
/// UnityのDebugでなくこのクラスを利用することでリリースビルド時にログを吐き出さないようにできます
/// @see DeviceConsole
/// </summary>
public static class Debug
{
    //*********************************************************************
    // ビルドか否かを判定する
    //*********************************************************************
    public static bool isDebugBuild
    {
        // Read from Unity on every access; it does not gate the empty methods below, which stay
        // silent whatever it returns.
        get { return UnityEngine.Debug.isDebugBuild; }
    }

    //*********************************************************************
    // × この関数は出力されません
    //*********************************************************************
    public static void DrawLine (Vector3 start, Vector3 end)
    {
    }

    //*********************************************************************
    // × この関数は出力されません
    //*********************************************************************
    public static void DrawLine (Vector3 start, Vector3 end, Color color)
    {
    }

    //*********************************************************************
    // × この関数は出力されません
    //*********************************************************************
    public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration)
    {
    }

    //*********************************************************************
    // × この関数は出力されません
    //*********************************************************************
    public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
    {
    }

    //*********************************************************************
    // × この関数は出力されません
    //*********************************************************************
    public static void Log (object message)
    {
    }

    //*********************************************************************
    // × この関数は出力されません
    //*********************************************************************
    public static void Log (object message, Object context)
    {
    }

    //*********************************************************************
    // = 通常の UnityEngine.Debug.LogError の挙動と同じです
    //*********************************************************************
    public static void LogError (object message)
    {
        // Passed through as-is, so error output survives even though plain Log and LogWarning
        // calls are dropped by this class.
        UnityEngine.Debug.LogError (message);
    }

    //*********************************************************************
    // = 通常の UnityEngine.Debug.LogError の挙動と同じです
    //*********************************************************************
    public static void LogError (object message, Object context)
    {
        // The context object is forwarded so the Unity console can link the entry to that object.
        UnityEngine.Debug.LogError (message, context);
    }

    //*********************************************************************
    // = 通常の UnityEngine.Debug.LogException の挙動と同じです
    //*********************************************************************
    public static void LogException (System.Exception exception, Object context)
    {
        // Forwards both the exception and its context unchanged; Unity logs the exception's
        // message and stack trace as an error.
        UnityEngine.Debug.LogException (exception, context);
    }

    //*********************************************************************
    // = 通常の UnityEngine.Debug.LogException の挙動と同じです
    //*********************************************************************
    public static void LogException (System.Exception exception)
    {
        // Same as the two-argument overload but with no context object.
        UnityEngine.Debug.LogException (exception);
    }

    //*********************************************************************
    // × この関数は出力されません
    //*********************************************************************
    public static void LogWarning (object message)
    {
    }

    //*********************************************************************
    // × この関数は出力されません
    //*********************************************************************
    public static void LogWarning (object message, Object context)
    {
    }
}
