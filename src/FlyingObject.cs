/*
 * Base for scenery objects that enter at the far z limit, drift with moving parents, and hide once
 * past the near limit. SetPosition shows the object at a random x and y within the limits and at
 * zAxisLimit.y. Update hides it when z drops below zAxisLimit.x, then keeps parking it at
 * zAxisLimit.y while off field.
 */
using UnityEngine;

//baseclass for other objects
//random position settings according to limits

public class FlyingObject : MonoBehaviour {
    protected Transform tr;
    public static int objectLimit = 5;
    /// <summary>
    /// Shared by every subclass that uses the base methods; SetPosition raises it and Update lowers
    /// it when an object leaves.
    /// </summary>
    public static int objectsOnField = 0;
    protected GameObject obj;
    protected Renderer[] renderers;
    protected Vector2 xAxisLimit = Vector2.zero;
    protected Vector2 yAxisLimit = Vector2.zero;
    protected Vector2 zAxisLimit = Vector2.zero;
    public bool isOnField = false;

    protected virtual void Awake()
    {
        tr = transform;
        obj = gameObject;
        // Collected once, so renderers added as children later are not toggled.
        renderers = GetComponentsInChildren<Renderer>();
    }

    protected virtual void Update()
    {
        if (tr.position.z < zAxisLimit.x && isOnField) {
            ToggleRendering(false);
            objectsOnField--;
            isOnField = false;
        }

        // Pinning z every frame stops a hidden object from being carried by parent moves until it
        // is placed again.
        if(!isOnField)
            tr.position = new Vector3(tr.position.x, tr.position.y, zAxisLimit.y);
    }

    public virtual void SetPosition() {
        objectsOnField++;
        ToggleRendering(true);
        // Float Random.Range includes both ends, so equal bounds such as Drone's y (10, 10) give
        // exactly 10.
        tr.position = new Vector3(Random.Range(xAxisLimit.x, xAxisLimit.y),
            Random.Range(yAxisLimit.x, yAxisLimit.y), zAxisLimit.y);
        isOnField = true;
    }

    protected void ToggleRendering(bool on) {
        for (int i = 0; i < renderers.Length; i++)
            renderers[i].enabled = on;
    }
}
