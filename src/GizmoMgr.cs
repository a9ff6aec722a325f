/*
 * Draws scene-view guide lines across x from -2.9 to 2.9 at z positions read from the GameMgr on
 * this object: magenta for node bounds, yellow for the zoom and camera-detection pivots, and green
 * for the shoot zoom pivot.
 */
using UnityEngine;

public class GizmoMgr : MonoBehaviour
{
    public GameMgr gameMgr;

    void Start ()
    {
        gameMgr = GetComponent<GameMgr>();
    }

    void OnDrawGizmos()
    {
        // OnDrawGizmos also runs in the editor outside play mode, where Start has not run, so the
        // lookup is repeated here.
        if (gameMgr == null)
            gameMgr = GetComponent<GameMgr>();
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(new Vector3 (2.9f, 0, gameMgr.nodeBotPosition), new Vector3(-2.9f, 0, gameMgr.nodeBotPosition));
        Gizmos.DrawLine(new Vector3(2.9f, 0, gameMgr.nodeTopPosition), new Vector3(-2.9f, 0, gameMgr.nodeTopPosition));
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(new Vector3(2.9f, 0, gameMgr.zoomInPivot), new Vector3(-2.9f, 0, gameMgr.zoomInPivot));
        Gizmos.DrawLine(new Vector3(2.9f, 0, gameMgr.cameraDetectionPivot), new Vector3(-2.9f, 0, gameMgr.cameraDetectionPivot));
        Gizmos.color = Color.green;
        Gizmos.DrawLine(new Vector3(2.9f, 0, gameMgr.shootZoomInPivot), new Vector3(-2.9f, 0, gameMgr.shootZoomInPivot));
    }
}
