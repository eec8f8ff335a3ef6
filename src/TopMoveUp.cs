/*
 * Moves this UI element to a fixed vertical screen position and keeps its x. Tall screens, where
 * height is at least twice the width, get the larger offset. Outside LoginRegScene this happens in
 * Awake, measured down from the screen height; in that scene it happens in Start.
 */
using UnityEngine;

public class TopMoveUp : MonoBehaviour
{
    private void Awake()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LoginRegScene") return;
        float width = Screen.width;
        float height = Screen.height;
        // For example, 1080x1920 (ratio 1.78) puts y at 1920-65=1855, and 1080x2340 (ratio 2.17)
        // puts it at 2340-130=2210.
        if (height / width < 2)
        {

            GetComponent<RectTransform>().position = new Vector3(GetComponent<RectTransform>().position.x, height - 65, 0);
        }
        else
        {
            GetComponent<RectTransform>().position = new Vector3(GetComponent<RectTransform>().position.x, height - 130, 0);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "LoginRegScene") return;
        float width = Screen.width;
        float height = Screen.height;
        if (height / width < 2)
        {

            GetComponent<RectTransform>().position = new Vector3(GetComponent<RectTransform>().position.x, -65, 0);
        }
        else
        {
            GetComponent<RectTransform>().position = new Vector3(GetComponent<RectTransform>().position.x, -130, 0);
        }
    }

}
