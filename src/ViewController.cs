/*
 * Lazily caches the RectTransform on first access; RequireComponent ensures one exists, and the
 * null check fetches it again whenever the cache is empty.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ViewController : MonoBehaviour {

    private RectTransform cachedRectTransform;    // 캐시된 RectTransform

    /// <summary>
    /// 캐시된 RectTransform을 리턴합니다
    /// </summary>
    public RectTransform CachedRectTransform
    {
        get
        {
            if (cachedRectTransform == null)
                cachedRectTransform = this.GetComponent<RectTransform>();
            return this.cachedRectTransform;
        }
    }
}
