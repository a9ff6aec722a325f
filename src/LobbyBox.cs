/*
 * Drives one lobby tile that shows a team level, the equipped shoe, the energy pool or an hourly
 * gift countdown, each through its own Set method. The gift mode is a coroutine that rechecks the
 * saved claim time every second and enables the tile's Button once an hour has passed. The click
 * handler stores a new claim time and saves through PlayerData. Both sides use the yyyyMMddHHmmss
 * format, so they must stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class LobbyBox : MonoBehaviour {
    public int boxType;
    public Image iconBackgounnd;
    public Image icon;
    public Text iconText;
    public Image textBackground;
    public Image textImage;
    public Text textText;

    public bool isGiftAvailable;

    public void SetLevelBox(int level,int maxLevel)
    {
        iconText.text = level.ToString();
        textText.text = string.Format("{0}/{1}", level, maxLevel);
        // The float cast avoids integer division: level 3 of 10 fills 0.3 instead of 0.
        textImage.fillAmount = level / (float)maxLevel;

    }
    public void SetShoeBox(int productNum)
    {
        ObjMgr objs = SoundMgr.GetInstance.objMgr;

        // The sprite array is indexed by the shoe's id, so ObjMgr.shoes must have an entry at
        // every shoe id.
        icon.sprite = objs.shoes[PlayerData.GetInstance.GetShoesInfo(productNum).id];
        textText.text = string.Format("+{0}", PlayerData.GetInstance.GetShoesInfo(productNum).energyPool);
    }
    public void SetEnergyBox(int teamNum)
    {
        // With team level 10 the pool is 0.5 + 0.1 = 0.6, shown as 60%, and it fills 0.6 of the
        // bar because the max is 1.
        iconText.text = (PlayerData.GetInstance.GetEnergyPool(false) * 100f) + "%";
        textImage.fillAmount = (PlayerData.GetInstance.GetEnergyPool(false) / PlayerData.GetInstance.GetEnergyPool(true));
        textText.text = string.Format(LocalizationData.GetInstance.gametextTable["max"], 1000);
    }

    /// <summary>
    /// Loops until the coroutine is stopped or the object is destroyed; the caller must start it
    /// with StartCoroutine.
    /// </summary>
    public IEnumerator SetGiftBox()
    {
        GetComponent<Button>().onClick.AddListener(OnClickGiftClaimBtn);
        PlayerData pd = PlayerData.GetInstance;
        DateTime lastRewardTime = DateTime.ParseExact(pd.currentData.lastHourlyGiftTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        // The gift starts ready when an hour has passed since the last claim. A fresh save's
        // default claim time is long past, so the first gift is ready at once.
        if (DateTime.Now.CompareTo(lastRewardTime.AddHours(1)) >= 0)
        {
            isGiftAvailable = true;
            icon.GetComponent<Animator>().SetTrigger("Spin");
        }
        while (true)
        {
            if (!isGiftAvailable)
            {
                lastRewardTime = DateTime.ParseExact(pd.currentData.lastHourlyGiftTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                TimeSpan remainingTime = lastRewardTime.AddHours(1).Subtract(DateTime.Now);
                textText.text = string.Format("{0:00}:{1:00}", remainingTime.Minutes, remainingTime.Seconds);
                // With 15 minutes left TotalHours is 0.25, so the bar fills 0.75.
                textImage.fillAmount = 1f - (float)remainingTime.TotalHours;

                if (DateTime.Now.CompareTo(lastRewardTime.AddHours(1)) >= 0)
                {
                    isGiftAvailable = true;
                    icon.GetComponent<Animator>().SetTrigger("Spin");
                }
            }
            else
            {
                textText.text = LocalizationData.GetInstance.gametextTable["ready"];
                GetComponent<Button>().enabled = true;
            }
            yield return new WaitForSeconds(1);
        }
    }

    private void OnClickGiftClaimBtn()
    {
        GetComponent<Button>().enabled = false;
        isGiftAvailable = false;
        SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.buttonSound);
        PlayerData.GetInstance.currentData.lastHourlyGiftTime = DateTime.Now.ToString("yyyyMMddHHmmss");
        PlayerData.GetInstance.SaveProgress();
        icon.GetComponent<Animator>().SetTrigger("Stop");
    }

}
