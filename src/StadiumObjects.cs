/*
 * Wraps scrolling stadium pieces along z so the field and the stands repeat without end. The tag
 * picks the window: FIELD objects stay within a 90-unit window and AUDIENCE objects within a
 * 51.55-unit one.
 */
using UnityEngine;

public class StadiumObjects : MonoBehaviour
{
    // Update is called once per frame
    
    void Update()
    {
        if (tag.Equals("FIELD"))
        {

            // Example: z -45.5 jumps to 44.5.
            if (transform.position.z <= -45)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 90);
            }
            else if (transform.position.z > 45)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 90);
            }
        }
        else if (tag.Equals("AUDIENCE"))
        {

            // The window from -26.88 to 24.67 spans exactly the 51.55 shift, so -27 wraps to
            // 24.55, back inside it.
            if (transform.position.z <= -26.88f)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 51.55f);
            }
            else if (transform.position.z > 24.67f)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 51.55f);
            }
        }
    }
}
