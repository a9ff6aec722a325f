/*
 * Gives animation events a target: one plays the capsule-drop sound and the other does nothing.
 */
using UnityEngine;

public class AnimationEventFlag : MonoBehaviour {
    public void CapsuleDropSound() {
        Singleton<SoundMgr>.GetInstance.PlaySFXNotPaused(Singleton<SoundMgr>.GetInstance.objMgr.souvenirCapsuleSound, 0f);
    }

    public void SouvenirAcquireSound() {
    }
}
