// Stands in for BestHTTP: HTTPRequest/HTTPResponse and HTTPHelper's two error strings
// (declarations; the network helper gives them behaviour over HttpClient).
using System;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        public HTTPRequestStates State;
        public byte[] RawData;
        public TimeSpan Timeout = TimeSpan.FromSeconds(60);
        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback) { }
        public void SetHeader(string name, string value) { }
        public void AddField(string fieldName, string value) { }
        public void AddBinaryData(string fieldName, byte[] content) { }
        public HTTPRequest Send() { return this; }
    }

    public class HTTPResponse
    {
        public bool IsSuccess;
        public string DataAsText;
    }

    public static class HTTPHelper
    {
        public static string ToHTTPResponseErrorString(HTTPResponse resp) { return ""; }
        public static string ToRequestErrorString(HTTPRequest req) { return ""; }
    }
}
