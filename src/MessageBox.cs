using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message over the screen that removes itself after _duration seconds.
/// </summary>
public class MessageBox : MonoBehaviour
{
    [SerializeField] private float _duration = 2;

    public void ShowMessageBox(string msg)
    {
        GetComponentInChildren<Text>().text = msg;
        StartCoroutine(WaitForClose());
    }

    IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(_duration);
        Destroy(gameObject);
    }
}
