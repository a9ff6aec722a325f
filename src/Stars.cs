using UnityEngine;
using UnityEngine.UI;

public class Stars : MonoBehaviour
{
    public Image[] stars;
    // Start is called before the first frame update
    void Start()
    {
        // Assumes at least five images are assigned.
        for (int i = 0; i < 5; i++)
            stars[i].enabled = false;
    }

    /// <summary>
    /// Only turns stars on, so lowering num later leaves extra stars lit; num above the array
    /// length throws.
    /// </summary>
    public void SetStarNum(int num)
    {
        for (int i = 0; i < num; i++)
            stars[i].enabled = true;
    }
}
