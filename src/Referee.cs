/*
 * Shows the referee sprite when SetPosition puts it at z 1, hides it once a visible referee passes
 * below z -22, and while hidden keeps pinning it back to z 1.
 */
using UnityEngine;

public class Referee : MonoBehaviour
{
    public Transform tr;
    SpriteRenderer spr;
    /// <summary>
    /// Static, so one flag is shared by every referee; only a visible referee crossing the -22 line
    /// clears it.
    /// </summary>
    public static bool isRefreeOnField = false;


    void Awake()
    {
        tr = transform;
        spr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if(tr.position.z < -22 && isRefreeOnField)
        {
            ToggleRendering(false);
            isRefreeOnField = false;
        }
        if (!spr.enabled)
            tr.position = new Vector3(tr.position.x, tr.position.y, 1);
    }


    public void SetPosition()
    {
        tr.position = new Vector3(tr.position.x, tr.position.y, 1);
        isRefreeOnField = true;
        ToggleRendering(true);
    }

    void ToggleRendering(bool on)
    {
        spr.enabled = on;
    }
}
