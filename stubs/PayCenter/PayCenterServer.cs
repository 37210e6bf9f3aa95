// Stand-in for the pay center and the game server's api: a small HTTP server on 127.0.0.1 (a free
// port) that checks each request's signature and keeps the orders it launched. Every order is
// unpaid (status 0) until a test's own MarkPaid call; nothing succeeds on its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace PayCenter
{
    /// <summary>One request as the stand-in received it.</summary>
    public class Received
    {
        public string Api;
        public string Method;
        public Dictionary<string, string> Params;
        public bool SignOk;
        public bool Encrypted;
    }

    public class PayCenterServer : IDisposable
    {
        public const string DoneSubString = "/done/";

        readonly string AppKey, AppSecret, AuthKey, EncryptKey;
        public string BaseUrl { get; private set; }
        /// <summary>The order number or id of the latest launch.</summary>
        public string LastOrder { get; private set; }

        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        readonly List<Received> received = new List<Received>();
        readonly Dictionary<string, bool> orders = new Dictionary<string, bool>();   // order => paid
        readonly Dictionary<string, Queue<int>> failures = new Dictionary<string, Queue<int>>();
        string nextStep;
        long riskEnd;
        int orderCount;

        /// <summary>Starts on a free loopback port with the keys the client is set up with.</summary>
        public PayCenterServer(string appKey, string appSecret, string authKey, string encryptKey)
        {
            AppKey = appKey; AppSecret = appSecret; AuthKey = authKey; EncryptKey = encryptKey;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}";
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Task.Run(Loop);
        }

        // ---- test-only API ----
        /// <summary>Marks a launched order (pay center order_no or game server order_id) paid.</summary>
        public void MarkPaid(string order) { lock (gate) orders[order] = true; }

        /// <summary>Step of the next launch only: "webview" (default), "complete", "browser" or "wait_form".</summary>
        public void SetNextStep(string step) { lock (gate) nextStep = step; }

        /// <summary>charge/create answers risk_control until this many seconds from now.</summary>
        public void OpenRiskWindow(int seconds) { lock (gate) riskEnd = Now + seconds; }

        /// <summary>
        /// The next `times` requests to api fail: a code below 600 as that HTTP status, any other as
        /// the reply's code (game server) or error_code (pay center).
        /// </summary>
        public void Fail(string api, int code, int times = 1)
        {
            lock (gate)
            {
                if (!failures.TryGetValue(api, out var q)) failures[api] = q = new Queue<int>();
                for (int i = 0; i < times; i++) q.Enqueue(code);
            }
        }

        /// <summary>The requests received so far for api.</summary>
        public Received[] Requests(string api)
        {
            lock (gate) return received.Where(r => r.Api == api).ToArray();
        }

        public void Dispose() { try { listener.Close(); } catch (Exception) { } }

        static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception e) { Write(ctx, 500, "text/plain", e.Message); }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string raw = ctx.Request.RawUrl;
            int q = raw.IndexOf('?');
            string path = Uri.UnescapeDataString(q >= 0 ? raw.Substring(0, q) : raw);
            string query = q >= 0 ? raw.Substring(q + 1) : "";
            string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();

            if (path.StartsWith("/page/") || path.StartsWith(DoneSubString))
            {
                string order = path.Substring(path.IndexOf('/', 1) + 1);
                Write(ctx, 200, "text/html", path.StartsWith("/page/")
                    ? $"<html><body><h1>Pay order {order}</h1><a href=\"{BaseUrl}{DoneSubString}{order}\">Pay</a></body></html>"
                    : $"<html><body><h1>Order {order} submitted</h1></body></html>");
                return;
            }

            bool isGet = ctx.Request.HttpMethod == "GET";
            var rec = new Received { Method = ctx.Request.HttpMethod, Params = new Dictionary<string, string>() };
            var ps = isGet ? ParsePairs(query, false) : (ctx.Request.ContentType ?? "").StartsWith("application/json") ? null : ParsePairs(body, true);
            bool game = path.StartsWith("/api/");
            rec.Api = path.Substring(game ? 5 : 1);
            if (ps == null)
            {
                var json = JsonDocument.Parse(body).RootElement;
                rec.Encrypted = json.TryGetProperty("encrypted", out var enc);
                if (rec.Encrypted)
                {
                    string outer = $"encrypted={enc.GetString()}&timestamp={json.GetProperty("timestamp")}";
                    bool outerOk = Sha1(outer + AuthKey) == json.GetProperty("signature").GetString();
                    json = JsonDocument.Parse(Decrypt(enc.GetString())).RootElement;
                    if (!outerOk) json = JsonDocument.Parse("{}").RootElement;
                }
                ps = json.EnumerateObject().Select(p => new KeyValuePair<string, string>(p.Name, p.Value.ToString())).ToList();
            }
            foreach (var p in ps) rec.Params[p.Key] = p.Value;
            rec.SignOk = game ? GameSign(ps, isGet) == Get(rec.Params, "signature")
                              : Get(rec.Params, "app_key") == AppKey && PaySign(ps) == Get(rec.Params, "sign");

            int fail = 0;
            object reply;
            lock (gate)
            {
                received.Add(rec);
                if (failures.TryGetValue(rec.Api, out var fq) && fq.Count > 0) fail = fq.Dequeue();
                reply = fail != 0 ? null : game ? GameReply(rec) : PayReply(rec);
            }
            if (fail > 0 && fail < 600)
            {
                Write(ctx, fail, "text/plain", "injected failure");
                return;
            }
            if (fail != 0)
                reply = game ? (object)new { code = fail, message = "injected", time = Now } : new { status = 0, error = new { error_code = fail, error_msg = "injected" } };
            string text = JsonSerializer.Serialize(reply);
            if (game && Get(rec.Params, "gz_compress") == "1")
                text = Convert.ToBase64String(Gzip(Encoding.UTF8.GetBytes(text), CompressionMode.Compress));
            Write(ctx, 200, "application/json", text);
        }

        /// <summary>The game server's replies (under /api/).</summary>
        object GameReply(Received r)
        {
            if (!r.SignOk) return new { code = 1099, error = "signature error", time = Now };
            if (r.Api.StartsWith("charge/create/"))
            {
                string order = LastOrder = $"{Get(r.Params, "name")}_{++orderCount}";
                orders[order] = false;
                bool risk = riskEnd > Now;
                return new
                {
                    code = 0, time = Now,
                    data = new
                    {
                        step = risk ? "risk_control" : "webview", charge_id = int.Parse(Get(r.Params, "charge_id") ?? "0"), order_id = order,
                        url = $"{BaseUrl}/page/{order}", risk_charge_end_time = risk ? (long?)riskEnd : null,
                        monitor = new { sub_string = new[] { DoneSubString } },
                    },
                };
            }
            if (r.Api == "charge/webview/commit")
            {
                string order = Get(r.Params, "order_id") ?? "";
                if (!orders.TryGetValue(order, out bool paid)) return new { code = 20001, error = "order not found", time = Now };
                return new { code = 0, time = Now, data = new { status = paid ? 3 : 0, order_id = order } };
            }
            return new { code = 0, time = Now };
        }

        /// <summary>The pay center's replies: launches and the order query.</summary>
        object PayReply(Received r)
        {
            if (!r.SignOk) return new { status = 0, error = new { error_code = 1099, error_msg = "sign error" } };
            if (r.Api == "pay/paypal" || r.Api == "pay/credit_card")
            {
                string order = LastOrder = "PC" + (++orderCount).ToString("D6");
                orders[order] = false;
                string step = nextStep ?? "webview";
                nextStep = null;
                var scripts = new Dictionary<string, string> { { "/page/", Convert.ToBase64String(Encoding.UTF8.GetBytes("function all(){document.forms[0]&&document.forms[0].submit();}")) } };
                return new
                {
                    status = 1,
                    data = new
                    {
                        order_no = order, step, url = step == "webview" || step == "browser" ? $"{BaseUrl}/page/{order}" : null,
                        monitor = new { sub_string = new[] { DoneSubString } }, scripts = r.Api == "pay/credit_card" && step == "webview" ? scripts : null,
                    },
                };
            }
            if (r.Api == "pay/query")
            {
                string order = Get(r.Params, "order_no") ?? "";
                if (!orders.TryGetValue(order, out bool paid)) return new { status = 0, error = new { error_code = 404, error_msg = "order not found" } };
                return new { status = 1, data = new { order_no = order, status = paid ? 3 : 0 } };
            }
            return new { status = 0, error = new { error_code = 404, error_msg = "no such api" } };
        }

        static string Get(Dictionary<string, string> d, string key) { return d.TryGetValue(key, out var v) ? v : null; }

        /// <summary>Form bodies decode '+' as space; the game's GET query only escapes '&amp;' (as %26).</summary>
        static List<KeyValuePair<string, string>> ParsePairs(string s, bool form)
        {
            var list = new List<KeyValuePair<string, string>>();
            foreach (var part in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = part.IndexOf('=');
                string k = i >= 0 ? part.Substring(0, i) : part, v = i >= 0 ? part.Substring(i + 1) : "";
                list.Add(new KeyValuePair<string, string>(form ? WebUtility.UrlDecode(k) : Uri.UnescapeDataString(k), form ? WebUtility.UrlDecode(v) : Uri.UnescapeDataString(v)));
            }
            return list;
        }

        /// <summary>The game's rule: sorted pairs (a "file" past the first left out), then the auth key.</summary>
        string GameSign(List<KeyValuePair<string, string>> ps, bool isGet)
        {
            var sorted = ps.Where(p => p.Key != "signature").ToList();
            sorted.Sort((l, r) => string.Compare(l.Key, r.Key));
            var sb = new StringBuilder();
            for (int i = 0; i < sorted.Count; i++)
            {
                if (i > 0 && sorted[i].Key == "file") continue;
                string v = isGet && sorted[i].Key.Contains("picture") ? sorted[i].Value.Replace("&", "%26") : sorted[i].Value;
                sb.Append((i > 0 ? "&" : "") + sorted[i].Key + "=" + v);
            }
            return Sha1(sb + AuthKey);
        }

        /// <summary>The pay center's rule: ordinal-sorted pairs without sign, then the app secret.</summary>
        string PaySign(List<KeyValuePair<string, string>> ps)
        {
            var sorted = ps.Where(p => p.Key != "sign").OrderBy(p => p.Key, StringComparer.Ordinal);
            return Sha1(string.Join("&", sorted.Select(p => p.Key + "=" + p.Value)) + AppSecret);
        }

        static string Sha1(string s) { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant(); }

        static byte[] Gzip(byte[] data, CompressionMode mode)
        {
            using (var outMs = new MemoryStream())
            {
                if (mode == CompressionMode.Compress)
                    using (var gz = new GZipStream(outMs, mode)) gz.Write(data, 0, data.Length);
                else
                    using (var gz = new GZipStream(new MemoryStream(data), mode)) gz.CopyTo(outMs);
                return outMs.ToArray();
            }
        }

        /// <summary>Base64 of gzip of the Base64 AES-CBC text whose first block serves as the IV.</summary>
        string Decrypt(string encrypted)
        {
            byte[] all = Convert.FromBase64String(Encoding.UTF8.GetString(Gzip(Convert.FromBase64String(encrypted), CompressionMode.Decompress)));
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(EncryptKey);
                return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16)));
            }
        }

        static void Write(HttpListenerContext ctx, int status, string type, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type + "; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
