// Replaces the UniWebView plug-in: a web view that draws nothing; Load fetches the page over HTTP and reports how it went.
// It has no close button, so it never raises OnShouldClose.
using UnityEngine;
using UnityEngine.Networking;

public class UniWebView : MonoBehaviour
{
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event ShouldCloseDelegate OnShouldClose;

    public static void SetAllowAutoPlay(bool flag)
    {
    }

    public void AddUrlScheme(string scheme)
    {
    }

    public void Load(string url)
    {
        Debug.Log("UniWebView: loading " + url);
        UnityWebRequest www = UnityWebRequest.Get(url);
        www.SendWebRequest().completed += operation => Loaded(url, www);
    }

    void Loaded(string url, UnityWebRequest www)
    {
        if (this == null)
        {
            return;
        }
        // Android's WebView reports a failed load with a negative code (-1: unknown error).
        int code = www.isNetworkError ? -1 : (int)www.responseCode;
        Debug.Log("UniWebView: " + url + " answered " + code + " " + www.error);
        if (code >= 200 && code < 300)
        {
            if (OnPageFinished != null)
            {
                OnPageFinished(this, code, url);
            }
        }
        else if (OnPageErrorReceived != null)
        {
            OnPageErrorReceived(this, code, www.error);
        }
    }
}
