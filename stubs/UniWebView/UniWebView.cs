// Stands in for UniWebView: the native web view of Android and iOS, its events and script payloads.
// No page is drawn: Load keeps the address in Url and raises OnPageStarted and OnPageFinished on
// the next two frames of the engine loop; scripts are kept (there is no script engine to run them)
// and answered on the next frame.
using System;
using System.Collections.Generic;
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
    /// <summary>False after Hide.</summary>
    public bool Visible = true;
    /// <summary>Scripts added to the page and scripts evaluated, in order.</summary>
    public readonly List<string> Scripts = new List<string>(), EvaluatedScripts = new List<string>();

    readonly List<string> history = new List<string>();
    Action loading;
    int callId;

    /// <summary>No page is drawn, so there is no spinner to show.</summary>
    public void SetShowSpinnerWhileLoading(bool flag) { }

    public void Load(string url)
    {
        history.Add(url);
        Open(url);
    }

    /// <summary>Back to the previous address of this view's history, if any.</summary>
    public void GoBack()
    {
        if (history.Count < 2) return;
        history.RemoveAt(history.Count - 1);
        Open(history[history.Count - 1]);
    }

    /// <summary>A load not yet finished raises no more events.</summary>
    public void Stop()
    {
        if (loading != null) Engine.RemoveUpdater(loading);
        loading = null;
    }

    /// <summary>The stand-in caches nothing.</summary>
    public void CleanCache() { }

    public void Hide()
    {
        Visible = false;
    }

    public void AddJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        Scripts.Add(jsString);
        Reply(completionHandler);
    }

    public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        EvaluatedScripts.Add(jsString);
        Reply(completionHandler);
    }

    // Started on the next frame, finished on the one after.
    void Open(string url)
    {
        Stop();
        Url = url;
        int frame = 0;
        loading = () =>
        {
            if (this == null) { Stop(); return; }
            if (++frame == 1) { OnPageStarted?.Invoke(this, url); return; }
            Stop();
            OnPageFinished?.Invoke(this, 200, url);
        };
        Engine.AddUpdater(loading);
    }

    void Reply(Action<UniWebViewNativeResultPayload> handler)
    {
        var payload = new UniWebViewNativeResultPayload { identifier = (++callId).ToString(), resultCode = "0", data = "" };
        if (handler != null) Engine.Post(() => handler(payload));
    }
}

public struct UniWebViewMessage
{
}

public class UniWebViewNativeResultPayload
{
    public string identifier;
    public string resultCode;
    public string data;
}
