/*
 * Replaces the ball's visual with the model prefab at the given index, aligns it to the ball, and
 * applies that index's scale.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

    public void SetBall(int index) {
        // The model sits at child index 1 and child 0 is kept. Destroy is deferred to the end of
        // the frame, so the old model lingers until then.
        if (transform.childCount > 1)
            Destroy( transform.GetChild(1).gameObject );
        GameObject go = Instantiate( Singleton<SoundMgr>.GetInstance.objMgr.ballModels[index] );
        go.transform.SetParent(transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one * Singleton<SoundMgr>.GetInstance.objMgr.ballScales[index];
       
    }
}
