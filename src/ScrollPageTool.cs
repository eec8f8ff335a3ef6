using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages of a horizontal scroll view (on the same object), each as wide as the viewport.
/// </summary>
public class ScrollPageTool : MonoBehaviour
{
    public void SetPageIndex(int index)
    {
        ScrollRect scrollRect = GetComponent<ScrollRect>();
        RectTransform view = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)transform;
        Vector2 position = scrollRect.content.anchoredPosition;
        position.x = -index * view.rect.width;
        scrollRect.content.anchoredPosition = position;
    }
}
