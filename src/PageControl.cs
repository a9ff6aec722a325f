/*
 * Keeps one page-indicator toggle per page by cloning a hidden template beside it and destroying
 * extras, and switches on the toggle for the current page.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageControl : MonoBehaviour {

    [SerializeField]
    private Toggle indicatorBase;

    private List<Toggle> indicators = new List<Toggle>();

    private void Awake() {
        indicatorBase.gameObject.SetActive(false);
    }

    public void SetNumberOfPages(int number) {
        // Grows by cloning from the current count, or shrinks from the end so the first toggles
        // and their order stay; an equal count changes nothing.
        if (indicators.Count < number) {
            for (int i = indicators.Count; i < number; ++i) {
                Toggle newIndicator = Instantiate(indicatorBase);
                newIndicator.gameObject.SetActive(true);
                newIndicator.transform.SetParent(indicatorBase.transform.parent);
                newIndicator.transform.localScale = indicatorBase.transform.localScale;
                newIndicator.isOn = false;
                indicators.Add(newIndicator);
            }
        }
        else if (indicators.Count > number) {
            for (int i = indicators.Count - 1; i >= number; --i) {
                Destroy(indicators[i].gameObject);
                indicators.RemoveAt(i);
            }
        }
    }

    public void SetCurrentPage(int index) {
        // Out-of-range indexes are ignored, and other toggles are not switched off here.
        if (index >= 0 && index <= indicators.Count - 1) {
            indicators[index].isOn = true;
        }
    }
}
