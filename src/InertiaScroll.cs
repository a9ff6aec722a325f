/*
 * Adds snapping to a paged vertical scroll view. After a drag is released, a coroutine that polls
 * every 0.1 seconds waits until the scroll speed falls below snappingThreshold, then moves to the
 * page nearest the content position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

// 관성 타입 스크롤
public class InertiaScroll : PagingScrollViewControllerOnY, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    private float snappingThreshold;

    private bool isMoving = false;
    private bool isTouched = false;

    private GridLayoutGroup grid;
    private WaitForSeconds tenthWait = new WaitForSeconds(0.1f);

    void OnEnable()
    {
        StartCoroutine(AltUpdate());
    }

    void Start()
    {
        grid = CachedScrollRect.content.GetComponent<GridLayoutGroup>();
    }


    public override void OnBeginDrag(PointerEventData eventData)
    {
        isMoving = true;
        isTouched = true;
        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        isTouched = false;
    }

    IEnumerator AltUpdate()
    {
        while (true)
        {
            // 멈춰 있을 때
            if (Mathf.Abs(CachedScrollRect.velocity.y) < snappingThreshold && isMoving && !isTouched)
            {
                // isMoving is set only in OnBeginDrag, so no snap happens before the first drag,
                // and grid, assigned in Start, is set by then.
                isMoving = false;

                // 몇 번칸에 멈추어 있는지?
                int selectedPage = Mathf.RoundToInt(-CachedScrollRect.content.anchoredPosition.y / grid.cellSize.y);

                // Page is the rounded value of -y divided by the cell height: with
                // anchoredPosition.y at -260 and cells 100 tall this gives 2.6, so page 3.
                SetPage(selectedPage);
            }

            yield return tenthWait;
        }
    }

    public override void SetPage(int index)
    {
        base.SetPage(index);
        OnSetPage();
    }

    /// <summary>
    /// Empty hook that subclasses can override to react after each SetPage.
    /// </summary>
    protected virtual void OnSetPage()
    {
    }
}
