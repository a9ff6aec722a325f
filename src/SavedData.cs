/*
 * Holds everything that BinaryFormatter writes to PlayerInfo.dat, which is why the class is
 * [Serializable]. The constructor supplies the first-run defaults.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SavedData
{
    public bool isTutorialDone;
    public int coins;
    public int[] teamRecord;
    public int[] starsRecord;
    public float[] teamLevel;
    public List<int> itemOwningSouvenirs = new List<int>(Enumerable.Repeat(0, 230));
    public int playerClub;
    public int equippedShoes;
    public string lastRewardedTime;
    public string lastHourlyGiftTime;
    public List<int> itemPurchasedShoes;
    public List<int> itemPurchasedTeams;
    public List<int> itemPurchasedManagers;
    public List<int> itemPurchasedRunners;
    public bool newCleat;
    public bool newSouvenir;
    public bool bgmSetting;
    public bool sfxSetting;

    public SavedData()
    {
        isTutorialDone = false;
        coins = 500;
        // Each team array has 21 slots, matching the 21-team loop in PlayerData.LoadProgress.
        teamRecord = new int[21];
        starsRecord = new int[441] ;
        teamLevel = Enumerable.Repeat(0f, 21).ToArray();
        playerClub = 0;
        equippedShoes = -1;
        lastRewardedTime = DateTime.Now.ToString("yyyyMMdd");
        // Stored in the yyyyMMddHHmmss format that LobbyBox parses. This default lies far in the
        // past, so the hourly gift is ready on a new save.
        lastHourlyGiftTime = "20000101000000";
        itemPurchasedShoes = new List<int>();
        itemPurchasedTeams = new List<int>();
        itemPurchasedManagers = new List<int>();
        itemOwningSouvenirs = new List<int>(Enumerable.Repeat(0, 230));
        itemPurchasedRunners = new List<int>();
        newCleat = false;
        newSouvenir = false;
        bgmSetting = true;
        sfxSetting = true;

    }
}
