using UnityEngine;

public class SubCam : MonoBehaviour
{
    public CamMgr mainCamera;
    public Camera subCamera;

    void LateUpdate()
    {
        // Copies the main camera's view matrix each frame, after movement.
        subCamera.worldToCameraMatrix = mainCamera.camMatrix;
    } 
}
