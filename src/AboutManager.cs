/*
 * Slides the about window to the screen centre on start and fills in the version text. Closing
 * slides the window off to the right, then unloads the about scene after a one-second wait that
 * matches the tween length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AboutManager : MonoBehaviour
{
    public GameObject _mainWindow;
    public Text _versionText;

    private float screenWidth;
    private float screenHeight;

    // Start is called before the first frame update
    void Start()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        _versionText.text = "Ver. " + Helper.g_version;

        SceneManager.SetActiveScene(SceneManager.GetSceneByName("AboutScene"));
        Vector3 endPosition = new Vector3(screenWidth / 2, screenHeight / 2, 0);
        iTween.MoveTo(_mainWindow, endPosition, 1);
    }

    public void CloseClicked()
    {
        Vector3 endPosition = new Vector3(screenWidth * 1.5f, screenHeight / 2, 0);
        iTween.MoveTo(_mainWindow, endPosition, 1.0f);

        // The one-second wait matches the tween above, so the scene is unloaded only after the
        // window has moved off screen.
        StartCoroutine(WaitForHide(1));
    }

    IEnumerator WaitForHide(int sec)
    {
        yield return new WaitForSeconds(sec);

        // The validity check skips the unload when the scene is no longer loaded.
        if (SceneManager.GetSceneByName("AboutScene").IsValid())
        {
            SceneManager.UnloadSceneAsync("AboutScene");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Escape closes only while this scene is active and more than a second after the stored
        // key time. The time is updated first, so repeat presses within that second are ignored.
        if (Input.GetKeyDown(KeyCode.Escape) && SceneManager.GetActiveScene().name == "AboutScene" && Time.realtimeSinceStartup - Helper.LastPressKeyboardTime > 1)
        {
            Helper.LastPressKeyboardTime = Time.realtimeSinceStartup;
            CloseClicked();
        }
    }
}
