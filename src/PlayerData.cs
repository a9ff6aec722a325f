/*
 * Persistent singleton that owns the player's save and answers catalogue lookups for the rest of
 * the game. On Awake it keeps only one instance across scene loads and takes TeamData and ItemData
 * from the same GameObject. It then loads the save file, a step that already needs the team list
 * to clamp levels. Every change method writes the whole SavedData back to disk through
 * SaveProgress. Pausing sends play counters to analytics, and resuming restores the social logins.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Facebook.Unity;

public class PlayerData : Singleton<PlayerData>
{
    public SavedData currentData;
    const int INDEX = 2;

    public int adWatchIndex = INDEX;

    public IAPMgr iapMgr;
    public GoogleAnalyticsV4 ga;
    public AdMgr adMgr;

    private TeamData teamData;
    private ItemData itemData;

    public int thisStage;
    public int gameStartIndex;
    public int gameFinishIndex;

    public int playerClubNum;
    public int enemyClubNum;
    public int shoesNum;
    public bool isLeveledUp;
    public bool isWonGameNext;
    public bool showNextDestination;
    public List<int> newSouvenirList = new List<int>();
    public bool isOffense = true;
    public bool hasSeenCapsuleTut;

    void Awake()
    {
        FB.Init(null, null, null);

        Application.targetFrameRate = 60;

        PlayerData playerData = GetInstance;
        // Any copy that is not the registered instance destroys itself and stops here, so the save
        // is loaded only once.
        if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        // Both components must sit on this GameObject, and TeamData must have filled its list
        // before LoadProgress runs below.
        teamData = GetComponent<TeamData>();
        itemData = GetComponent<ItemData>();

        iapMgr = GetComponent<IAPMgr>();

        LoadProgress();

        shoesNum = currentData.equippedShoes;
    }

    void Start()
    {
        ga.StartSession();
    }

    void OnApplicationQuit()
    {
        ga.StopSession();
    }

    public void OnClickEnemyTeamBtn(int team)
    {
        // Stores the team's id, which PlayersTeamInfo later uses as a list index into the same
        // teamProperties.
        enemyClubNum = teamData.teamProperties[team].id;
    }

    public Team_Properties PlayersTeamInfo(bool isPlayer)
    {
        int temp = -1;
        Team_Properties tp = new Team_Properties();

        if (isPlayer)
        {
            temp = playerClubNum;
        }
        else
        {
            temp = enemyClubNum;
        }

        tp = teamData.teamProperties[temp];

        return tp;
    }

    public Team_Properties GetTeamInfo(int itemNumber)
    {
        return teamData.teamProperties[itemNumber];
    }

    /// <summary>
    /// Linear search by id rather than by list position; the first match is returned.
    /// </summary>
    public Shoe_Properties GetShoesInfo(int id)
    {
        int tempIdx = -1;
        for(int i = 0; i < itemData.shoesProperties.Count; i++)
        {
            if (itemData.shoesProperties[i].id == id)
            {
                tempIdx = i;
                break;
            }
        }

        return itemData.shoesProperties[tempIdx];
    }

    public Coins_Properties GetCoinInfo(int itemNumber)
    {
        return itemData.coinProperties[itemNumber];
    }

    public Manager_Properties GetManagerInfo(int itemNumber)
    {
        return itemData.managerProperties[itemNumber];
    }

    /// <summary>
    /// Works like GetShoesInfo, but returns null when no souvenir has the id, so callers must check
    /// the result.
    /// </summary>
    public Souvenir_Properties GetSouvenirInfo(int id)
    {
        int tempIdx = -1;
        for(int i = 0; i < itemData.souvenirProperties.Count; i++)
        {
            if (itemData.souvenirProperties[i].id == id)
            {
                tempIdx = i;
                break;
            }
        }

        if (tempIdx == -1)
        {
            return null;
           
        }

        return itemData.souvenirProperties[tempIdx];
    }

    public void SetRecord()
    {
        // Only a new best stage is stored, clamped to 0..17; stage 20 beats a record of 5 and
        // saves 17. An equal or lower stage changes nothing and skips the save.
        if (thisStage > currentData.teamRecord[playerClubNum])
        {
            currentData.teamRecord[playerClubNum] = Mathf.Clamp(thisStage, 0, 17);
            showNextDestination = true;
            SaveProgress();
        }

    }

    public void RefreshRecord(int[] records)
    {
        currentData.teamRecord = records;
        SaveProgress();
    }

    public int GetRecord()
    {
        return currentData.teamRecord[playerClubNum];
    }

    public int GetRecord(int teamNumber)
    {
        return currentData.teamRecord[teamNumber];
    }

    /// <summary>
    /// Returns the live array, so any change the caller makes alters the save data directly.
    /// </summary>
    public int[] ExportRecord()
    {
        return currentData.teamRecord;
    }

    public List<int> TeamsByOrder()
    {
        // A new list is built on every call; it holds 19 of the 21 team indices in a fixed order.
        return new List<int>() { 0,1,3,19,10,20,14,18,4,8,2,5,15,16,12,6,17,7,9};
    }

    /// <summary>
    /// Negative increments spend coins. The sum is stored without bounds and saved immediately.
    /// </summary>
    public void ModifyCoin(int increment)
    {
        currentData.coins += increment;
        SaveProgress();
    }
    public void ObtainProduct(ShopProductType.Product type, int id)
    {
        switch (type)
        {
            case ShopProductType.Product.shoe:
                // Shoes are kept unique and newest first; buying a shoe already owned only saves
                // again.
                if (!currentData.itemPurchasedShoes.Contains(id))
                {
                    currentData.itemPurchasedShoes.Insert(0, id);
                }
                break;
            case ShopProductType.Product.souvenir:
                    // Counts copies at slot id of the 230-slot list, so souvenir ids must be below
                    // 230. Other product types fall through to the save alone.
                    currentData.itemOwningSouvenirs[id]++;
                break;
        }

        SaveProgress();
    }

    public float GetEnergyPool(bool wantMax)
    {
        int lvChanger;

        if (!wantMax)
        {
            lvChanger = Mathf.FloorToInt(currentData.teamLevel[playerClubNum]);
            // The current pool is 0.5 plus one hundredth per whole team level: a level of 12.7
            // floors to 12 and gives 0.62.
            return 0.5f + 0.01f * lvChanger;
        }
        else
        {
            return 1;
        }
    }

    public int GetShoeRestore()
    {
        return GetShoesInfo(currentData.equippedShoes).energyRestore;
    }

    public void SaveProgress()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/PlayerInfo.dat");
        bf.Serialize(file, currentData);
        file.Close();
    }

    public void LoadProgress()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // OpenOrCreate turns a missing file into an empty one, which is treated as a first run and
        // given default data.
        FileStream file = File.Open(Application.persistentDataPath + "/PlayerInfo.dat", FileMode.OpenOrCreate);
        try
        {
            if (file == null)
            {
                currentData = new SavedData();
            }
            else if (file.Length == 0)
            {
                currentData = new SavedData();
            }
            else
            {
                currentData = bf.Deserialize(file) as SavedData;
            }

            bf.Serialize(file, currentData);
        }
        finally
        {
            file.Close();
        }

        playerClubNum = currentData.playerClub;
        for (int i = 0; i < 21; i++)
        {
            // Each of the 21 saved team levels is forced into 0..maxLevel; 14 with a maxLevel of
            // 10 becomes 10.
            currentData.teamLevel[i] = Mathf.Clamp(currentData.teamLevel[i], 0, GetTeamInfo(i).maxLevel);
        }

        // Distinct removes repeated ids from an existing save and keeps the first-seen order.
        currentData.itemPurchasedShoes = currentData.itemPurchasedShoes.Distinct().ToList();
        currentData.itemPurchasedTeams = currentData.itemPurchasedTeams.Distinct().ToList();

        hasSeenCapsuleTut = PlayerPrefs.GetInt("HasSeenCapsuleTut", 0) != 0;
    }

    void OnApplicationPause(bool isPaused)
    {
        if(isPaused)
        {
            // Sent on every pause with the current start and finish counters as event values, then
            // dispatched at once.
            EventHitBuilder builderStart = new EventHitBuilder()
               .SetEventCategory("Gameplay")
               .SetEventAction("Play")
               .SetEventLabel("Started")
               .SetEventValue(gameStartIndex);

            EventHitBuilder builderFinish = new EventHitBuilder()
               .SetEventCategory("Gameplay")
               .SetEventAction("Play")
               .SetEventLabel("Finished")
               .SetEventValue(gameFinishIndex);

            ga.LogEvent(builderStart);
            ga.LogEvent(builderFinish);
            ga.DispatchHits();
        }

        if (!isPaused)
        {
            if (!FB.IsInitialized)
            {
                // Initialize the Facebook SDK
                FB.Init(null, null, null);
            }
            // On resume, logs into the platform social service only when it is not yet initialized
            // and a network is reachable.
            if(!Singleton<PlatformSocial>.GetInstance.isInitilized && Application.internetReachability != NetworkReachability.NotReachable)
            {
                Singleton<PlatformSocial>.GetInstance.Login();
            }
        }
    }
}
