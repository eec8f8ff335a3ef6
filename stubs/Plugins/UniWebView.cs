// Replaces the UniWebView plug-in: a web view that draws nothing; Load fetches the page over HTTP and reports how it went.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event ShouldCloseDelegate OnShouldClose;

    static readonly HttpClient Http = new HttpClient();
    static bool _allowAutoPlay;
    List<string> _urlSchemes = new List<string>();

    public static void SetAllowAutoPlay(bool flag)
    {
        _allowAutoPlay = flag;
    }

    public void AddUrlScheme(string scheme)
    {
        _urlSchemes.Add(scheme);
    }

    public void Load(string url)
    {
        Debug.Log("UniWebView: loading " + url);
        Task.Run(async () =>
        {
            int code;
            string message;
            try
            {
                using (HttpResponseMessage response = await Http.GetAsync(url))
                {
                    code = (int)response.StatusCode;
                    message = response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                // Android's WebView reports a failed load with a negative code (-1: unknown error).
                code = -1;
                message = e.Message;
            }
            Player.Post(() => Loaded(url, code, message));
        });
    }

    void Loaded(string url, int code, string message)
    {
        if (this == null)
        {
            return;
        }
        Debug.Log("UniWebView: " + url + " answered " + code + " " + message);
        if (code >= 200 && code < 300)
        {
            if (OnPageFinished != null)
            {
                OnPageFinished(this, code, url);
            }
        }
        else if (OnPageErrorReceived != null)
        {
            OnPageErrorReceived(this, code, message);
        }
    }
}
