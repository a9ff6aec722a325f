/*
 * Drops a boom prefab at a random point inside four border transforms on a repeating timer and
 * removes it after four seconds, while flags feed an animator bool and a coroutine that can place
 * fire.
 */
using UnityEngine;
using System.Collections;

public class Test : MonoBehaviour
{
    private Animator animator;

    private bool isSpawn = false;
    private bool isDestroyed = false;
    public float x;
    public float y;
    public GameObject boomPrefab;
    public GameObject firePrefab;
    public Transform borderTop;
    public Transform borderBottom;
    public Transform borderLeft;
    public Transform borderRight;

    void Start()
    {
        // The first spawn comes after 5 seconds, then one every 20; each boom lasts 4 seconds.
        InvokeRepeating("Spawn",5,20);
    }
    private void Awake()
    {
        animator = GetComponent<Animator>();
    }
    private void AnimationUpdate()
    {
        // Reset to false first, so the bool is true only while isDestroyed holds.
        animator.SetBool("isDestroyed", false);
        if (isDestroyed)
        {
        animator.SetBool("isDestroyed", true);
        }
    }
    void Update()
    {
        
    }
    void Spawn()
    {
        float  randomX = Random.Range(borderLeft.position.x, borderRight.position.x);
        float randomY = Random.Range(borderBottom.position.y, borderTop.position.y);

        GameObject boom = Instantiate(boomPrefab, new Vector2(randomX, randomY), Quaternion.identity);
        isSpawn = true;
        Destroy(boom, 4f);
        
    }
    
    IEnumerator MakeFire()
    {
        // Checked before isDestroyed, so once Spawn has run, the fire branch is skipped.
        if (isSpawn)
        {
           

            yield return new WaitForSeconds(4f);
            isDestroyed = true;
          
        }
        else if (isDestroyed)
        {
            // Fire sits at the fixed x and y fields, not at the boom's position, and lasts 2.2
            // seconds.
            GameObject fire = Instantiate(firePrefab, new Vector2(x, y), Quaternion.identity);
            yield return new WaitForSeconds(2.2f);
            Destroy(fire);
        }
    }
}
