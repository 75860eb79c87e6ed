// Stand-in for UnityEngine enums: RuntimePlatform, NetworkReachability, SendMessageOptions, KeyCode, TextureFormat, TextureWrapMode, FontStyle.
namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    /// <summary>
    /// KeyCode holds only None and Escape here, while Unity defines a member for every key.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }
    public enum TextureFormat { ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
