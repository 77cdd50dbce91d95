// Stand-in for UnityEngine's WWW, WWWForm and Caching: real HTTP GET/POST (System.Net.Http, URLs through Engine.MapUrl), file URLs, and bundles cached in <DataPath>/Cache.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AutomaticDecompression = System.Net.DecompressionMethods.All }) { Timeout = TimeSpan.FromSeconds(30) };

        readonly string mUrl;
        volatile bool mDone;
        volatile string mError;
        byte[] mBytes;
        string mText;
        float mProgress;
        AssetBundle mBundle;
        bool bundleMade;
        Dictionary<string, string> mHeaders = new Dictionary<string, string>();
        internal bool cached;

        public WWW(string url) : this(url, null, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers, form) { }
        public WWW(string url, byte[] postData) : this(url, postData ?? new byte[0], null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData ?? new byte[0], headers, null) { }
        public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData ?? new byte[0], ToDict(headers), null) { }

        WWW(string url, byte[] post, Dictionary<string, string> headers, WWWForm form)
        {
            mUrl = url;
            if (url == null) { Finish(null, "URL is null"); return; }
            Task.Run(() => Fetch(post, headers));
        }

        // For LoadFromCacheOrDownload: the request is made by the cache.
        WWW(string url, bool cachedRequest) { mUrl = url; cached = cachedRequest; }

        static Dictionary<string, string> ToDict(Hashtable h)
        {
            var d = new Dictionary<string, string>();
            if (h != null) foreach (DictionaryEntry e in h) d[e.Key.ToString()] = e.Value?.ToString();
            return d;
        }

        async Task Fetch(byte[] post, Dictionary<string, string> headers)
        {
            try
            {
                var (bytes, error, respHeaders) = await Get(mUrl, post, headers, p => mProgress = p);
                lock (this) mHeaders = respHeaders;
                Finish(bytes, error);
            }
            catch (Exception e) { Finish(null, e.Message); }
        }

        internal static async Task<(byte[] bytes, string error, Dictionary<string, string> headers)> Get(string url, byte[] post, Dictionary<string, string> headers, Action<float> progress)
        {
            var respHeaders = new Dictionary<string, string>();
            string mapped = Engine.MapUrl(url);
            string local = LocalPath(mapped);
            if (local != null)
            {
                if (!File.Exists(local)) return (null, "Couldn't open file " + local, respHeaders);
                return (await File.ReadAllBytesAsync(local), null, respHeaders);
            }
            try
            {
                using (var req = new HttpRequestMessage(post != null ? HttpMethod.Post : HttpMethod.Get, mapped))
                {
                    if (post != null)
                    {
                        req.Content = new ByteArrayContent(post);
                        string ct = "application/x-www-form-urlencoded";
                        if (headers != null && headers.TryGetValue("Content-Type", out var h)) ct = h;
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                    }
                    if (headers != null)
                        foreach (var kv in headers)
                            if (!kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    using (var resp = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead))
                    {
                        foreach (var h in resp.Headers) respHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                        foreach (var h in resp.Content.Headers) respHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                        respHeaders["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        long? total = resp.Content.Headers.ContentLength;
                        var ms = new MemoryStream();
                        using (var s = await resp.Content.ReadAsStreamAsync())
                        {
                            var buf = new byte[16384];
                            int n;
                            while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0)
                            {
                                ms.Write(buf, 0, n);
                                if (total > 0) progress?.Invoke(Math.Min(0.99f, (float)ms.Length / total.Value));
                            }
                        }
                        string error = resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        return (ms.ToArray(), error, respHeaders);
                    }
                }
            }
            catch (HttpRequestException e) { return (null, e.Message, respHeaders); }
            catch (TaskCanceledException) { return (null, "Request timeout", respHeaders); }
        }

        // file:// URLs, and jar:file://<dataPath>!/assets/<path> (the APK's StreamingAssets).
        static string LocalPath(string url)
        {
            if (url.StartsWith("jar:file://", StringComparison.Ordinal))
            {
                string rest = url.Substring("jar:file://".Length);
                int bang = rest.IndexOf("!/assets/", StringComparison.Ordinal);
                return bang < 0 ? rest : Path.Combine(rest.Substring(0, bang), "StreamingAssets", rest.Substring(bang + "!/assets/".Length));
            }
            if (url.StartsWith("file://", StringComparison.Ordinal)) return Uri.UnescapeDataString(url.Substring("file://".Length));
            if (!url.Contains("://")) return url;
            return null;
        }

        internal void Finish(byte[] bytes, string error)
        {
            lock (this) { mBytes = bytes ?? new byte[0]; mError = string.IsNullOrEmpty(error) ? null : error; mProgress = 1f; }
            mDone = true;
        }

        public string url => mUrl;
        public bool isDone => mDone;
        public string error => mError;
        public float progress => mDone ? 1f : mProgress;
        public int size => mDone ? mBytes.Length : 0;
        public Dictionary<string, string> responseHeaders { get { lock (this) return new Dictionary<string, string>(mHeaders); } }
        public byte[] bytes => mDone ? mBytes : new byte[0];
        public string text { get { if (!mDone) return ""; lock (this) return mText ??= Prefab.Decode(mBytes); } }
        public AssetBundle assetBundle
        {
            get
            {
                if (!mDone || mError != null) return null;
                lock (this)
                {
                    if (!bundleMade) { bundleMade = true; mBundle = AssetBundle.FromBytes(mBytes, mUrl); }
                    return mBundle;
                }
            }
        }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        /// <summary>
        /// The downloaded bytes are never decoded, so the clip is empty and only carries the URL's
        /// file name. Unity builds the clip from the audio data.
        /// </summary>
        public AudioClip audioClip => new AudioClip { name = Path.GetFileNameWithoutExtension(mUrl) };
        /// <summary>
        /// Both overloads ignore threeD and stream and return the same empty clip. Unity uses these
        /// arguments to choose how the clip is set up.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD) => audioClip;
        public AudioClip GetAudioClip(bool threeD, bool stream) => audioClip;
        /// <summary>
        /// Dispose does nothing here, and a download in progress keeps running. Unity's Dispose
        /// aborts the download and releases the request.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        /// <summary>
        /// The Encoding argument is ignored and UTF-8 is always used. Unity escapes with the
        /// encoding it is given.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) => EscapeURL(s);
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString((s ?? "").Replace('+', ' '));
        /// <summary>
        /// The Encoding argument is ignored here as well, and UTF-8 is always used.
        /// </summary>
        public static string UnEscapeURL(string s, Encoding e) => UnEscapeURL(s);

        public static WWW LoadFromCacheOrDownload(string url, int version) => LoadFromCacheOrDownload(url, version, 0u);
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            var w = new WWW(url, true);
            Task.Run(() => Caching.Fetch(w, url, version, crc));
            return w;
        }
    }

    public class WWWForm
    {
        readonly List<(string name, byte[] data, string file, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) => fields.Add((fieldName, e.GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream");
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, "application/octet-stream");
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { multipart = true; fields.Add((fieldName, contents, fileName ?? "file.dat", mimeType)); }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (!multipart)
                {
                    var sb = new StringBuilder();
                    foreach (var f in fields)
                    {
                        if (sb.Length > 0) sb.Append('&');
                        sb.Append(WWW.EscapeURL(f.name)).Append('=').Append(WWW.EscapeURL(Encoding.UTF8.GetString(f.data)));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                foreach (var f in fields)
                {
                    var head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" +
                        (f.file != null ? "; filename=\"" + f.file + "\"\r\nContent-Type: " + f.mime : "\r\nContent-Type: text/plain; charset=\"utf-8\"") + "\r\n\r\n";
                    var hb = Encoding.UTF8.GetBytes(head);
                    ms.Write(hb, 0, hb.Length);
                    ms.Write(f.data, 0, f.data.Length);
                    ms.Write(new byte[] { 13, 10 }, 0, 2);
                }
                var tail = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                ms.Write(tail, 0, tail.Length);
                return ms.ToArray();
            }
        }
    }

    // Downloaded bundles kept in <DataPath>/Cache with an index "url TAB version TAB file" a line.
    public static class Caching
    {
        static readonly object gate = new object();
        static string Dir => Path.Combine(Engine.DataPath, "Cache");
        static string IndexFile => Path.Combine(Dir, "index.txt");

        public static bool enabled => true;
        public static bool ready => true;
        public static long spaceOccupied { get { lock (gate) { return Directory.Exists(Dir) ? SumSizes() : 0; } } }
        /// <summary>
        /// This stub only stores the limit and never deletes cached bundles to stay under it.
        /// Unity's cache removes older bundles when space runs out.
        /// </summary>
        public static long maximumAvailableDiskSpace { get; set; } = 4L << 30;
        static long SumSizes() { long s = 0; foreach (var f in Directory.GetFiles(Dir)) s += new FileInfo(f).Length; return s; }

        static Dictionary<string, (int version, string file)> ReadIndex()
        {
            var d = new Dictionary<string, (int, string)>();
            if (!File.Exists(IndexFile)) return d;
            foreach (var line in File.ReadAllLines(IndexFile))
            {
                var p = line.Split('\t');
                if (p.Length == 3 && int.TryParse(p[1], out int v)) d[p[0]] = (v, p[2]);
            }
            return d;
        }
        static void WriteIndex(Dictionary<string, (int version, string file)> d)
        {
            Directory.CreateDirectory(Dir);
            var sb = new StringBuilder();
            foreach (var kv in d) sb.Append(kv.Key).Append('\t').Append(kv.Value.version).Append('\t').Append(kv.Value.file).Append('\n');
            File.WriteAllText(IndexFile, sb.ToString());
        }

        public static bool IsVersionCached(string url, int version)
        {
            lock (gate)
            {
                var idx = ReadIndex();
                return idx.TryGetValue(url, out var e) && e.version == version && File.Exists(Path.Combine(Dir, e.file));
            }
        }


        internal static async Task Fetch(WWW w, string url, int version, uint crc)
        {
            try
            {
                string cachedFile = null;
                lock (gate)
                {
                    var idx = ReadIndex();
                    if (idx.TryGetValue(url, out var e) && e.version == version && File.Exists(Path.Combine(Dir, e.file))) cachedFile = Path.Combine(Dir, e.file);
                }
                if (cachedFile != null) { w.Finish(File.ReadAllBytes(cachedFile), null); return; }

                var (bytes, error, _) = await WWW.Get(url, null, null, null);
                if (error != null) { w.Finish(null, error); return; }
                if (crc != 0 && Crc32(bytes) != crc) { w.Finish(null, "CRC Mismatch. Provided " + crc.ToString("x") + ", calculated " + Crc32(bytes).ToString("x") + " from data. Will not load AssetBundle '" + url + "'"); return; }
                if (AssetBundle.FromBytes(bytes, url) == null) { w.Finish(null, "Cannot load cached AssetBundle. A file of the same name is already loaded from another AssetBundle or the data is not a bundle."); return; }
                lock (gate)
                {
                    Directory.CreateDirectory(Dir);
                    string file = FileName(url, version);
                    File.WriteAllBytes(Path.Combine(Dir, file), bytes);
                    var idx = ReadIndex();
                    if (idx.TryGetValue(url, out var old) && old.file != file) File.Delete(Path.Combine(Dir, old.file));
                    idx[url] = (version, file);
                    WriteIndex(idx);
                }
                w.Finish(bytes, null);
            }
            catch (Exception e) { w.Finish(null, e.Message); }
        }

        static string FileName(string url, int version)
        {
            string path = url;
            int q = path.IndexOf('?'); if (q >= 0) path = path.Substring(0, q);
            string last = Path.GetFileName(path.TrimEnd('/'));
            foreach (var c in Path.GetInvalidFileNameChars()) last = last.Replace(c, '_');
            return (Crc32(Encoding.UTF8.GetBytes(url)).ToString("x8")) + "-" + version + "-" + last;
        }

        // CRC-32 (IEEE 802.3, as zip and zlib compute it) of the bundle file's bytes.
        static uint[] table;
        internal static uint Crc32(byte[] data)
        {
            if (table == null)
            {
                var t = new uint[256];
                for (uint i = 0; i < 256; i++) { uint c = i; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[i] = c; }
                table = t;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data) crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
