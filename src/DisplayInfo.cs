/*
 * Shows each object in _infoList in turn, forever, after a three-second start delay. Each one is
 * activated, its UI graphics snap to transparent and fade in over 2 s, then stay for 3 s more,
 * since the 5 s wait covers the fade-in. They fade out over 2 s and the object is deactivated 3 s
 * later, so each entry takes 8 s before the index wraps to 0. An empty list ends the coroutine at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DisplayInfo : MonoBehaviour
{
    public GameObject[] _infoList;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Display());
    }

    IEnumerator Display()
    {
        yield return new WaitForSeconds(3);
        for (int i = 0; i < _infoList.Length;)
        {
            _infoList[i].SetActive(true);
            MaskableGraphic[] graphics = _infoList[i].GetComponentsInChildren<MaskableGraphic>();
            foreach (MaskableGraphic graphic in graphics)
            {
                graphic.CrossFadeAlpha(0, 0f, true);
            }
            foreach (MaskableGraphic graphic in graphics)
            {
                graphic.CrossFadeAlpha(1, 2f, true);
            }
            yield return new WaitForSeconds(5);
            foreach(MaskableGraphic graphic in graphics)
            {
                graphic.CrossFadeAlpha(0, 2f, true);
            }
            yield return new WaitForSeconds(3);
            _infoList[i].SetActive(false);
            i++;
            if (i >= _infoList.Length)
                i = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
