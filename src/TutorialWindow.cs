using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialWindow : MonoBehaviour
{
    [SerializeField]
    Animator windowAnim;
    [SerializeField]
    Animator nextWindowAnim;
    
    public void OnClickEvent()
    {
        Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.buttonSound);
        StartCoroutine(OnClickEventInternal());
    }

    IEnumerator OnClickEventInternal()
    {
        // The 0.7 s wait lets this window's Out animation play before the next window gets its In
        // trigger. It is real time, since the tutorial holds the game paused.
        windowAnim.SetTrigger("Out");
        
        yield return new WaitForSecondsRealtime(0.7f);

        nextWindowAnim.SetTrigger("In");

    }

    public void PlaySfx()
    {
        Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.crowdShout);
    }
}
