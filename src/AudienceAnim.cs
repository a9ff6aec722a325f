/*
 * Animates one crowd sprite by flipping between two frames of the clip set for its current state.
 * A coroutine runs this until animState becomes -1. SetClips picks the clips, shows the first idle
 * frame and starts the loop, while AudienceMgr switches animState from outside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudienceAnim : MonoBehaviour
{
    ObjMgr objMgr;
    SpriteRenderer sprRenderer;
    AudienceAnimations animClips;

    //0 : idle   1 : excited   2 : highlight anim
    public int animState = -1;

    /// <summary>
    /// Records which side this member cheers for; SetClips sets it.
    /// </summary>
    public bool isPlayerCountry = true;


    void Awake() {
        objMgr = Singleton<SoundMgr>.GetInstance.objMgr;
        sprRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetClips(bool isPlayer, int team) {
         isPlayerCountry = isPlayer;

        // Integer Random.Range excludes its max. Rolls 3 to 9, seven in ten, take the team's own
        // clips; rolls 0 to 2 take one of the shared sets at indices 21 to 25.
        if (Random.Range(0, 10) > 2)
            animClips = objMgr.GetTeamResources(team).audAnim;
        else
            animClips = objMgr.audAnims[Random.Range(21, 26)];    //  Entourae Anim

        sprRenderer.sprite = animClips.idle1;
        animState = 0;
        StartCoroutine(AudienceAnimPlay());
    }

    //sprite changing animation
	public IEnumerator AudienceAnimPlay () {
        // The state is read once per cycle, so a change takes effect only after the current two
        // frames and pause. Setting -1 ends the loop at that point.
        while (animState != -1) {
            if (animState == 0) {// idle
                sprRenderer.sprite = animClips.idle1;
                yield return new WaitForSeconds(Random.Range(0.2f, 0.3f));

                sprRenderer.sprite = animClips.idle2;
                yield return new WaitForSeconds(Random.Range(0.2f, 0.3f));

            }
            else if(animState == 1){// excited
                sprRenderer.sprite = animClips.excited1;
                yield return new WaitForSeconds(Random.Range(0.06f, 0.12f));

                sprRenderer.sprite = animClips.excited2;
                yield return new WaitForSeconds(Random.Range(0.06f, 0.12f));
            }
            else if (animState == 2) {//highlight anim
                sprRenderer.sprite = animClips.highlight1;
                yield return new WaitForSeconds(Random.Range(0.04f, 0.08f));

                sprRenderer.sprite = animClips.highlight2;
                yield return new WaitForSeconds(Random.Range(0.04f, 0.08f));
            }
            // Extra pause after each cycle, so an idle cycle lasts 0.5 to 0.7 seconds. An unknown
            // state only waits here and loops.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
