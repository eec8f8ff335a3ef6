using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public static class WebRequest
{
    /// <summary>
    /// Base address of the back end; ends with '/'.
    /// </summary>
    public static string ApiUrl = "https://api.arshop.example/";

    /// <summary>
    /// Posts the form to ApiUrl + path and hands the parsed answer to onSuccess; a network or HTTP
    /// error, or an answer that is not JSON, goes to onError.
    /// </summary>
    public static IEnumerator ApiPost(string path, WWWForm form, Action<JSONObject> onSuccess, Action<string> onError)
    {
        using (UnityWebRequest request = UnityWebRequest.Post(ApiUrl + path, form))
        {
            yield return request.SendWebRequest();

            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(path + ": " + request.error);
                onError?.Invoke(request.error);
                yield break;
            }

            // Only the parse is guarded: a FormatException from onSuccess is the caller's own.
            JSONObject data;
            try
            {
                data = new JSONObject(request.downloadHandler.text);
            }
            catch (FormatException e)
            {
                Debug.Log(path + ": " + e.Message);
                onError?.Invoke(e.Message);
                yield break;
            }
            onSuccess?.Invoke(data);
        }
    }
}
