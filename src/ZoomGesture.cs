/*
 * Pinch-zooms the hand-mode model camera by moving it along its local z axis. The previous frame's
 * two touches are kept. When the second finger lands they are only recorded; after that, the
 * change in distance between the fingers moves the camera.
 */
using UnityEngine;

public class ZoomGesture : MonoBehaviour
{
    Camera _camera;

    Touch oldTouch1;  //第0根手指
    Touch oldTouch2;  //第1根手指

    void Start()
    {
        // 获取主摄像机  
        _camera = GameObject.Find("Normal/FreeLookRoot/FreeLookCameraRig/Pivot/Normal Model Camera").GetComponent<Camera>();
    }

    void Update()
    {
        if (Input.touchCount < 2)
        {
        }
        else
        {
            //记录单点触控的时候第一根和第二根手指

            //当前的点击
            Touch newTouch1 = Input.GetTouch(0);
            Touch newTouch2 = Input.GetTouch(1);

            //第二根手指点击瞬间
            if (newTouch2.phase == TouchPhase.Began)
            {

                oldTouch2 = newTouch2;
                oldTouch1 = newTouch1;
                return;
            }

            //两根手指已点击
            //计算上前点击的差和现在点击的差

            float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
            float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);

            //计算缩放比例
            float offset = newDistance - oldDistance;

            // Distance changes of 10 pixels or less are dropped rather than added up, because the
            // old touches are overwritten anyway. Example: a 50-pixel spread gives an offset of
            // 0.05, which moves z from -3 to -2.95, clamped to the range -8 to -1.
            if (Mathf.Abs(offset) > 10)
            {
                offset /= 1000;
                float z = _camera.transform.localPosition.z + offset;
                if(z > -1)
                    z = -1;
                if(z < -8)
                    z = -8;
                _camera.transform.localPosition = new Vector3(0, 0, z);
            }

            //记录本次触控
            oldTouch1 = newTouch1;
            oldTouch2 = newTouch2;
        }
    }
}
