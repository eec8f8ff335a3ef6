/*
 * Shows a frame rate averaged over updateInterval seconds of real time, counting frames in Update
 * and drawing the latest result as an on-screen label.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;
    private float lastInterval;
    private int frames = 0;
    private float fps;
    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }
    void OnGUI()
    {
        GUIStyle style = new GUIStyle();
        style.normal.background = null;
        style.normal.textColor = new Color(0, 0, 0);
        style.fontSize = 40;
        GUI.Label(new Rect(150, 150, 300, 300), fps.ToString("f2") + " FPS", style);
    }
    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // Example: 31 frames counted after 0.51 seconds gives about 60.8; real time is
            // unaffected by Time.timeScale.
            fps = frames / (timeNow - lastInterval);
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
