/*
 * Keeps a shadow on the ground plane under linkedObject each frame, nudged 0.05 forward when
 * isCenter or 0.1 back otherwise, and hides it past Player.renderLineZ unless it belongs to the
 * ball.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
    public bool isCenter = true;
    public GameObject linkedObject;
    public bool isBall;
    public bool isKeeper;
    public Material ballTexture;
    public Material shadowTexture;

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = linkedObject.transform.position;
        pos.y = 0f;
        if (isCenter)
            transform.position = pos + (linkedObject.transform.forward * 0.05f);
        else
            transform.position = pos - (linkedObject.transform.forward * 0.1f);
        if(pos.z > Player.renderLineZ)
        {
            if (!isBall)
                GetComponent<Renderer>().enabled = false;
        }
        else
        {
            GetComponent<Renderer>().enabled = true;
        }
        // A keeper shadow whose linked Player has number 11 is re-enabled here, so it shows
        // whatever its z.
        if(isKeeper && linkedObject.GetComponent<Player>().number == 11)
            GetComponent<Renderer>().enabled = true;
    }
}
