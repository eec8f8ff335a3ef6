// Stand-in for Unity's ScrollRect: a drag moves the content; letting go puts it back inside the view.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Vector2 p = content.anchoredPosition;
            if (horizontal)
                p.x += eventData.delta.x;
            if (vertical)
                p.y += eventData.delta.y;
            content.anchoredPosition = p;
        }

        // Content is taken as anchored at the view's top left: x runs from -(overhang) to 0, y from 0 to overhang.
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            RectTransform view = viewport != null ? viewport : (RectTransform)transform;
            Vector2 p = content.anchoredPosition;
            if (horizontal)
                p.x = Math.Clamp(p.x, -Math.Max(0, content.rect.width - view.rect.width), 0);
            if (vertical)
                p.y = Math.Clamp(p.y, 0, Math.Max(0, content.rect.height - view.rect.height));
            content.anchoredPosition = p;
        }
    }
}
