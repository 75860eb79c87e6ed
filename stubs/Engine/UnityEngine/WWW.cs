// Stand-in for UnityEngine: WWW (GET, POST and file:// reads on a background task) and AssetBundle (a zip archive,
// one asset per entry, named by its file name).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool finished;
        readonly int frame = Time.frameCount;
        // As in Unity, a request is done at the earliest on the frame after the one that made it.
        bool done { get { return finished && Time.frameCount > frame; } }
        byte[] data;
        string err;
        AssetBundle bundle;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://")) data = File.ReadAllBytes(new Uri(url).LocalPath);
                    else
                    {
                        HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                        if (postData != null)
                        {
                            req.Content = new ByteArrayContent(postData);
                            req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                        }
                        if (headers != null)
                            foreach (KeyValuePair<string, string> h in headers)
                                if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                                {
                                    req.Content.Headers.Remove(h.Key);
                                    req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                                }
                        using (HttpResponseMessage res = await client.SendAsync(req))
                        {
                            data = await res.Content.ReadAsByteArrayAsync();
                            if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; data = data ?? new byte[0]; }
                finished = true;
            });
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Jumps from 0 to 1 on completion, unlike Unity, which reports fractional progress while
        /// downloading.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? data ?? new byte[0] : new byte[0]; } }
        public string text { get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }
        public AssetBundle assetBundle { get { return bundle ?? (bundle = done && err == null ? AssetBundle.FromBytes(bytes) : null); } }
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8) { name = Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath) };
                t.LoadImage(bytes);
                return t;
            }
        }
        /// <summary>
        /// An empty body, unlike Unity, whose Dispose aborts a running request and frees its data;
        /// here the background task still runs to its end.
        /// </summary>
        public void Dispose() { }

        // Spaces become '+', other bytes outside letters, digits and "-_." become %XX (upper case) of their UTF-8 bytes.
        public static string EscapeURL(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if ((b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || (b >= '0' && b <= '9') || b == '-' || b == '_' || b == '.') sb.Append((char)b);
                else if (b == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '+') bytes.Add((byte)' ');
                else if (s[i] == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
                {
                    bytes.Add(System.Convert.ToByte(s.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else bytes.AddRange(Encoding.UTF8.GetBytes(s[i].ToString()));
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

        // Bytes that are not a bundle throw (InvalidDataException), as reading a damaged bundle does.
        internal static AssetBundle FromBytes(byte[] data)
        {
            AssetBundle ab = new AssetBundle();
            using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                foreach (ZipArchiveEntry e in zip.Entries)
                {
                    if (e.Name.Length == 0) continue;
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = e.Open()) s.CopyTo(ms);
                    ab.entries[e.FullName] = ms.ToArray();
                }
            return ab;
        }

        public string[] GetAllAssetNames() { return new List<string>(entries.Keys).ToArray(); }

        // By entry name, file name, or file name without its extension(s); case-insensitive.
        public Object LoadAsset(string name, Type type)
        {
            foreach (KeyValuePair<string, byte[]> e in entries)
            {
                string file = Path.GetFileName(e.Key);
                if (!string.Equals(e.Key, name, StringComparison.OrdinalIgnoreCase) && !string.Equals(file, name, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(file.Split('.')[0], name, StringComparison.OrdinalIgnoreCase)) continue;
                Object o = Resources.FromBytes(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), e.Value);
                if (o != null && type.IsInstanceOfType(o)) return o;
            }
            return null;
        }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        /// <summary>
        /// The argument is ignored: only the stored entries are dropped, while Unity with true also
        /// destroys the objects already loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { entries.Clear(); destroyed = true; }
    }
}
