// Replaces the iTween plug-in: MoveTo/RotateTo ease an object's world position or euler angles to a target over a time.
using System;
using UnityEngine;

/// <summary>
/// Each MoveTo or RotateTo reuses the target's unfinished tween of the same kind, or adds one.
/// Update then eases it on a cubic ease-out curve, unlike iTween's default of easeOutExpo, and
/// removes the component at the end.
/// </summary>
public class iTween : MonoBehaviour
{
    bool _rotate;
    bool _done;
    Vector3 _from;
    Vector3 _to;
    float _time;
    float _elapsed;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Begin(target, false, target.transform.position, position, time);
    }

    public static void RotateTo(GameObject target, Vector3 eulerAngles, float time)
    {
        Begin(target, true, target.transform.eulerAngles, eulerAngles, time);
    }

    static void Begin(GameObject target, bool rotate, Vector3 from, Vector3 to, float time)
    {
        iTween tween = null;
        foreach (iTween t in target.GetComponents<iTween>())
        {
            if (t._rotate == rotate && !t._done)
            {
                tween = t;
            }
        }
        if (tween == null)
        {
            tween = target.AddComponent<iTween>();
            tween._rotate = rotate;
        }
        if (rotate)
        {
            // Shortest way per axis; the start moves by whole turns so the end is the angles asked for.
            from = to - new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z));
        }
        tween._from = from;
        tween._to = to;
        tween._time = time;
        tween._elapsed = 0;
    }

    static float Turn(float from, float to)
    {
        float d = (to - from) % 360;
        return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
    }

    void Update()
    {
        _elapsed += Time.deltaTime;
        float t = _time > 0 ? Math.Min(1f, _elapsed / _time) : 1f;
        float e = 1 - (1 - t) * (1 - t) * (1 - t);
        Vector3 v = t < 1 ? _from + (_to - _from) * e : _to;
        if (_rotate)
        {
            transform.eulerAngles = v;
        }
        else
        {
            transform.position = v;
        }
        if (t >= 1)
        {
            _done = true;
            Destroy(this);
        }
    }
}
