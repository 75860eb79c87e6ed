/*
 * Holds the framework key as a compile-time constant for other code to read.
 */
using UnityEngine;

/// <summary>
/// FrameWorkで利用、依存したくないのでここに記載
/// </summary>
public class MobaFrameWorkSettings : MonoBehaviour
{
  public const string FrameworkKey = "YOUR_FRAMEWORK_KEY";
}
