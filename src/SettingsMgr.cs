using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMgr : MonoBehaviour
{
    public Sprite soundOn;
    public Sprite soundOff;

    // Use this for initialization
    void Start()
    {


    }

    public void OnClickSoundOnBtn()
    {

    }

    public void OnClickSoundOffBtn()
    {

    }
}
