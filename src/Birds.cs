/*
 * Flock at a fixed height. Start enables each child's Animator in turn after a random delay, so
 * the birds do not flap in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Birds : FlyingObject
{
    public Birds() {
    }

    protected override void Awake()
    {
        zAxisLimit = new Vector2(-26, -10);
        yAxisLimit = new Vector2(8.75f, 8.75f);
        xAxisLimit = new Vector2(-0.5f, 3);
        base.Awake();
    }

    IEnumerator Start()
    {
        for (int i = 0; i < tr.childCount; i++)
        {
            // Each child waits 0 to 1 s, so three birds start over up to three seconds.
            yield return new WaitForSeconds(Random.Range(0f, 1f));
            tr.GetChild(i).GetComponent<Animator>().enabled = true;
        }
    }
}
