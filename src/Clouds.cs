/*
 * Cloud variant of the flying object that never touches the shared objectsOnField counter. It
 * repeats the base Update and SetPosition logic without the counting, and adds tinting of its
 * renderers.
 */
using UnityEngine;

public class Clouds : FlyingObject
{
    protected override void Awake()
    {
        xAxisLimit = new Vector2(0f, 1f);
        yAxisLimit = new Vector2(10, 11);
        zAxisLimit = new Vector2(-50, 0);
        base.Awake();
    }

    protected override void Update()
    {
        // Once past z -50 the cloud hides and is held at z 0 until SetPosition runs again.
        if (tr.position.z < zAxisLimit.x && isOnField)
        { 
            ToggleRendering(false);
            isOnField = false;
        }

        if(!isOnField)
            tr.position = new Vector3(tr.position.x, tr.position.y, zAxisLimit.y);
    }

    public override void SetPosition() {
        ToggleRendering(true);
        tr.position = new Vector3(Random.Range(xAxisLimit.x, xAxisLimit.y), Random.Range(yAxisLimit.x, yAxisLimit.y), zAxisLimit.y);
        isOnField = true;            
    }

    public void SetColor(Color newColor) {
        // foreach casts each element to SpriteRenderer, so every child renderer must be one.
        foreach (SpriteRenderer renderer in renderers)
            renderer.color = newColor;
    }

    public void SetActive(bool active) {
        gameObject.SetActive(false);        
    }
}
