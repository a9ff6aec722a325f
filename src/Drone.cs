/*
 * Drone at a fixed height of 10 that accepts only about 40 percent of placement requests.
 */
using UnityEngine;

public class Drone : FlyingObject
{
    protected override void Awake()
    {
        zAxisLimit = new Vector2(-26, -12);
        yAxisLimit = new Vector2(10, 10);
        xAxisLimit = new Vector2(0.0f, 3.5f);
        base.Awake();
    }

    public override void SetPosition()
    {
        if (Random.Range(0.0f, 1.0f) < 0.4f)
            base.SetPosition();
    }
}
