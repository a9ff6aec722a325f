/*
 * Moves this object along negative z at 60 units per second while in the flying state, and
 * switches to stop once z reaches 30.
 */
using UnityEngine;

public class FlyingCam : MonoBehaviour
{
    public PlaneState planeState;
    Transform tr;

    void Start()
    {
        tr = transform;
    }

    void Update()
    {


        switch (planeState)
        {
            case PlaneState.none:
                break;

            case PlaneState.flying:
                {
                    tr.position -= new Vector3(0, 0, 60f * Time.deltaTime);
                    break;
                }

            case PlaneState.stop:
                break;
        }

        // Checked every frame in every state: starting at z 90, flight stops after one second.
        if (tr.position.z <= 30)
            planeState = PlaneState.stop;
    }

    public enum PlaneState
    {
        none,
        flying,
        stop
    }
}
