using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The loading overlay, on the scene object named "loading"; showing and hiding it is activating
/// and deactivating that object.
/// </summary>
public class LoadingManager : MonoBehaviour
{
    public void ShowLoading()
    {
        gameObject.SetActive(true);
        SetProgress("");
    }

    public void HideLoading()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Progress runs from 0 to 1 and shows as a whole percentage: 0.456 gives "45%".
    /// </summary>
    public void ShowLoadingWithProgress(float progress)
    {
        gameObject.SetActive(true);
        SetProgress((int)(progress * 100) + "%");
    }

    /// <summary>
    /// Opens a scene over the current one, with the overlay up until it has loaded.
    /// </summary>
    public void LoadSceneAdd(string sceneName)
    {
        ShowLoading();
        StartCoroutine(LoadSceneAsync(sceneName));
    }

    IEnumerator LoadSceneAsync(string sceneName)
    {
        yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        HideLoading();
    }

    public void LoadSceneSingleWithoutLoading(string sceneName)
    {
        SceneManager.LoadSceneAsync(sceneName);
    }

    private void SetProgress(string text)
    {
        transform.Find("Progress").GetComponent<Text>().text = text;
    }
}
