/*
 * Keeps the big balloon in one far band and lets it appear only while the active target is in the
 * outArea position.
 */
using UnityEngine;

public class BigBalloon : FlyingObject
{
    public GameMgr gameMgr;
    
    protected override void Awake()
    {
        zAxisLimit = new Vector2(-30, -20);
        yAxisLimit = new Vector2(14, 15);
        xAxisLimit = new Vector2(3.3f, 3.5f);
        base.Awake();
    }

    public override void SetPosition()
    {
        // Otherwise the call is ignored and objectsOnField does not change.
        if(gameMgr.activeTarget.whereAmI.Equals(Target.WhereAmI.outArea))
            base.SetPosition();
    }
}
