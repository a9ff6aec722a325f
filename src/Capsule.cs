/*
 * Plays the souvenir capsule sound effect through the shared SoundMgr singleton.
 */
using UnityEngine;

public class Capsule : MonoBehaviour
{
    public void PlayCapsuleSound()
    {
        SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.souvenirCapsuleSound);
    }
}
