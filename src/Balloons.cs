/*
 * Places balloons in one of two layouts: high at full scale, or lower at 0.6 scale, each with a
 * random left or right x band. The base class then picks a point inside these limits.
 */
using UnityEngine;

public class Balloons : FlyingObject
{
    protected override void Awake()
    {
        base.Awake();
        zAxisLimit = new Vector2(-30, 0);
    }

    public override void SetPosition()
    {
        // Integer Random.Range(0, 2) returns 0 or 1, so each layout has even odds.
        int ran = Random.Range(0, 2);

        if (ran == 0)
        {
            yAxisLimit = new Vector2(11, 12);
            tr.localScale = Vector3.one;
            if (Random.Range(0, 2) == 0)
                xAxisLimit = new Vector2(-1.25f, -0.25f);
            else
                xAxisLimit = new Vector2(3.0f, 3.3f);
        }
        else
        {
            yAxisLimit = new Vector2(6, 7);
            tr.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            if (Random.Range(0, 2) == 0)
                xAxisLimit = new Vector2(-3, -2);
            else
                xAxisLimit = new Vector2(2, 3);
        }
        // The limits must be set before this call because the base reads them.
        base.SetPosition();
    }
}
