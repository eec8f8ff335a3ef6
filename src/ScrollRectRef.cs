using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A scroll view that asks for fresh data when pulled down past its top, and for the next page
/// when pulled up past its end, until HaveNoMoreData is set.
/// </summary>
public class ScrollRectRef : ScrollRect
{
    public delegate void LoadData();

    public event LoadData OnRefreshData;
    public event LoadData OnReloadData;

    public bool HaveNoMoreData { get; set; }

    [SerializeField] private float _pullDistance = 100;

    public override void OnEndDrag(PointerEventData eventData)
    {
        // The pull is read before the base springs the content back. Dragging the finger down
        // moves the content down, to a negative y.
        float y = content.anchoredPosition.y;
        RectTransform view = viewport != null ? viewport : (RectTransform)transform;
        float end = Mathf.Max(0, content.rect.height - view.rect.height);
        bool refresh = y < -_pullDistance;
        bool reload = y > end + _pullDistance && !HaveNoMoreData;

        base.OnEndDrag(eventData);

        if (refresh)
        {
            OnRefreshData?.Invoke();
        }
        else if (reload)
        {
            OnReloadData?.Invoke();
        }
    }
}
