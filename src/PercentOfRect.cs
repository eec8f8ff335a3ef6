/*
 * Sizes the RectTransform from a percentage of the screen, on Start and whenever WidthPercent or
 * HeightPercent is set through its property. A positive width percent takes precedence over the
 * height percent; when neither is positive, nothing changes.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
[DisallowMultipleComponent]
[System.Serializable]
public class PercentOfRect : MonoBehaviour {
    
	[SerializeField]
	[SetProperty("WidthPercent")]
	private float _widthPercent;
    
	[SerializeField]
	[SetProperty("HeightPercent")]
	[Header("如果设置了宽度百分比，则高度百分比会被忽略")]
	private float _heightPercent;
	

	//限定为正方形
	public bool 正方形 = true;

	public float WidthPercent
	{ 
		get
		{
			return _widthPercent;
		}
		set
		{
			_widthPercent = value;
			UpdateStatus();
		}
	}

	public float HeightPercent
	{ 
		get
		{
			return _heightPercent;
		}
		set
		{
			_heightPercent = value;
			UpdateStatus();
		}
	}

	void Awake ()
	{
	}

	void Start () {
		UpdateStatus();
	}

	public void UpdateStatus()
	{
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        if (正方形)
        {
            if (_widthPercent > 0)
            {

                // Square mode uses one screen dimension for both sides, e.g. a 1080 pixel wide
                // screen at 50 percent gives 540 by 540.
                GetComponent<RectTransform>().sizeDelta = new Vector2(screenSize.x * WidthPercent * 0.01f, screenSize.x * WidthPercent * 0.01f);
            }
            else if (HeightPercent > 0)
            {

                GetComponent<RectTransform>().sizeDelta = new Vector2(screenSize.y * HeightPercent * 0.01f, screenSize.y * HeightPercent * 0.01f);
            }
        }
        else
        {
            // In non-square mode only the chosen side changes, and the other keeps its current
            // sizeDelta.
            if (_widthPercent > 0)
            {

                GetComponent<RectTransform>().sizeDelta = new Vector2(screenSize.x * WidthPercent * 0.01f, GetComponent<RectTransform>().sizeDelta.y);
            }
            else if (HeightPercent > 0)
            {

                GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, screenSize.y * HeightPercent * 0.01f);
            }
        }
	}
	
    void Update()
    {
    }
}
