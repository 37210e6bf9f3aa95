// Stand-in for the BestHTTP plugin: HTTPRequest/HTTPResponse sent for real through HttpClient; the
// finished callback runs on the engine's frame loop (Engine.Post), never inside Send. HTTPHelper's
// two error strings are the project's own helpers.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    /// <summary>Stock ordinals: -(int)State is used as an error code.</summary>
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, TimedOut = 7 }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
        public byte[] Data { get; internal set; }
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public string DataAsText { get { return Data == null ? "" : Encoding.UTF8.GetString(Data); } }
    }

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient() { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; private set; }
        public OnRequestFinishedDelegate Callback;
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }
        public byte[] RawData;
        public TimeSpan Timeout = TimeSpan.FromSeconds(60);

        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, byte[]>> binaries = new List<KeyValuePair<string, byte[]>>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public void SetHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public void AddBinaryData(string fieldName, byte[] content) { binaries.Add(new KeyValuePair<string, byte[]>(fieldName, content)); }

        /// <summary>Body: RawData if set, else multipart when binary data was added, else a url-encoded form.</summary>
        HttpRequestMessage Build()
        {
            var msg = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            if (RawData != null)
                msg.Content = new ByteArrayContent(RawData);
            else if (binaries.Count > 0)
            {
                var multi = new MultipartFormDataContent();
                foreach (var f in fields) multi.Add(new StringContent(f.Value), f.Key);
                foreach (var b in binaries) multi.Add(new ByteArrayContent(b.Value), b.Key, b.Key);
                msg.Content = multi;
            }
            else if (fields.Count > 0)
                msg.Content = new FormUrlEncodedContent(fields);
            foreach (var h in headers)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    if (msg.Content != null) msg.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                }
                else
                    msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return msg;
        }

        static int inFlight;

        /// <summary>While a request is in flight each frame takes a little real time, so the reply
        /// comes within a few frames however fast the host runs them.</summary>
        static void Pace()
        {
            // This stub sleeps the frame loop 2 ms per frame while any request is in flight, which
            // BestHTTP never does.
            if (Volatile.Read(ref inFlight) > 0) Thread.Sleep(2);
            else Engine.RemoveUpdater(Pace);
        }

        public HTTPRequest Send()
        {
            Interlocked.Increment(ref inFlight);
            Engine.AddUpdater(Pace);
            _ = Run(Build());
            return this;
        }

        async Task Run(HttpRequestMessage msg)
        {
            HTTPRequestStates state;
            HTTPResponse resp = null;
            Exception error = null;
            using (var cts = new CancellationTokenSource(Timeout))
            {
                try
                {
                    using (var r = await client.SendAsync(msg, cts.Token).ConfigureAwait(false))
                    {
                        resp = new HTTPResponse { StatusCode = (int)r.StatusCode, Message = r.ReasonPhrase, Data = await r.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false) };
                    }
                    state = HTTPRequestStates.Finished;
                }
                catch (OperationCanceledException e) { state = HTTPRequestStates.TimedOut; error = e; }
                catch (Exception e) { state = HTTPRequestStates.Error; error = e; }
            }
            Interlocked.Decrement(ref inFlight);
            Engine.Post(() =>
            {
                // State stays Initial until the callback runs, unlike BestHTTP, which moves it
                // through Queued and Processing while the request is sent.
                State = state;
                Exception = error;
                Callback?.Invoke(this, resp);
            });
        }
    }

    public static class HTTPHelper
    {
        public static string ToHTTPResponseErrorString(HTTPResponse resp)
        {
            if (resp == null) return "no response";
            return $"Status Code: {resp.StatusCode}, Message: {resp.Message}, Data: {resp.DataAsText}";
        }

        public static string ToRequestErrorString(HTTPRequest req)
        {
            return $"State: {req.State}" + (req.Exception != null ? ", Exception: " + req.Exception.Message : "");
        }
    }
}
