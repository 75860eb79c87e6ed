// Stand-in for UnityEngine assets and sound: Texture, Texture2D, Material, Shader, Font, AudioClip, TextAsset,
// ScriptableObject, AudioSource, AudioListener. Images are not decoded: only their size is read.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture() { }
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipmap arguments are ignored: the texture keeps only its width and
        /// height.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        // Takes the size from a PNG or JPEG header.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h)) return false;
            width = w;
            height = h;
            return true;
        }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return true;
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) { i++; continue; }
                int marker = d[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = d[i + 5] << 8 | d[i + 6];
                    w = d[i + 7] << 8 | d[i + 8];
                    return true;
                }
                bool standalone = marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7);
                i += standalone ? 2 : 2 + (d[i + 2] << 8 | d[i + 3]);
            }
            return false;
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader == null ? "" : shader.name; }
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public AudioClip() { }
        public float length { get; internal set; }

        // Length from a WAV header or an Ogg Vorbis stream's last granule position.
        internal static AudioClip FromBytes(string name, byte[] d)
        {
            AudioClip clip = new AudioClip { name = name };
            try
            {
                if (d.Length > 44 && Encoding.ASCII.GetString(d, 0, 4) == "RIFF")
                {
                    int byteRate = BitConverter.ToInt32(d, 28);
                    for (int i = 12; i + 8 <= d.Length; i += 8 + BitConverter.ToInt32(d, i + 4))
                        if (Encoding.ASCII.GetString(d, i, 4) == "data" && byteRate > 0) clip.length = (float)BitConverter.ToInt32(d, i + 4) / byteRate;
                }
                else if (d.Length > 58 && Encoding.ASCII.GetString(d, 0, 4) == "OggS")
                {
                    int rate = BitConverter.ToInt32(d, 28 + 12);
                    for (int i = d.Length - 27; i >= 0; i--)
                        if (d[i] == 'O' && d[i + 1] == 'g' && d[i + 2] == 'g' && d[i + 3] == 'S')
                        {
                            if (rate > 0) clip.length = (float)BitConverter.ToInt64(d, i + 6) / rate;
                            break;
                        }
                }
            }
            catch (ArgumentException) { }
            return clip;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The instance is built by its constructor only, private ones included; unlike Unity, no
        /// Awake or OnEnable is called on it.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    // Keeps its state and plays nothing; a clip that is not looped stops after its length.
    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        /// <summary>
        /// Time stays where it was set while the clip plays, unlike Unity, where it follows the
        /// playback position; only Pause moves it on, by the time played since the start.
        /// </summary>
        public float time { get; set; }
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && (clip == null || Time.time - startTime >= clip.length - time)) playing = false;
                return playing;
            }
        }
        public void Play() { PlayDelayed(0); }
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
        public void PlayDelayed(float delay) { playing = true; startTime = Time.time + delay; }
        /// <summary>
        /// An empty body: the clip and volume scale are ignored, whereas Unity plays the clip once
        /// alongside whatever the source is playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
        public void Pause() { if (isPlaying) { time += Time.time - startTime; playing = false; } }
        public void Stop() { playing = false; time = 0; }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }
}
