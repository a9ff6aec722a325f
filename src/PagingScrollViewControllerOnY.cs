using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Vertical scroll view that moves its content one grid cell per page and drives a page indicator
/// when the scene gives it one.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class PagingScrollViewControllerOnY : ViewController, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    private PageControl pageControl;

    protected int pageIndex;

    private ScrollRect cachedScrollRect;

    public ScrollRect CachedScrollRect
    {
        get
        {
            if (cachedScrollRect == null)
                cachedScrollRect = GetComponent<ScrollRect>();
            return cachedScrollRect;
        }
    }

    private float PageHeight
    {
        get { return CachedScrollRect.content.GetComponent<GridLayoutGroup>().cellSize.y; }
    }

    // Page n sits n cell heights up, so the content's y is -n cells.
    public virtual void SetPage(int index)
    {
        pageIndex = index;
        RectTransform content = CachedScrollRect.content;
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, -index * PageHeight);
        if (pageControl != null)
        {
            pageControl.SetNumberOfPages(content.childCount);
            pageControl.SetCurrentPage(index);
        }
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
    }

    // Snaps to the nearest page when the finger lifts.
    public virtual void OnEndDrag(PointerEventData eventData)
    {
        SetPage(Mathf.RoundToInt(-CachedScrollRect.content.anchoredPosition.y / PageHeight));
    }
}
