/*
 * Drives the look of one node marker through the material and scale of its first child, using
 * coroutines for blink, fade-out and grow-in effects. NodeBlinking and NodeDisappear set the
 * disappeared flag, and NodeAppear replays its grow-in only when that flag is set, then clears it.
 */
using UnityEngine;
using System.Collections;

public class Node : MonoBehaviour {

    public enum NodeState { beforeStart, normal, blinking, disappearing, appearing, shootDef, touched, turnedOff }
    public NodeState nodeState;
    public bool isFollowing = true;
    public float blinkingInterval;

    bool visible;
    bool disappeared;
    float intervalTime;
    float touchDisappearTime = 0.3f;

    public Material nodeMat;
    float timeSaved;
    Transform nodeTr;

    void Awake() {
        nodeState = NodeState.normal;
        visible = true;
        // Starts true so that the first NodeAppear runs the grow-in.
        disappeared = true;
        intervalTime = blinkingInterval;
        // sharedMaterial is shared by every renderer that uses it, so alpha and colour changes
        // here show on all nodes with that material.
        nodeMat = transform.GetChild(0).GetComponent<Renderer>().sharedMaterial;
        timeSaved = 0;
        nodeTr = transform.GetChild(0);
    }

    public void SetAlpha(float value) {

        Color col = nodeMat.color;
        col.a = value;
        nodeMat.SetColor("_Color", col);     
    }

    public void NodeNormal() {

        isFollowing = true;
        nodeMat.SetColor("_Color", new Color(1f, 1f, 1f));
        SetAlpha(0.3f);
        nodeTr.localScale = new Vector3(nodeTr.localScale.x, 0.05f, nodeTr.localScale.z);
        
    }

    public IEnumerator NodeAlphaBlinking() {

        isFollowing = false;
        for(int i=0; i<5; i++)
        {
            SetAlpha(0);
            yield return new WaitForSeconds(0.05f);
            SetAlpha(1);
            yield return new WaitForSeconds(0.05f);
        }
    }

    public IEnumerator NodeAlphaTween() {

        SetAlpha(1);
        yield return new WaitForSeconds(0.3f);
        SetAlpha(0.3f);
    }

    //Show shootable nodes
    public IEnumerator NodeBlinking(Color newColor) {

        nodeMat.SetColor("_Color", newColor);

        for (int i = 0; i < 5; i++)
        {
            SetAlpha(1f);
            // Realtime waits keep this blink running even when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.05f);
            SetAlpha(0f);
            yield return new WaitForSecondsRealtime(0.05f);
        }

        disappeared = true;

        // color invisible
        nodeMat.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
    }

    // hide node
    public IEnumerator NodeDisappear()
    {

        for (int i = 0; i < 5; i++) {
            // Alpha steps 0.24, 0.18, 0.12, 0.06, 0, ending fully transparent.
            SetAlpha((0.8f - 0.2f*i)*0.3f);
            yield return new WaitForSeconds(0.02f);
        }

        disappeared = true;
 
    }

    public IEnumerator NodeAppear()
    {
        isFollowing = true;

        if (disappeared)
        {
            nodeTr.localScale = new Vector3(0, 0.05f, 1);

            for (int i = 1; i <= 18; i++)
            {
                // Over 18 frames, width and alpha grow together; frame 9 gives x scale 0.5 and
                // alpha 0.15, and frame 18 reaches 1 and 0.3.
                nodeTr.localScale = new Vector3(i / 18f, 0.05f, 1);
                SetAlpha(0.3f * i / 18f);
                yield return null;
            }

            disappeared = false;
        }

    }
}
