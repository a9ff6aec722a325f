/*
 * Splash screen: after a three-second pause it loads the Lobby scene when the save holds any
 * purchased team, otherwise the initial team selection. While the scene loads it fills the loading
 * bar with the load progress each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMgr : MonoBehaviour {
    public Image mainLogo;
    public Image startBtn;
    public Image loadingBar;
    public Sprite[] sprites;

    // Use this for initialization
    IEnumerator Start () {
        AudioListener.pause = false;


        yield return new WaitForSeconds(3);
        AsyncOperation ao;
        if (PlayerData.GetInstance.currentData.itemPurchasedTeams.Count > 0)
        {
            ao = SceneManager.LoadSceneAsync("Lobby");
        }
        else
        {
            ao = SceneManager.LoadSceneAsync("Initial Team Select");
        }

        while (!ao.isDone)
        {
            loadingBar.fillAmount = ao.progress;
            yield return null;
        }
    }

}
