using UnityEngine;
using UnityEngine.UI;

public class AnimationFade : MonoBehaviour
{
    private Image _image;

    void Awake()
    {
        _image = GetComponent<Image>();
    }

    public void DisableAnimation()
    {
        // Fades to transparent over one second, then deactivates once that second has passed.
        _image.CrossFadeColor(new Color(1, 1, 1, 0), 1f, false, true);
        Invoke("DelayRun", 1);
    }

    void OnEnable()
    {
        // A near-instant fade to transparent first, so every enable starts the fade-in from zero
        // alpha.
        _image.CrossFadeColor(new Color(1, 1, 1, 0), 0.001f, false, true);
        _image.CrossFadeColor(Color.white, 1f, false, true);
    }

    void DelayRun()
    {
        gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
