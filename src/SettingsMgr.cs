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

    /// <summary>
    /// Both buttons go through SetSound, so music and effects never diverge here.
    /// </summary>
    public void OnClickSoundOnBtn()
    {
        SetSound(true);
    }

    public void OnClickSoundOffBtn()
    {
        SetSound(false);
    }

    // Music and effects together, kept in the save as the lobby toggles keep them.
    void SetSound(bool on)
    {
        SavedData data = Singleton<PlayerData>.GetInstance.currentData;
        data.bgmSetting = on;
        data.sfxSetting = on;
        Singleton<SoundMgr>.GetInstance.ToggleBGM(!on);
        Singleton<SoundMgr>.GetInstance.ToggleSFX(!on);
        // Saves only after both sound managers are updated.
        Singleton<PlayerData>.GetInstance.SaveProgress();
    }
}
