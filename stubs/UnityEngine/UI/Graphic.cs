// Stand-in for Unity's Graphic: a UI element's colour and its cross-fades (which tint, not change, `color`).
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        private Color _fade = Color.white;
        private int _fadeId;

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        // Stand-in only: the colour as drawn, `color` tinted by the running cross-fade.
        public Color shownColor
        {
            get { return color * _fade; }
        }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFade(targetColor, duration, true, useAlpha);
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFade(new Color(1, 1, 1, alpha), duration, false, true);
        }

        private void CrossFade(Color target, float duration, bool useRGB, bool useAlpha)
        {
            Color from = _fade;
            if (!useRGB)
                target = new Color(from.r, from.g, from.b, target.a);
            if (!useAlpha)
                target.a = from.a;
            int id = ++_fadeId;
            if (duration <= 0 || !gameObject.activeInHierarchy)
                _fade = target;
            else
                StartCoroutine(Fade(id, from, target, duration));
        }

        // Takes its first step at once, as Unity's tween does; a newer fade stops it.
        private IEnumerator Fade(int id, Color from, Color to, float duration)
        {
            float elapsed = 0;
            while (id == _fadeId && elapsed < duration)
            {
                elapsed += Time.deltaTime;
                _fade = Color.Lerp(from, to, elapsed / duration);
                yield return null;
            }
        }
    }
}
