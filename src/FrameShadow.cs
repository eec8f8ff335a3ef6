/*
 * Lays out eight shadow strips around a frame once, in Start, using the Width and Height of the
 * BaseFrameManager on the direct parent. The children named Up, Down, Left, Right, LeftUp,
 * RightUp, LeftDown and RightDown must all exist. Each edge strip is 0.03 thick and centred 0.015
 * outside its edge, so its inner side touches the frame. Square corner pieces fill the gaps
 * between strips, and later size changes are not picked up.
 */
using UnityEngine;

public class FrameShadow : MonoBehaviour
{
    private Transform _up;
    private Transform _down;
    private Transform _left;
    private Transform _right;
    private Transform _leftUp;
    private Transform _leftDown;
    private Transform _rightUp;
    private Transform _rightDown;

    // Start is called before the first frame update
    void Start()
    {
        //子阴影子元素
        _up = transform.Find("Up");
        _down = transform.Find("Down");
        _left = transform.Find("Left");
        _right = transform.Find("Right");
        _leftUp = transform.Find("LeftUp");
        _rightUp = transform.Find("RightUp");
        _leftDown = transform.Find("LeftDown");
        _rightDown = transform.Find("RightDown");

        //直接父类
        BaseFrameManager manager= transform.parent.GetComponent<BaseFrameManager>();
        float width = manager.Width;
        float height = manager.Height;

        // For Width 1 and Height 0.5, Up sits at y 0.265 with scale (1, 0.03), covering y 0.25 to
        // 0.28 just above the top edge.
        _up.transform.localPosition = new Vector3(0, height / 2 + 0.015f, 0);
        _up.transform.localScale = new Vector3(width, 0.03f, 1); ;


        _down.transform.localPosition = new Vector3(0,-height / 2 - 0.015f, 0);
        _down.transform.localScale = new Vector3(width, 0.03f, 1);

        _left.transform.localPosition = new Vector3(-width / 2 - 0.015f,0, 0);
        _left.transform.localScale = new Vector3(0.03f, height, 1);

        _right.transform.localPosition = new Vector3(width / 2 + 0.015f, 0, 0);
        _right.transform.localScale = new Vector3(0.03f, height, 1);

        // Corner squares take both offsets, e.g. (-0.515, 0.265) for the size above, closing the
        // gap where two edge strips end.
        _leftUp.transform.localPosition = new Vector3(-width / 2 - 0.015f,  height / 2 + 0.015f, 0);
        _leftUp.transform.localScale = new Vector3(0.03f, 0.03f, 1);

        _rightUp.transform.localPosition = new Vector3(width / 2 + 0.015f, height / 2 + 0.015f, 0);
        _rightUp.transform.localScale = new Vector3(0.03f, 0.03f, 1);

        _leftDown.transform.localPosition = new Vector3(-width / 2 - 0.015f, -height / 2 - 0.015f, 0);
        _leftDown.transform.localScale = new Vector3(0.03f, 0.03f, 1);

        _rightDown.transform.localPosition = new Vector3(width / 2 + 0.015f, -height / 2 - 0.015f, 0);
        _rightDown.transform.localScale = new Vector3(0.03f, 0.03f, 1);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
