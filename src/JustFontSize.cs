/*
 * Scales the Text's font size to a fraction of the screen width once at Start, capped at
 * maxFontSize.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[ExecuteInEditMode]
[DisallowMultipleComponent]
[System.Serializable]
public class JustFontSize : MonoBehaviour {
	public float percentOfWidth = 0.04f;

	public int maxFontSize = 50;

	void Start () 
	{
		UpdateStatus();
	}

	void UpdateStatus()
	{
		Text txt = gameObject.GetComponent<Text>();

		if(txt)
			txt.fontSize = (int)(Screen.width * percentOfWidth);
		if (txt.fontSize > maxFontSize)
			txt.fontSize = maxFontSize;
	}

	void Update () 
	{
	
	}
}
