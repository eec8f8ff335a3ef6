/*
 * Collects a feedback text and a contact string and, after length checks, posts them with the user
 * id, showing either a success message or the server's msg. The window slides in on Start, and
 * closing slides it out before this additively loaded scene is unloaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FeedbackManager : MonoBehaviour
{
    public LoadingManager _loading;
    public Text _content;
    public Text _contact;
    public GameObject _mainWindow;
    private float screenWidth;
    private float screenHeight;

    

    void Start()
    {
        _loading.gameObject.SetActive(false);
        // Becomes the active scene so that the Escape check in Update matches it.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("FeedbackScene"));
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        Vector3 position = new Vector3(screenWidth / 2, screenHeight / 2, 0);
        iTween.MoveTo(_mainWindow, position, 1.0f);
    }

    public void SubmitClicked()
    {
        string content = _content.text;
        string contact = _contact.text;
        // The content needs at least 2 characters and the contact at least 5. For example, content
        // "ok" with contact "1234" fails only the contact check, so nothing is sent.
        if (content.Length < 2) {
            Helper.ShowMessageBox("请填写反馈信息");
        } else if (contact.Length < 5) {
            Helper.ShowMessageBox("请填写联系方式");
        } else
        {
            _loading.ShowLoading();
            SignWWWForm form = new SignWWWForm();
            form.AddField("userId", UserCenter.UserId);
            form.AddField("fb_content", content);
            form.AddField("fb_liaison", contact);
            StartCoroutine(WebRequest.ApiPost("User/UserContact.php", form, data =>
            {
                _loading.HideLoading();
                if (data["success"].b)
                {
                    Helper.ShowMessageBox("发送成功,我们会尽快与您取得联系");
                } else
                {
                    Helper.ShowMessageBox(data["msg"].str);
                }
            }, error =>
            {
                _loading.HideLoading();
                Helper.ShowMessageBox("网络不给力，请稍后再试。");
            }));
        }

        
    }

    public void CloseClicked()
    {
        Vector3 position = new Vector3(screenWidth * 1.5f, screenHeight / 2, 0);
        iTween.MoveTo(_mainWindow, position, 1.0f);
        StartCoroutine(WaitForHide(1));
    }

    /// <summary>
    /// After the slide-out it unloads the scene only if it is still loaded, and this does not
    /// change the active scene.
    /// </summary>
    IEnumerator WaitForHide(int sec)
    {
        yield return new WaitForSeconds(sec);
        if (SceneManager.GetSceneByName("FeedbackScene").IsValid())
        {
            SceneManager.UnloadSceneAsync("FeedbackScene");
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Escape triggers the same close as the button, throttled by the one-second timestamp
        // shared in Helper.
        if (Input.GetKeyDown(KeyCode.Escape) && SceneManager.GetActiveScene().name == "FeedbackScene" && Time.realtimeSinceStartup - Helper.LastPressKeyboardTime > 1)
        {
            Helper.LastPressKeyboardTime = Time.realtimeSinceStartup;
            CloseClicked();
        }
    }
}
