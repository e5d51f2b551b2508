// Stand-in for the game engine (not the real engine): WWW/WWWForm over HttpClient through the http_proxy only, and zip-backed AssetBundles.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<(string name, string value, Encoding encoding)> _fields = new List<(string, string, Encoding)>();

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) => _fields.Add((fieldName, value ?? "", e ?? Encoding.UTF8));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));

        /// <summary>application/x-www-form-urlencoded body.</summary>
        internal byte[] Encode() => Encoding.ASCII.GetBytes(string.Join("&",
            _fields.Select(f => HttpUtility.UrlEncode(f.name, Encoding.UTF8) + "=" + HttpUtility.UrlEncode(f.value, f.encoding))));
    }

    /// <summary>
    /// The request runs to its end inside the constructor. It goes only through the proxy named by the
    /// http_proxy environment variable (read on each request); without one it fails and sends nothing.
    /// </summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        byte[] _bytes = Array.Empty<byte>();
        string _error;
        AssetBundle _bundle;

        /// <summary>
        /// Unlike Unity, where the constructor returns at once and the request runs in the
        /// background, this constructor blocks until the response arrives or the ten-second timeout
        /// passes, so isDone is always true and progress is always 1.
        /// </summary>
        public WWW(string url) { Send(url, null); }
        public WWW(string url, WWWForm form) { Send(url, form); }

        /// <summary>Null on success, else a message (no proxy, refused connection, non-2xx status...).</summary>
        public string error => _error;
        public byte[] bytes => _bytes;
        public string text => Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF');
        public float progress => 1f;
        public bool isDone => true;
        public override bool keepWaiting => false;

        /// <summary>A bundle read from the downloaded bytes (a zip archive); null after an error.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (_error != null) return null;
                if (_bundle == null) _bundle = AssetBundle.FromBytes(_bytes, "downloaded data");
                return _bundle;
            }
        }

        /// <summary>
        /// The body is empty here, whereas Unity's Dispose aborts a request that is still running
        /// and frees its resources; here the request has already ended by the time Dispose can be
        /// called.
        /// </summary>
        public void Dispose() { }

        void Send(string url, WWWForm form)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            if (string.IsNullOrWhiteSpace(proxy))
            {
                _error = "No http_proxy is set: the request to " + url + " was not sent";
                return;
            }
            try
            {
                proxy = proxy.Trim();
                if (!proxy.Contains("://")) proxy = "http://" + proxy;
                var webProxy = new WebProxy(new Uri(proxy), false);
                var target = new Uri(url);
                if (webProxy.IsBypassed(target))
                {
                    _error = "The proxy would be bypassed: the request to " + url + " was not sent";
                    return;
                }
                using (var handler = new SocketsHttpHandler { Proxy = webProxy, UseProxy = true, ConnectTimeout = Timeout })
                using (var client = new HttpClient(handler) { Timeout = Timeout })
                using (var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target))
                {
                    if (form != null)
                    {
                        request.Content = new ByteArrayContent(form.Encode());
                        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage response = client.Send(request))
                    using (var body = new MemoryStream())
                    {
                        response.Content.ReadAsStream().CopyTo(body);
                        _bytes = body.ToArray();
                        if (!response.IsSuccessStatusCode)
                            _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                _error = "Request timeout";
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
        }
    }

    /// <summary>A zip archive; each entry is an asset named by its full path in the archive.</summary>
    public sealed class AssetBundle : Object
    {
        ZipArchive _zip;

        AssetBundle() { }

        internal static AssetBundle FromBytes(byte[] data, string source)
        {
            try
            {
                return new AssetBundle { _zip = new ZipArchive(new MemoryStream(data, false), ZipArchiveMode.Read), name = source };
            }
            catch (Exception e)
            {
                Console.WriteLine("[error] The AssetBundle from " + source + " can't be loaded: " + e.Message);
                return null;
            }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Console.WriteLine("[error] Unable to open archive file: " + path);
                return null;
            }
            return FromBytes(File.ReadAllBytes(path), path);
        }

        /// <summary>The full names of the archive's file entries.</summary>
        public string[] GetAllAssetNames() =>
            _zip == null ? new string[0] : _zip.Entries.Where(e => e.Name.Length > 0).Select(e => e.FullName).ToArray();

        /// <summary>AudioClip only: a clip named after the entry, its length from the WAV header.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (_zip == null || !typeof(T).IsAssignableFrom(typeof(AudioClip))) return null;
            ZipArchiveEntry entry = _zip.GetEntry(name);
            if (entry == null || entry.Name.Length == 0) return null;
            byte[] data;
            using (Stream s = entry.Open())
            using (var m = new MemoryStream())
            {
                s.CopyTo(m);
                data = m.ToArray();
            }
            return (T)(Object)AudioClip.Make(Path.GetFileNameWithoutExtension(entry.Name), WavLength(data));
        }

        /// <summary>
        /// The argument is ignored: when it is true, Unity also destroys the assets already loaded
        /// from the bundle, while this stub only closes the archive.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            _zip?.Dispose();
            _zip = null;
        }

        /// <summary>data chunk size / byte rate of the fmt chunk; 0 when it is no WAV.</summary>
        static float WavLength(byte[] d)
        {
            if (d.Length < 12 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || Encoding.ASCII.GetString(d, 8, 4) != "WAVE") return 0f;
            long pos = 12, dataSize = -1;
            uint byteRate = 0;
            while (pos + 8 <= d.Length)
            {
                string id = Encoding.ASCII.GetString(d, (int)pos, 4);
                uint size = BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan((int)pos + 4, 4));
                long body = pos + 8;
                if (id == "fmt " && body + 12 <= d.Length)
                    byteRate = BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan((int)body + 8, 4));
                else if (id == "data")
                    dataSize = Math.Min(size, d.Length - body);
                if (byteRate > 0 && dataSize >= 0) break;
                pos = body + size + (size & 1);
            }
            return byteRate > 0 && dataSize >= 0 ? (float)((double)dataSize / byteRate) : 0f;
        }
    }
}
