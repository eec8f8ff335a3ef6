using System.Globalization;
using UnityEngine;

/// <summary>
/// A tip mask shown once per version: its callers show it while the version stored under
/// _idName is older than Helper.g_version.
/// </summary>
public class Guide : MonoBehaviour
{
    public string _idName;

    public void CloseClicked()
    {
        // Remembers this version, so the tip comes back only after an update.
        PlayerPrefs.SetFloat(_idName, float.Parse(Helper.g_version, CultureInfo.InvariantCulture));
        gameObject.SetActive(false);
    }
}
