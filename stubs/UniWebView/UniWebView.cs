// Stands in for UniWebView: the web view component, its events and script payloads
// (declarations; the payments helper gives them behaviour).
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void PageProgressChangedDelegate(UniWebView webView, float progress);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public delegate void FileDownloadStarted(UniWebView webView, string remoteUrl, string fileName);
    public delegate void FileDownloadFinished(UniWebView webView, int errorCode, string remoteUrl, string diskPath);

    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event PageProgressChangedDelegate OnPageProgressChanged;
    public event MessageReceivedDelegate OnMessageReceived;
    public event ShouldCloseDelegate OnShouldClose;
    public event FileDownloadStarted OnFileDownloadStarted;
    public event FileDownloadFinished OnFileDownloadFinished;

    public string Url { get; private set; }
    public Color BackgroundColor;
    public void SetShowSpinnerWhileLoading(bool flag) { }
    public void Load(string url, bool skipEncoding = false, string readAccessURL = null) { Url = url; }
    public void GoBack() { }
    public void Stop() { }
    public void CleanCache() { }
    public bool Hide(bool fade = false, int edge = 0, float duration = 0.4f, Action completionHandler = null) { return true; }
    public void AddJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null) { }
    public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null) { }
}

public struct UniWebViewMessage
{
    public string RawMessage;
}

public class UniWebViewNativeResultPayload
{
    public string identifier;
    public string resultCode;
    public string data;
}
