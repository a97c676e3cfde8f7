// Stand-in for UnityEngine.WWW (Unity does not run here): file:// and plain local paths are read at
// once; http(s):// addresses are fetched in the background with HttpClient. A coroutine yielding it
// resumes once isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWW : CustomYieldInstruction {
        /// <summary>
        /// Requests give up after 30 seconds in this stub; Unity's WWW sets no timeout of its own.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool finished;
        byte[] data = new byte[0];
        string err;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
            this.url = url;
            if (string.IsNullOrEmpty(url)) { err = "Malformed URL"; finished = true; }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                Task.Run(() => Fetch(postData, headers));
            else {
                string file = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                try { data = File.ReadAllBytes(file); } catch (Exception) { err = "Couldn't open file " + file; }
                finished = true;
            }
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers) {
            try {
                using var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var res = await http.SendAsync(req);
                data = await res.Content.ReadAsByteArrayAsync();
                if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
            } catch (Exception e) {
                err = (e.InnerException ?? e).Message;
                if (string.IsNullOrEmpty(err)) err = "Cannot connect to destination host";
            }
            finished = true;
        }

        public string url { get; }
        public bool isDone => finished;
        public string error => finished ? err : null;
        public string text => finished ? new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF') : "";
        public override bool keepWaiting => !finished;
    }
}
