/*
 * Splits the crowd members at random between the two teams, then switches each side's animation
 * state as a group. InitialSetting must run before SetTeamState because the side lists stay empty
 * until then.
 */
using System.Collections.Generic;
using UnityEngine;

//new class for highlight light
public class AudienceMgr : MonoBehaviour
{
    public AudienceAnim[] anims;
    List<AudienceAnim> playerAnims;
    List<AudienceAnim> enemyAnims;


    void Awake() {
        playerAnims = new List<AudienceAnim>();
        enemyAnims = new List<AudienceAnim>();
    }

    //coloring by the countries of two team
    public void InitialSetting(int player, int enemy) {      
        for (int i = 0; i < anims.Length; i++) {
            // A coin flip per member makes the split roughly even but not fixed; either list may
            // end up empty.
            if (Random.Range(0, 2) == 0) {
                anims[i].SetClips(true, player);
                playerAnims.Add(anims[i]);
            }
            else {
                anims[i].SetClips(false, enemy);
                enemyAnims.Add(anims[i]);
            }
        }        
    }

    //0:idle : 1:excited 2:highlight
    public void SetTeamState(bool isPlayerTeam, int state) {
        // Only writes the state; each AudienceAnim coroutine picks it up on its next cycle.
        if (isPlayerTeam) {
            for (int i = 0; i < playerAnims.Count; i++) {
                playerAnims[i].animState = state;
            }
        }
        else {
            for (int i = 0; i < enemyAnims.Count; i++) {
                enemyAnims[i].animState = state;
            }
        }
    }    
}
