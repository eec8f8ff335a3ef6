/*
 * Sets this RectTransform's width to the parent rect's height once at Start, keeping the current
 * anchors, so it needs a parent with a RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Animations;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
[DisallowMultipleComponent]
[System.Serializable]
public class JustSliderPointWidth : MonoBehaviour {

    void UpdateStatus()
    {
        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, transform.parent.GetComponent<RectTransform>().rect.size.y);

    }

    void Start () 
	{
        UpdateStatus();
    }

	void Update () 
	{
	}
}
