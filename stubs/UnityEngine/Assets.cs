// Part of the stand-in for the Unity engine: assets and loading. Asset bundles (zip files of
// NAME.prefab and NAME.wav entries), WWW, Resources, AudioClip, textures, render textures, Graphics.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;

namespace UnityEngine
{
    // Builds assets from the stand-in's file formats.
    internal static class AssetFactory
    {
        static Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static void Reset() { types = new Dictionary<string, Type>(); }

        // A prefab file: one component type name per non-empty line, added in order.
        internal static GameObject MakePrefab(string name, byte[] data)
        {
            GameObject go = GameObject.CreatePrefab(name);
            string text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
            foreach (string raw in text.Split('\n'))
            {
                string typeName = raw.Trim();
                if (typeName.Length == 0) continue;
                Type t = FindComponentType(typeName);
                if (t == null)
                {
                    Debug.LogWarning("The referenced script (" + typeName + ") on this Behaviour is missing!");
                    continue;
                }
                if (typeof(Transform).IsAssignableFrom(t)) continue; // every GameObject has one already
                go.AddComponent(t);
            }
            return go;
        }

        static Type FindComponentType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found)) return found;
            var candidates = new List<Type>();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                catch { continue; }
                foreach (Type t in all)
                    if (!t.IsAbstract && !t.ContainsGenericParameters && typeof(Component).IsAssignableFrom(t)
                        && (t.FullName == name || t.Name == name))
                        candidates.Add(t);
            }
            // An exact full name wins over a bare class name.
            found = candidates.FirstOrDefault(t => t.FullName == name) ?? candidates.FirstOrDefault();
            if (found != null) types[name] = found;
            return found;
        }

        // Makes the asset for a file name by its extension; null for a kind this stand-in lacks.
        internal static Object Make(string fileName, byte[] data)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".prefab": return MakePrefab(name, data);
                case ".wav": return AudioClip.FromWav(name, data);
                default: return null;
            }
        }

        internal static Type KindOf(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".prefab": return typeof(GameObject);
                case ".wav": return typeof(AudioClip);
                default: return null;
            }
        }
    }

    public class AssetBundle : Object
    {
        readonly List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();
        Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        bool unloaded;

        internal static AssetBundle FromBytes(byte[] data, string name)
        {
            if (data == null || data.Length == 0) return null;
            try
            {
                var bundle = new AssetBundle { name = name ?? "" };
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (var s = e.Open())
                        using (var ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            bundle.entries.Add(new KeyValuePair<string, byte[]>(e.FullName, ms.ToArray()));
                        }
                    }
                return bundle;
            }
            catch (Exception) { return null; }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            AssetBundle bundle = null;
            try
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    bundle = FromBytes(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
            }
            catch (Exception) { bundle = null; }
            if (bundle == null) Debug.LogError("Unable to open archive file: " + path);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            // The request is already done when it is returned, because the file is read
            // synchronously here; in Unity the bundle loads in the background and isDone becomes
            // true on a later frame.
            return new AssetBundleCreateRequest(LoadFromFile(path));
        }

        public string[] GetAllAssetNames()
        {
            if (unloaded) return new string[0];
            return entries.Select(e => e.Key.ToLowerInvariant()).ToArray();
        }

        static bool Matches(string entry, string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            var cmp = StringComparison.OrdinalIgnoreCase;
            string noExt = entry.Substring(0, entry.Length - Path.GetExtension(entry).Length);
            return string.Equals(entry, name, cmp) || string.Equals(noExt, name, cmp)
                || string.Equals(Path.GetFileNameWithoutExtension(entry), name, cmp);
        }

        Object Get(KeyValuePair<string, byte[]> entry)
        {
            Object obj;
            if (loaded.TryGetValue(entry.Key, out obj) && obj != null) return obj;
            obj = AssetFactory.Make(entry.Key, entry.Value);
            if (obj != null) loaded[entry.Key] = obj;
            return obj;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public Object LoadAsset(string name, Type type)
        {
            if (unloaded) return null;
            type = type ?? typeof(Object);
            foreach (var e in entries)
            {
                if (!Matches(e.Key, name)) continue;
                Type kind = AssetFactory.KindOf(e.Key);
                if (kind == null || !type.IsAssignableFrom(kind)) continue;
                return Get(e);
            }
            return null;
        }

        /// <summary>
        /// The asset is loaded before the request is returned, so the request is done at once; in
        /// Unity the request finishes over later frames.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Object a = LoadAsset(name, type);
            return new AssetBundleRequest(a, a == null ? new Object[0] : new[] { a });
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            var all = new List<Object>();
            if (!unloaded)
                foreach (var e in entries)
                    if (AssetFactory.KindOf(e.Key) != null)
                    {
                        Object o = Get(e);
                        if (o != null) all.Add(o);
                    }
            return new AssetBundleRequest(all.FirstOrDefault(), all.ToArray());
        }

        // Objects already loaded stay usable unless unloadAllLoadedObjects is true.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in loaded.Values)
                    if (o != null) DestroyImmediate(o);
            loaded = new Dictionary<string, Object>();
            unloaded = true;
            DestroyImmediate(this); // an unloaded bundle tests as null, as in Unity
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; isDone = true; }
        public AssetBundle assetBundle { get; private set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset, Object[] all) { this.asset = asset; allAssets = all; isDone = true; }
        public Object asset { get; private set; }
        public Object[] allAssets { get; private set; }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();
        internal static void ResetCache() { cache = new Dictionary<string, byte[]>(); }

        readonly string url;
        byte[] data = new byte[0];
        string err;
        volatile bool done;
        CancellationTokenSource cts;
        AssetBundle bundle;
        bool bundleMade;

        public WWW(string url) : this(url, (Action<byte[]>)null) { }

        // onSuccess receives the bytes once a request succeeds (used by LoadFromCacheOrDownload).
        WWW(string url, Action<byte[]> onSuccess)
        {
            this.url = url ?? "";
            if (this.url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || this.url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                cts = new CancellationTokenSource();
                CancellationToken token = cts.Token;
                Task.Run(async () =>
                {
                    try
                    {
                        using (var client = new HttpClient())
                        using (var resp = await client.GetAsync(this.url, token))
                        {
                            data = await resp.Content.ReadAsByteArrayAsync(token);
                            if (!resp.IsSuccessStatusCode)
                                err = (int)resp.StatusCode + " " + (resp.ReasonPhrase ?? resp.StatusCode.ToString());
                            else if (onSuccess != null) onSuccess(data);
                        }
                    }
                    catch (Exception e) { err = e.Message; }
                    finally { done = true; }
                });
                return;
            }
            string path = this.url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? this.url.Substring(7) : this.url;
            if (!File.Exists(path) && path.Contains('%'))
            {
                string unescaped = Uri.UnescapeDataString(path);
                if (File.Exists(unescaped)) path = unescaped;
            }
            try
            {
                data = File.ReadAllBytes(path);
                if (onSuccess != null) onSuccess(data);
            }
            catch (Exception) { data = new byte[0]; err = "Couldn't open file " + path; }
            done = true;
        }

        WWW(string url, byte[] cached) { this.url = url; data = cached; done = true; }

        public override bool keepWaiting { get { return !done; } }
        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!done) return null;
                if (!bundleMade)
                {
                    bundleMade = true;
                    bundle = AssetBundle.FromBytes(data, Path.GetFileNameWithoutExtension(url));
                    if (bundle == null) Debug.LogError("The AssetBundle '" + url + "' could not be loaded because it is not a valid AssetBundle.");
                }
                return bundle;
            }
        }

        public void Dispose()
        {
            if (cts != null && !done) cts.Cancel();
        }

        public static string EscapeURL(string s)
        {
            return s == null ? null : System.Net.WebUtility.UrlEncode(s);
        }

        /// <summary>
        /// The cache here lives only in memory for this process; Unity keeps downloaded bundles in
        /// a disk cache that lasts beyond the process.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string key = version + "|" + url;
            var store = cache; // a reset swaps in a new dictionary, so late downloads land in the old one
            byte[] kept;
            lock (store)
                if (store.TryGetValue(key, out kept)) return new WWW(url, kept);
            return new WWW(url, b => { lock (store) store[key] = b; });
        }
    }

    public class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (path == null || Player.ResourcesPath == null) return null;
            string key = Path.Combine(Player.ResourcesPath, path);
            Object obj;
            if (loaded.TryGetValue(key, out obj) && obj != null) return obj;
            obj = null;
            foreach (string ext in new[] { ".prefab", ".wav" })
            {
                string file = key + ext;
                if (!File.Exists(file)) continue;
                obj = AssetFactory.Make(file, File.ReadAllBytes(file));
                break;
            }
            if (obj != null) loaded[key] = obj;
            return obj;
        }

        /// <summary>
        /// Nothing is freed here, and the operation is done at once; Unity unloads the assets that
        /// nothing references, finishing over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.isDone = true;
            return op;
        }

        internal static void ResetStatics()
        {
            loaded = new Dictionary<string, Object>();
            AssetFactory.Reset();
            WWW.ResetCache();
            Texture.ResetIds();
            Shader.ResetCache();
            AudioListener.pause = false;
            AudioListener.volume = 1f;
            Gizmos.color = Color.white;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }

        // Walks the RIFF chunks for "fmt " and "data"; length = data bytes / (rate * block align).
        internal static AudioClip FromWav(string name, byte[] d)
        {
            var clip = new AudioClip { name = name };
            int rate = 0, align = 0;
            long dataBytes = -1;
            if (d.Length >= 12 && Encoding.ASCII.GetString(d, 0, 4) == "RIFF" && Encoding.ASCII.GetString(d, 8, 4) == "WAVE")
            {
                long pos = 12;
                while (pos + 8 <= d.Length)
                {
                    string id = Encoding.ASCII.GetString(d, (int)pos, 4);
                    long size = BitConverter.ToUInt32(d, (int)pos + 4);
                    long body = pos + 8;
                    if (id == "fmt " && body + 16 <= d.Length)
                    {
                        int channels = BitConverter.ToUInt16(d, (int)body + 2);
                        rate = (int)BitConverter.ToUInt32(d, (int)body + 4);
                        align = BitConverter.ToUInt16(d, (int)body + 12);
                        int bits = BitConverter.ToUInt16(d, (int)body + 14);
                        if (align == 0) align = channels * ((bits + 7) / 8);
                    }
                    else if (id == "data")
                    {
                        dataBytes = Math.Min(size, d.Length - body); // a streamed header may overstate it
                        break;
                    }
                    pos = body + size + (size & 1);
                }
            }
            if (rate > 0 && align > 0 && dataBytes >= 0)
                clip.length = (float)((double)dataBytes / ((double)rate * align));
            else
                Debug.LogWarning("AudioClip " + name + " is not a readable WAV file");
            return clip;
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public class Texture : Object
    {
        static long nextId;
        internal static void ResetIds() { Interlocked.Exchange(ref nextId, 0); }

        long id;
        Texture idOwner; // a MemberwiseClone copy still points at the original, so it takes a new id

        public int width { get; protected set; }
        public int height { get; protected set; }

        public IntPtr GetNativeTexturePtr()
        {
            if (idOwner != this) { id = Interlocked.Increment(ref nextId); idOwner = this; }
            return new IntPtr(id);
        }
    }

    public class Texture2D : Texture
    {
        // Rows bottom to top, in this texture's format. Replaced, never changed in place, so a
        // MemberwiseClone copy never shares later writes.
        byte[] raw;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Allocate(width, height, textureFormat);
        }

        public TextureFormat format { get; private set; }

        static int BytesPerPixel(TextureFormat f) { return f == TextureFormat.RGB24 ? 3 : 4; }

        void Allocate(int w, int h, TextureFormat f)
        {
            width = Math.Max(0, w);
            height = Math.Max(0, h);
            format = f;
            raw = new byte[(long)width * height * BytesPerPixel(f)];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (!Coroutines.AtEndOfFrame)
            {
                Debug.LogError("ReadPixels was called to read pixels from system frame buffer, while not inside drawing frame.");
                return;
            }
            // The screen is a blank opaque black frame; copy the part of it that exists into the texture.
            int sx = (int)source.x, sy = (int)source.y, sw = (int)source.width, sh = (int)source.height;
            int x0 = Math.Max(sx, 0), y0 = Math.Max(sy, 0);
            int x1 = Math.Min(sx + sw, Screen.width), y1 = Math.Min(sy + sh, Screen.height);
            byte[] p = (byte[])raw.Clone();
            int bpp = BytesPerPixel(format);
            for (int y = y0; y < y1; y++)
            {
                int ty = destY + (y - sy);
                if (ty < 0 || ty >= height) continue;
                for (int x = x0; x < x1; x++)
                {
                    int tx = destX + (x - sx);
                    if (tx < 0 || tx >= width) continue;
                    int i = (ty * width + tx) * bpp;
                    if (format == TextureFormat.RGB24) { p[i] = 0; p[i + 1] = 0; p[i + 2] = 0; }
                    else if (format == TextureFormat.RGBA32) { p[i] = 0; p[i + 1] = 0; p[i + 2] = 0; p[i + 3] = 255; }
                    else { p[i] = 255; p[i + 1] = 0; p[i + 2] = 0; p[i + 3] = 0; }
                }
            }
            raw = p;
        }

        /// <summary>
        /// Apply does nothing here, because nothing is drawn; Unity uploads the changed pixels to
        /// the graphics card.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Compression is skipped, so the format stays as it was; Unity converts the texture to a
        /// compressed format.
        /// </summary>
        public void Compress(bool highQuality) { }

        public byte[] EncodeToJPG(int quality = 75)
        {
            if (width == 0 || height == 0) return null;
            int bpp = BytesPerPixel(format);
            var rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                int src = (height - 1 - y) * width * bpp; // texture rows run bottom-up, images top-down
                int dst = y * width * 4;
                for (int x = 0; x < width; x++, src += bpp, dst += 4)
                {
                    if (format == TextureFormat.ARGB32) { rgba[dst] = raw[src + 1]; rgba[dst + 1] = raw[src + 2]; rgba[dst + 2] = raw[src + 3]; }
                    else { rgba[dst] = raw[src]; rgba[dst + 1] = raw[src + 1]; rgba[dst + 2] = raw[src + 2]; }
                    rgba[dst + 3] = 255;
                }
            }
            var info = new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Opaque);
            using (SKImage img = SKImage.FromPixelCopy(info, rgba))
            using (SKData enc = img.Encode(SKEncodedImageFormat.Jpeg, Math.Max(1, Math.Min(100, quality))))
                return enc.ToArray();
        }

        /// <summary>
        /// nativeTex is ignored, and a new blank texture is made instead; Unity wraps the existing
        /// native texture.
        /// </summary>
        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipChain, bool linear, IntPtr nativeTex)
        {
            return new Texture2D(width, height, format, mipChain);
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            Allocate(width, height, format);
            return true;
        }

        // The device's native texture is not read here.
        public void UpdateExternalTexture(IntPtr nativeTex) { }

        public void LoadRawTextureData(IntPtr data, int size)
        {
            var p = new byte[raw.Length];
            if (data == IntPtr.Zero || size < p.Length)
            {
                Debug.LogError("LoadRawTextureData: not enough data provided (will result in overread).");
                return;
            }
            Marshal.Copy(data, p, 0, p.Length);
            raw = p;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        /// <summary>
        /// Depth and format are ignored here and only the size is kept; Unity's render texture
        /// keeps both.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// A new render texture is made on every call, and ReleaseTemporary keeps nothing; Unity
        /// may hand back a pooled texture that was returned through ReleaseTemporary.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format)
        {
            return new RenderTexture(width, height, depth, format);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is copied here, so dest is left unchanged; Unity copies source into dest,
        /// through the material's shader when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        /// <summary>
        /// The active render target is not changed here; in Unity this call selects where later
        /// rendering goes.
        /// </summary>
        public static void SetRenderTarget(RenderTexture rt) { }
    }
}
