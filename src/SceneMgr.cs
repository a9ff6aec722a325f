using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneMgr : MonoBehaviour
{
    // Start is called before the first frame update
    IEnumerator Start()
    {
        // One-second pause before the async load starts.
        yield return new WaitForSeconds(1);
        SceneManager.LoadSceneAsync("New Play");
    }
}
