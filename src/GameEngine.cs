/*
 * Runs the lobby scene of a club-based football game. It looks up the store, locker, club-select
 * and match-making panels by name under its "Canvas" child, reads and writes the save held by the
 * PlayerData singleton, and changes background music through SoundMgr whenever lobbyState changes.
 * Panels open through PutOnStack and close through PopFromStack; once the stack is empty the lobby
 * strip returns, and a pop on an already empty stack quits the app. Start must run before any
 * handler, because it caches the transforms, data objects and objMgr they all use. Coin changes go
 * through ModifyCoin, and RefreshInventory rebuilds the locker pages from the save after
 * purchases, sales and equips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Facebook.Unity;


/// <summary>
/// Expects child objects named "Canvas" and "FlyingCamera", plus scene objects named "TeamData" and
/// "airplane", which Start looks up by name.
/// </summary>
public class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Open panels, with the most recent on top. Each entry stays active while it is on the stack.
    /// Update checks this stack for the matching panel before handling Escape.
    /// </summary>
    public Stack<GameObject> windowStack = new Stack<GameObject>();
    /// <summary>
    /// Backing field for lobbyState. It starts at the enum default, none, so the first assignment
    /// of lobby in Start counts as a change and starts the lobby music.
    /// </summary>
    private LobbyState realState;
    public LobbyState lobbyState
    {
        get
        {
            return realState;
        }
        set
        {
            // Music is swapped only when the state really changes, so setting the same state again
            // does not restart the track.
            if (realState != value)
            {
                switch (value)
                {
                    // Plays Lobby BGM
                    case LobbyState.lobby:
                        Singleton<SoundMgr>.GetInstance.SwapBGM(Singleton<SoundMgr>.GetInstance.objMgr.lobby, 0);
                        break;

                    // Plays Store BGM
                    case LobbyState.store:
                        Singleton<SoundMgr>.GetInstance.SwapBGM(Singleton<SoundMgr>.GetInstance.objMgr.store, 0);
                        break;

                    // Switch to NextMatch BGM slot and play
                    case LobbyState.enemyList:
                        Singleton<SoundMgr>.GetInstance.SwapBGM(Singleton<SoundMgr>.GetInstance.objMgr.nextMatch, 0);
                        break;

                    // The plane state swaps no track here, because OnClickFightClubBtn fades the
                    // music and starts NextMatchingEvent's flight music before it assigns plane.
                    case LobbyState.plane:
                        break;

                    // Switch to Locker BGM slot and play
                    case LobbyState.locker:
                        Singleton<SoundMgr>.GetInstance.SwapBGM(Singleton<SoundMgr>.GetInstance.objMgr.locker, 0);
                        break;
                    case LobbyState.none:
                        break;
                }
            }
            // The value is stored whether or not it changed; only the music swap depends on the
            // comparison.
            realState = value;
        }
    }

    /// <summary>
    /// Which lobby screen is showing. In this class it is used only to choose the background music
    /// in the lobbyState setter.
    /// </summary>
    public enum LobbyState
    {
        none,
        lobby,
        store,
        enemyList,
        plane,
        locker
    }

    /// <summary>
    /// Cleared by OnClickFightClubBtn and set again by NextMatchingEvent about 3.5 seconds later,
    /// so Escape does nothing during the plane sequence.
    /// </summary>
    private bool canEscape = true;

    /// <summary>
    /// Replaced in Start by the objMgr that SoundMgr holds. It provides the team resources, sound
    /// clip references, souvenir sprites and maps used throughout this class.
    /// </summary>
    public ObjMgr objMgr;
    Transform defencePnl;
    Image userClubImage;

    /// <summary>
    /// Update moves this holder every frame, to x 32 while isLobby is true and to x 1500 otherwise.
    /// </summary>
    [SerializeField]
    Transform lobbyHolder;
    /// <summary>
    /// Read every frame by Update to show or hide the lobby strip. SetIsLobby changes it as windows
    /// open and close, and a few handlers set it directly.
    /// </summary>
    public bool isLobby = false;

    /// <summary>
    /// The lobby figure whose shoes follow the equipped cleats and whose ball is reset after club
    /// changes. selectPlayer is the figure in the club info panel that PlayerTeamSelect dresses.
    /// </summary>
    public DummyPlayer displayPlayer;
    public DummyPlayer selectPlayer;

    Transform popDayReward;
    Transform routineReward;
    Transform settingWindow;

    public Toggle toggleBgm;
    public Toggle toggleSfx;

    Transform popCredit;
    Transform popGoogleLogIn;

    Transform watchingAds;
    Transform storeWindow;

    public GameObject clubCard;
    Transform clubListPnl;
    Transform clubList;
    Button[] clubCardBtns;
    public int clubNum;

    CardState cardState;
    public Transform posi;
    public enum CardState
    {
        none,
        sorting
    }

    Transform clubEvent;
    Transform clubSelect;
    Transform clubWindow;
    /// <summary>
    /// The team most recently shown by PlayerTeamSelect. OnClickClubInfoSelectEnd buys or selects
    /// this team.
    /// </summary>
    public int myclubNum;
    
    GameObject clubMap;
    GameObject clubPop;
    
    GameObject subCam;
    GameObject plane;
    GameObject script;
    
    /// <summary>
    /// pd holds the save and shared managers. gd holds the team property table, which is indexed by
    /// team number.
    /// </summary>
    PlayerData pd;
    TeamData gd;

    Text txtCoin;

    /// <summary>
    /// clubMatching is public, but Start replaces it with the "Pnl_Matching" panel found under the
    /// Canvas.
    /// </summary>
    [Header("Enemy Matching")]
    public Transform clubMatching;
    public GameObject MatchingWindowBackBtn;
    Transform clubMatchingEnemyList;

    [SerializeField]
    [Header("Locker And Store")]
    GameObject itemCard;
    /// <summary>
    /// Rebuilt by RefreshInventory on every call. Each list holds the locker cards for one
    /// category.
    /// </summary>
    List<ItemCard> itemCardShoes = new List<ItemCard>();
    public List<ItemCard> itemCardTeams = new List<ItemCard>();
    List<ItemCard> itemCardManagers = new List<ItemCard>();
    List<ItemCard> itemCardSouvenirs = new List<ItemCard>();

    [SerializeField]
    GameObject countryCard;
    [SerializeField]
    GameObject lockerItemCard;
    [SerializeField]
    GameObject coinCard;
    GameObject pnlShopShoes;
    GameObject pnlShopCoins;
    GameObject pnlShopShoesInfo;
    GameObject pnlLockerShoesInfo;
    /// <summary>
    /// Static, so every instance shares it and it survives scene reloads. ShopInfoRefresh sets it,
    /// and the buy handlers read it to know which shoe is open.
    /// </summary>
    static int storeShoesNum;

    /// <summary>
    /// Set by ShopInfoRefresh when a souvenir's info opens. OnClickLockerSouvenirSellBtn sells from
    /// this index.
    /// </summary>
    public int lockerSouvenirIndex;
    public int lockerShoesIndex;
    
    GameObject pnlLocker;
    public GameObject pnlLockerSouvenirInfo;

    [SerializeField]
    Transform displayHolder;

    [SerializeField]
    Transform shopShoeContents;
    [SerializeField]
    Transform shopClubContents;
    [SerializeField]
    Transform shopManagerContents;
    [SerializeField]
    Transform shopSouvenirContents;
    [SerializeField]
    Transform shopCoinContents;
    [SerializeField]
    GameObject emptyLocker;
    [SerializeField]
    GameObject emptyShop;


    [SerializeField]
    Transform lockerShoeContents;
    [SerializeField]
    Transform lockerClubContents;
    [SerializeField]
    Transform lockerManagerContents;
    [SerializeField]
    Transform lockerSouvenirContents;

    [SerializeField]
    Transform shoesInfo;
    [SerializeField]
    Transform souvenirInfo;
    [SerializeField]
    Transform clubInfo;
    [SerializeField]
    Transform shoesLockerInfo;

    /// <summary>
    /// large makes AdRewardCoin pay 3000 coins and normal makes it pay 500. The field starts at
    /// large, and both AdRewardCoin and OnClickRoutineReward set it to normal.
    /// </summary>
    public enum AdsState
    {
        normal,
        large
    }
    public AdsState adsState = AdsState.large;

    /// <summary>
    /// The free-coin buttons that OnClickStoreBtn shows, under the conditions it checks, and that
    /// AdReward1000Coin hides again.
    /// </summary>
    [SerializeField]
    GameObject cleatsFreeCoin;
    [SerializeField]
    GameObject clubFreeCoin;

    [Header("Lobby")]

    // initial CEO Title set on middle of background
    public Image midUI;

    // other shorthands
    public LobbyBox levelBox;
    public LobbyBox shoeBox;
    public LobbyBox energyBox;

    /// <summary>
    /// Start runs this box's SetGiftBox coroutine once.
    /// </summary>
    public LobbyBox rewardBox;

    public GameObject levelUpArrow;
    public Image lobbyMap;
    public Text lobbyClubName;
    public Text lobbyCountryName;
    public Text lobbyCountryUnlockText;
    public GameObject newTagCleat;
    public GameObject newTagSouvenir;
    public GameObject newTagLocker;
    public ParticleSystem coinFlair;

    public GameObject restorePurchaseBtn;

    // Use this for initialization
    void Start()
    {
        // Lookups by name in Start throw a NullReferenceException as soon as a named child is
        // missing, because Find returns null and the next call is made on it.
        restorePurchaseBtn.SetActive(false);
        txtCoin = gameObject.transform.Find("Canvas").Find("Pnl_UpUI").Find("Btn_CoinBar").Find("txt_coins").gameObject.GetComponent<Text>();
        pd = Singleton<PlayerData>.GetInstance;
        gd = GameObject.Find("TeamData").GetComponent<TeamData>();


        popDayReward = gameObject.transform.Find("Canvas").Find("Pop_DailyReward");
        routineReward = transform.Find("Canvas").Find("Pop_RoutineReward");
        // objMgr has to be assigned here, before the next line reads team colours from it.
        objMgr = Singleton<SoundMgr>.GetInstance.objMgr;
        midUI.color = objMgr.GetTeamResources(pd.playerClubNum).bgColor;
        // The next-destination hint takes priority over the cleat hint below. The team order
        // without the player's own club is indexed by the player's record for that club. For
        // example, with order [3, 0, 5] and club 0, the list becomes [3, 5], and a record of 1
        // names team 5.
        if (pd.showNextDestination)
        {
            List<int> tempList = pd.TeamsByOrder();
            tempList.Remove(pd.playerClubNum);
            try
            {
                int nextTeam = tempList[pd.currentData.teamRecord[pd.playerClubNum]];
                lobbyCountryUnlockText.text = string.Format(Singleton<LocalizationData>.GetInstance.gametextTable["countryunlocked"], pd.GetTeamInfo(nextTeam).club);
                lobbyCountryUnlockText.gameObject.SetActive(true);
            }
            catch (Exception ex)
            {
                // A record past the end of the list, or any other failure in the lookup, hides the
                // hint instead of showing it.
                lobbyCountryUnlockText.gameObject.SetActive(false);
            }
        }
        else if (pd.currentData.coins >= 5000)
        {
            // Reached only when no next destination is due and the player has 5000 coins or more.
            lobbyCountryUnlockText.text = Singleton<LocalizationData>.GetInstance.gametextTable["cleatpurchase"];
            lobbyCountryUnlockText.gameObject.SetActive(true);
        }

        // Update overwrites this position on every frame from isLobby.
        lobbyHolder.localPosition = new Vector3(1500, -129, 0);
        // ParseExact throws a FormatException if the saved value is not an eight-digit yyyyMMdd
        // string. Only the calendar dates are compared, so the time of day plays no part.
        DateTime lastRewardTime = DateTime.ParseExact(pd.currentData.lastRewardedTime, "yyyyMMdd", CultureInfo.InvariantCulture);
        DateTime thisTime = DateTime.Now;

        // Any change of date shows the daily reward.
        if (thisTime.Date != lastRewardTime.Date)
        {
            // PutOnStack already clears isLobby through SetIsLobby. The new date is saved at once,
            // so the popup shows once per day even if the reward is never claimed.
            PutOnStack(popDayReward.gameObject);
            isLobby = false;
            pd.currentData.lastRewardedTime = thisTime.ToString("yyyyMMdd");
            pd.SaveProgress();
        }
        else
        {
            isLobby = true;
        }


        txtCoin.text = pd.currentData.coins.ToString();

        userClubImage = gameObject.transform.Find("Canvas").Find("Pnl_UpUI").Find("Btn_SelectClubs").Find("Image").GetComponent<Image>();
        userClubImage.sprite = objMgr.GetTeamResources(pd.playerClubNum).logo;

        watchingAds = gameObject.transform.Find("Canvas").Find("Pop_WachingAds");
        settingWindow = gameObject.transform.Find("Canvas").Find("Pnl_Settings");
        popCredit = gameObject.transform.Find("Canvas").Find("Pop_Credit");
        popGoogleLogIn = gameObject.transform.Find("Canvas").Find("Pop_GoogleLog");



        storeWindow = gameObject.transform.Find("Canvas").Find("Pnl_Store");
        pnlShopShoes = transform.Find("Canvas").Find("Pnl_Store").Find("Pnl_Shoes").gameObject;
        pnlShopShoesInfo = transform.Find("Canvas").Find("Pnl_Store").Find("Pnl_Shoes").Find("Pnl_Product Information").gameObject;
        pnlShopCoins = transform.Find("Canvas").Find("Pnl_Store").Find("Pnl_Coins").gameObject;

        pnlLocker = transform.Find("Canvas").Find("Pnl_Locker").gameObject;
        pnlLockerShoesInfo = pnlLocker.transform.Find("Pnl_Locker Shoes").Find("Pnl_Product Information").gameObject;

        clubSelect = gameObject.transform.Find("Canvas").Find("PoP_ClubSelect");
        clubListPnl = clubSelect.Find("Pnl_ClubList");
        clubList = clubListPnl.Find("CardList");

        clubEvent = transform.Find("Canvas").Find("Pnl_Sellect Club");
        clubMap = clubEvent.Find("Img_Map Background").gameObject;
        clubPop = clubEvent.Find("Img_Club Info Window").gameObject;

        clubMatching = transform.Find("Canvas").Find("Pnl_Matching");
        clubMatching.gameObject.SetActive(false);
        clubMatchingEnemyList = clubMatching.Find("Pnl_EnemyList");

        subCam = transform.Find("FlyingCamera").gameObject;
        subCam.SetActive(false);

        plane = GameObject.Find("airplane");
        script = clubMatching.Find("Scripts").gameObject;
        script.SetActive(false);

        // realState is still none at this point, so this assignment counts as a change and starts
        // the lobby music.
        lobbyState = LobbyState.lobby;

        // Unity toggles report isOn, and it is inverted here, so a checked toggle passes false to
        // the handlers and an unchecked one passes true. They start as the save's settings.
        toggleBgm.isOn = pd.currentData.bgmSetting;
        // The initial values are set before the listeners are added below, so loading the saved
        // settings does not call the handlers or play their click sound.
        toggleSfx.isOn = pd.currentData.sfxSetting;
        toggleBgm.onValueChanged.AddListener((value) => { OnBGMToggle(!value); });
        toggleSfx.onValueChanged.AddListener((value) => { OnSFXToggle(!value); });


        // Fills the club info panel with the current club and sets myclubNum to it.
        PlayerTeamSelect(pd.playerClubNum, false);
        // The store pages are built once per scene load here. The locker pages are rebuilt by
        // RefreshInventory every time it is called.
        ShopInitialize();
        RefreshEnemyList();

        // After a win the scene opens on the enemy list, scrolled to the page for the player's
        // record. The flag is cleared so this happens only once.
        if (pd.isWonGameNext)
        {
            isLobby = false;
            PutOnStack(clubMatching.gameObject);
            clubMatching.Find("Pnl_EnemyList").Find("ScrollView").GetComponent<PagingScrollViewControllerOnY>().SetPage(pd.GetRecord());
            pd.isWonGameNext = false;
        }
        StartCoroutine(rewardBox.SetGiftBox());

        // The locker pages must exist before the new-item tags below are shown.
        RefreshInventory();

        // The new-item flags are cleared only in memory here. They reach the save at the next
        // SaveProgress call.
        if (pd.currentData.newCleat)
        {
            newTagCleat.SetActive(true);
            newTagLocker.SetActive(true);
            pd.currentData.newCleat = false;
        }

        if (pd.currentData.newSouvenir)
        {
            newTagSouvenir.SetActive(true);
            newTagLocker.SetActive(true);
            pd.currentData.newSouvenir = false;
        }

        if (pd.isLeveledUp)
        {
            levelUpArrow.SetActive(true);
            pd.isLeveledUp = false;
        }

        objMgr.SetUniform(true, myclubNum);

        // The leaderboard receives the highest record value plus 2. For example, records {0, 3, 1}
        // report 5. Max throws an InvalidOperationException if ExportRecord returns no values.
        int maxLeaderboard = pd.ExportRecord().Max() + 2;
        Singleton<PlatformSocial>.GetInstance.ReportLeaderboard("wc", maxLeaderboard);

        DisplayShoesChange();

        // Menu player
        displayPlayer.SetBall(0);


        // A video plays on entry whenever the watch index is zero or below.
        if (pd.adWatchIndex <= 0)
        {
            pd.adMgr.ShowVideo();
        }
    }

    void Update()
    {
        if (isLobby)
        {
            lobbyHolder.localPosition = new Vector3(32, -264, 0);
        }
        else
        {
            lobbyHolder.localPosition = new Vector3(1500, -264, 0);
        }

        // Escape pops one window per press, and on an empty stack PopFromStack quits the app.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (canEscape)
            {
                // If the matching panel is open, the flight sequence and the music are reset to
                // the lobby before the pop closes the panel.
                if (windowStack.Contains(clubMatching.gameObject))
                {
                    OnClickCancelMatching();
                    OnClickBackToLobby();
                }
                    
                PopFromStack();
            }
        }
    }

    /// <summary>
    /// Called by PutOnStack with false and by PopFromStack with true once the stack empties. Going
    /// back to the lobby also resets the music state and collapses every expanded team card in the
    /// enemy list.
    /// </summary>
    public void SetIsLobby(bool islobby)
    {
        isLobby = islobby;

        if (islobby)
        {
            lobbyState = LobbyState.lobby;

            foreach (Transform child in clubMatching.Find("Pnl_EnemyList/ScrollView/ScrollContent"))
            {
                // Every child of the scroll content must carry a TeamCard, or this line throws.
                child.GetComponent<TeamCard>().isExpanded = false;
            }
        }
    }        

    /// <summary>
    /// Turns the club card grid layout back on and leaves the sorting state.
    /// </summary>
    private void Cancel()
    {
        clubList.GetComponent<GridLayoutGroup>().enabled = true;
        cardState = CardState.none;
        defencePnl.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the club info panel and sets the select figure's running animation.
    /// </summary>
    public void NextClubInfo()
    {
        PutOnStack(clubEvent.gameObject);
        selectPlayer.GetComponent<Animator>().SetBool("IsRunning", true);
    }

    public void OnClickBackToLobby()
    {
        // The indices 1 and 2 match the second arguments that NextMatchingEvent passes to SwapBGM.
        Singleton<SoundMgr>.GetInstance.FadeBGM(1, 0);
        Singleton<SoundMgr>.GetInstance.FadeBGM(2, 0);
        lobbyState = LobbyState.lobby;
    }

    #region Store Reward Coin
    public void OnClickDoubleRewardBtn()
    {
        // AdMgr is given the coinDouble reward type and handles the result itself.
        pd.adMgr.ShowRewardedVideo(AdMgr.RewardType.coinDouble);
    }

    /// <summary>
    /// Closes the top window, then grants 3000 coins if adsState is still large and 500 otherwise.
    /// After that every later reward pays the normal amount.
    /// </summary>
    public void AdRewardCoin()
    {
        PopFromStack();
        if (adsState.Equals(AdsState.large)) { ModifyCoin(3000); }
        else { ModifyCoin(500); }

        Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.itemSellBuy);
        adsState = AdsState.normal;

    }

    /// <summary>
    /// Saves before the scene change, so the progress that the next scene loads is current.
    /// </summary>
    public void AdRewardGameStart()
    {
        Singleton<SoundMgr>.GetInstance.StopAllSounds();
        pd.SaveProgress();
        SceneManager.LoadScene("Coin Flip");
    }
    /// <summary>
    /// Opening the routine reward sets the normal ad payout, just as AdRewardCoin does.
    /// </summary>
    public void OnClickRoutineReward()
    {
        isLobby = false;
        PutOnStack(routineReward.gameObject);
        adsState = AdsState.normal;
    }
    public void OnClickClaimRoutineReward()
    {
        Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.itemSellBuy);
        // The claim pays 250 coins, saves, and closes the routine reward window.
        ModifyCoin(250);
        pd.SaveProgress();
        PopFromStack();
    }

    public void CoinReset()
    {
    }

    #endregion
    #region Reward Button
    /// <summary>
    /// Claims the daily reward popup for 1500 coins. isLobby is set true directly, even if other
    /// windows are still on the stack.
    /// </summary>
    public void OnClickRewardBtn()
    {
        Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.itemSellBuy);
        PopFromStack();
        ModifyCoin(1500);
        isLobby = true;
    }
    #endregion
    #region Settings Button
    public void OnClickSettingBtn()
    {
        // Opens the settings panel through the stack, so Escape and PopFromStack close it.
        PutOnStack(settingWindow.gameObject);

    }
    #endregion
    #region Watching Ads
    /// <summary>
    /// This popup is shown and hidden directly instead of through the stack, so Escape does not
    /// close it and isLobby stays as it is.
    /// </summary>
    public void OnClickWatchingAds()
    {
        watchingAds.gameObject.SetActive(true);
    }
    public void OnClickWatchingAdsExit()
    {
        watchingAds.gameObject.SetActive(false);
    }
    #endregion

    #region Locker

    /// <summary>
    /// The locker is pushed first, then the locker music starts and the pages are rebuilt, so the
    /// contents match the current save.
    /// </summary>
    public void OnClickLockerBtn()
    {
        PutOnStack(pnlLocker);
        Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.enterLocker);
        lobbyState = LobbyState.locker;
        RefreshInventory();
    }

    private void LockerInitialize()
    {

    }

    /// <summary>
    /// The argument is not read; the topmost window closes, whichever window that is.
    /// </summary>
    public void OnClickBackBtn(GameObject obj)
    {
        PopFromStack();
    }

    /// <summary>
    /// Opens the given panel through the stack, so Escape and PopFromStack close it.
    /// </summary>
    public void OnClickOpenBtn(GameObject obj)
    {
        PutOnStack(obj);
    }

    #endregion
    #region StorePanel
    public void OnClickStoreBtn()
    {
        PutOnStack(storeWindow.gameObject);
        lobbyState = LobbyState.store;

        // The free-coin offer needs between 4000 and 4999 coins and a rewarded video that is
        // ready. For example, 4500 coins with an ad ready shows both buttons, while 5000 coins
        // hides them.
        if (pd.currentData.coins >= 4000 && pd.currentData.coins < 5000 && pd.adMgr.IsRewardedVideoReady())
        {
            cleatsFreeCoin.SetActive(true);
            clubFreeCoin.SetActive(true);
        }
        else
        {
            cleatsFreeCoin.SetActive(false);
            clubFreeCoin.SetActive(false);
        }
    }

    public void OnClickStoreFreeCoinBtn()
    {
        // AdMgr is given the littleCoin reward type; AdReward1000Coin is the matching payout
        // below.
        pd.adMgr.ShowRewardedVideo(AdMgr.RewardType.littleCoin);
    }

    /// <summary>
    /// Pays 1000 coins and hides both free-coin buttons, so the offer cannot be taken twice in one
    /// store visit.
    /// </summary>
    public void AdReward1000Coin()
    {
        Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.itemSellBuy);
        ModifyCoin(1000);
        cleatsFreeCoin.SetActive(false);
        clubFreeCoin.SetActive(false);
    }

    public void StorePanelWindowExit()
    {
        PopFromStack();
    }

    public void OnClickStoreShoesBtn()
    {
        PutOnStack(pnlShopShoes);
    }

    public void OnClickStoreShoesBackBtn()
    {
        PopFromStack();
    }

    /// <summary>
    /// ShopInfoRefresh runs before the push, so the panel is filled and storeShoesNum is set before
    /// the panel appears.
    /// </summary>
    public void OnClickStoreShoesGetBtn(int product)
    {
        ShopInfoRefresh(ShopProductType.Product.shoe, product);
        PutOnStack(pnlShopShoesInfo);
    }

    public void OnClickStoreShoesDetailCloseBtn()
    {
        PopFromStack();
    }

    /// <summary>
    /// index is a brand index, passed in by the MoreInfo listeners that the info refresh methods
    /// attach. It opens that brand's page in the browser.
    /// </summary>
    public void OnClickStoreShoesDetailMoreInfoBtn(int index)
    {
        string brand = string.Empty;
        switch (index)
        {
            case 0:
                brand = "Adidas";
                Application.OpenURL("https://www.adidas.co.kr/");
                break;
            case 1:
                brand = "Puma";
                Application.OpenURL("https://www.puma.com/");
                break;
            case 2:
                brand = "Nike";
                Application.OpenURL("https://www.nike.com/");
                break;
            case 3:
                brand = "Mizuno";
                Application.OpenURL("https://www.mizuno.com/");
                break;
            case 4:
                brand = "Umbro";
                Application.OpenURL("https://www.umbro.com/");
                break;
        }
        // Only indices 0 to 4 log an analytics event, with the brand as its label. Any other index
        // opens nothing and logs nothing.
        if (index >= 0 && index <= 4)
        {
            EventHitBuilder hit = new EventHitBuilder()
            .SetEventCategory("Store")
            .SetEventAction("InfoHit")
            .SetEventLabel(brand)
            .SetEventValue(0);

            pd.ga.LogEvent(hit);
            pd.ga.DispatchHits();
        }
    }

    public void OnClickStoreShoesDetailShareBtn()
    {
        OnClickShareButton();
    }

    public void OnClickLockerSouvenirInfoBtn(int product)
    {
        ShopInfoRefresh(ShopProductType.Product.souvenir, product);
        PutOnStack(pnlLockerSouvenirInfo);
    }

    /// <summary>
    /// Sells up to amount units and stops counting once the owned count reaches zero, so the count
    /// never goes below zero. For example, with 3 owned, a price of 40 and amount 5, sum is 120 and
    /// the count ends at 0.
    /// </summary>
    public void OnClickLockerSouvenirSellBtn(int amount)
    {
        Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.itemSellBuy);
        Souvenir_Properties prop = pd.GetSouvenirInfo(lockerSouvenirIndex);
        int sum = 0;
        for (int x = 0; x < amount; x++)
        {
            if (pd.currentData.itemOwningSouvenirs[lockerSouvenirIndex] > 0)
            {
                sum = sum + prop.sellPrice;
                pd.currentData.itemOwningSouvenirs[lockerSouvenirIndex]--;
            }
        }
        // The info panel is refreshed first, so its Sell All listener captures the new count.
        ShopInfoRefresh(ShopProductType.Product.souvenir, lockerSouvenirIndex);
        ModifyCoin(sum);

        // When the last unit is sold, the souvenir leaves the new list and its info panel closes.
        // The locker pages and the enemy cards are then rebuilt.
        if (pd.currentData.itemOwningSouvenirs[lockerSouvenirIndex] == 0)
        {
            if (pd.newSouvenirList.Contains(pd.GetSouvenirInfo(lockerSouvenirIndex).id))
            {
                pd.newSouvenirList.Remove(pd.GetSouvenirInfo(lockerSouvenirIndex).id);
            }
            PopFromStack();
        }
        RefreshInventory();
        RefreshEnemyList();
    }

    #region Inapp Purchase
    /// <summary>
    /// Acts only for a shoe that is not yet owned. The buy button is handed to the IAP manager;
    /// ShopInfoRefresh sets that button's label to the store's localized price.
    /// </summary>
    public void OnClickBuyShoesBtn()
    {
        if (!pd.currentData.itemPurchasedShoes.Contains(storeShoesNum))
        {
            Shoe_Properties prop = pd.GetShoesInfo(storeShoesNum);
            OnClickBtnSfx();
            pd.iapMgr.BuyCleat(prop.id, shoesInfo.Find("Obj_Buttons").Find("Btn_BuyWithGold").GetComponent<Button>());
            
        }
    }

    /// <summary>
    /// Adds the shoe with this id to the player's items through PlayerData and plays the purchase
    /// sound.
    /// </summary>
    public void GetShoes(int id)
    {
        Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.itemSellBuy);
        pd.ObtainProduct(ShopProductType.Product.shoe, id);
    }

    /// <summary>
    /// Does nothing for a shoe that is already owned. If the coins cover the price, the shoe is
    /// bought, paid for and equipped; otherwise the info window closes and the coin shop opens.
    /// </summary>
    public void OnClickStoreShoesDetailBuyBtn(bool isBuyingWithGold)
    {
        if (!pd.currentData.itemPurchasedShoes.Contains(storeShoesNum))
        {
            if (pd.GetShoesInfo(storeShoesNum).goldPrice <= pd.currentData.coins)
            {
                pd.ObtainProduct(ShopProductType.Product.shoe, storeShoesNum);
                // The price is charged after the product is obtained. ModifyCoin updates the saved
                // total at once and animates the counter.
                ModifyCoin(-pd.GetShoesInfo(storeShoesNum).goldPrice);

                Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.itemSellBuy);
                RefreshInventory();
                pd.shoesNum = storeShoesNum;

                pd.currentData.equippedShoes = storeShoesNum;
                // OnClickLockerEquipBtn also saves and pops the top window, which here is the shoe
                // info panel, so that panel closes after the purchase.
                OnClickLockerEquipBtn(ItemCard.ItemCategory.shoe, storeShoesNum);
                ShopInfoRefresh(ShopProductType.Product.shoe, storeShoesNum);
            }
            else
            {
                OnClickBtnSfx();
                PopFromStack();
                PutOnStack(pnlShopCoins);
            }
        }
    }
    #endregion
    /// <summary>
    /// Fills the locker shoe panel for this id before pushing it onto the stack.
    /// </summary>
    public void OnClickLockerShoeInfoBtn(int id)
    {
        LockerInfoRefresh(ShopProductType.Product.shoe, id);
        PutOnStack(pnlLockerShoesInfo);
    }

    /// <summary>
    /// Only the shoe category does anything. It equips, saves, closes the top window and updates
    /// both the lobby figure and the locker.
    /// </summary>
    public void OnClickLockerEquipBtn(ItemCard.ItemCategory category, int productNum)
    {
        switch (category)
        {
            case ItemCard.ItemCategory.shoe:

                pd.shoesNum = productNum;
                Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.equipCleat);
                pd.currentData.equippedShoes = productNum;
                pd.SaveProgress();
                shoesLockerInfo.Find("Btn_Equip").Find("Text").GetComponent<Text>().text = Singleton<LocalizationData>.GetInstance.gametextTable["equipped"];
                PopFromStack();
                DisplayShoesChange();
                RefreshInventory();

                break;
            case ItemCard.ItemCategory.club:
                break;
            case ItemCard.ItemCategory.runner:
                break;
            case ItemCard.ItemCategory.manager:
                break;
            case ItemCard.ItemCategory.uniform:
                break;
        }
    }
    #endregion

    #region Settings
    public void OnClickSettingWindow()
    {
        PopFromStack();
    }

    #endregion

    #region Credit
    public void OnClickCreditBtn()
    {
        PutOnStack(popCredit.gameObject);
    }
    public void OnClickCreditWindow()
    {
        PopFromStack();
    }
    #endregion

    #region GoogleLogin
    public void OnClickGoogleLoginBtn()
    {
        popGoogleLogIn.gameObject.SetActive(true);
    }
    public void OnClickGoogleLoginWindow()
    {
        popGoogleLogIn.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Shows the club select popup directly instead of through the stack, and resets the card list
    /// to its top position.
    /// </summary>
    public void OnClickClubSelect()
    {
        isLobby = false;
        cardState = CardState.sorting;
        clubSelect.gameObject.SetActive(true);
        clubListPnl.Find("CardList").localPosition = new Vector3(0, 0, 0);
    }

    public void OnClickReview()
    {
        ReBack();
    }

    private void ReBack()
    {
        PopFromStack();
    }

    /// <summary>
    /// Switches to club id and records it as owned, without charging coins. It then reports the
    /// number of owned clubs to the "cc" leaderboard.
    /// </summary>
    public void OnClubBuy(int id)
    {
        PopFromStack();
        pd.playerClubNum = id;
        userClubImage.sprite = objMgr.GetTeamResources(id).logo;
        pd.playerClubNum = pd.currentData.playerClub = id;
        objMgr.SetUniform(true, id);

        midUI.color = objMgr.GetTeamResources(pd.playerClubNum).bgColor;
        pd.currentData.itemPurchasedTeams.Add(id);
        clubMatching.Find("Event").Find("NewMatch").Find("MyClub").GetComponent<Image>().sprite = objMgr.GetTeamResources(id).logo;
        displayPlayer.SetBall(0);
        Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.itemSellBuy);
        Singleton<PlatformSocial>.GetInstance.ReportLeaderboard("cc", pd.currentData.itemPurchasedTeams.Count);
    }

    /// <summary>
    /// Three paths: buy and switch to myclubNum if the coins cover its price, open the coin shop if
    /// they do not, or simply switch to a club the player already owns. For example, with a price
    /// of 2000 and 2500 coins, the club is bought and 500 coins remain.
    /// </summary>
    public void OnClickClubInfoSelectEnd(bool isOwned)
    {
        if (!isOwned)
        {
            // The club can be bought when the coins cover the price.
            if (pd.currentData.coins >= gd.teamProperties[myclubNum].price)
            {
                PopFromStack();
                pd.playerClubNum = myclubNum;
                userClubImage.sprite = objMgr.GetTeamResources(myclubNum).logo;
                pd.playerClubNum = pd.currentData.playerClub = myclubNum;
                objMgr.SetUniform(true, myclubNum);
                midUI.color = objMgr.GetTeamResources(pd.playerClubNum).bgColor;
                pd.currentData.itemPurchasedTeams.Add(myclubNum);
                clubMatching.Find("Event").Find("NewMatch").Find("MyClub").GetComponent<Image>().sprite = objMgr.GetTeamResources(myclubNum).logo;
                displayPlayer.SetBall(0);
                ModifyCoin(-gd.teamProperties[myclubNum].price);
                Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.itemSellBuy);
                Singleton<PlatformSocial>.GetInstance.ReportLeaderboard("cc", pd.currentData.itemPurchasedTeams.Count);
            }
            else
            {
                OnClickBtnSfx();
                PopFromStack();
                PutOnStack(pnlShopCoins);
            }
        }
        else
        {
            // Selecting an owned club saves straight away. In the buy path the coin change goes
            // through ModifyCoin instead.
            PopFromStack();
            pd.playerClubNum = myclubNum;
            userClubImage.sprite = objMgr.GetTeamResources(myclubNum).logo;
            pd.playerClubNum = pd.currentData.playerClub = myclubNum;
            objMgr.SetUniform(true, myclubNum);
            midUI.color = objMgr.GetTeamResources(pd.playerClubNum).bgColor;
            clubMatching.Find("Event").Find("NewMatch").Find("MyClub").GetComponent<Image>().sprite = objMgr.GetTeamResources(myclubNum).logo;
            displayPlayer.SetBall(0);
            pd.SaveProgress();
            Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.equipCleat);
        }

        // Both lists are rebuilt on every path, so the locker and the enemy list drop or gain the
        // club the player now has.
        RefreshInventory();
        RefreshEnemyList();
    }

    public void OnClickBtnSfx()
    {
        Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.buttonSound);
    }

    /// <summary>
    /// Fills the club info panel for team: its colours, map, head, energy, levels and description.
    /// It also records the team in myclubNum.
    /// </summary>
    public void PlayerTeamSelect(int team, bool isStore)
    {
        Team_Properties prop = gd.teamProperties[team];
        objMgr.SetDummyUniform(team);
        selectPlayer.SetBall(prop.ballIndex);

        clubMap.transform.Find("Img_Background").GetComponent<Image>().color = objMgr.GetTeamResources(team).bgColor;

        clubMap.transform.Find("Img_Map").GetComponent<Image>().sprite = objMgr.GetTeamResources(team).map;

        clubPop.transform.Find("Club Card Head").GetComponent<Image>().sprite = objMgr.GetTeamResources(team).head;

        clubPop.transform.Find("Img_DefaultBox").GetChild(0).GetComponent<Text>().text = prop.defaultEnergy.ToString();

        clubPop.transform.Find("Img_MaxBox").GetChild(0).GetComponent<Text>().text = "750";

        clubPop.transform.Find("Txt_Description").GetComponent<Text>().text = prop.description;
        clubPop.transform.Find("Txt_DEFAULT").GetComponent<Text>().text = string.Format(Singleton<LocalizationData>.GetInstance.gametextTable["level"], 0);
        clubPop.transform.Find("Txt_MAX").GetComponent<Text>().text = string.Format(Singleton<LocalizationData>.GetInstance.gametextTable["level"], prop.maxLevel);

        clubPop.transform.Find("Club Card Head").Find("ClubNickName").GetComponent<Text>().text = prop.nickName;
        clubPop.transform.Find("Club Card Head").Find("ClubNation").GetComponent<Text>().text = prop.club;
        myclubNum = prop.id;

        // Owned teams show only Select, and other teams show only Buy with their price on it.
        if (pd.currentData.itemPurchasedTeams.Contains(team))
        {
            clubPop.transform.Find("Btn_Buy").gameObject.SetActive(false);
            clubPop.transform.Find("Btn_Select").gameObject.SetActive(true);
        }
        else
        {
            clubPop.transform.Find("Btn_Buy").gameObject.SetActive(true);
            clubPop.transform.Find("Btn_Select").gameObject.SetActive(false);
            clubPop.transform.Find("Btn_Buy").Find("Text").Find("Price").GetComponent<Text>().text = prop.price.ToString();
        }
    }

    /// <summary>
    /// Called after pd.enemyClubNum is set. It writes the name, logo, background colour and map
    /// from PlayersTeamInfo(false) into the matching panel.
    /// </summary>
    public void EnemyTeamSelect()
    {
        Team_Properties prop = pd.PlayersTeamInfo(false);

        clubMatching.Find("Scripts").Find("ClubNation").GetComponent<Text>().text = prop.club;

        clubMatching.Find("Event").Find("NewMatch").Find("AIClub").GetComponent<Image>().sprite = objMgr.GetTeamResources(prop.id).logo;
        clubMatching.Find("RImg_Background").GetComponent<Image>().color = objMgr.GetTeamResources(prop.id).bgColor;
        clubMatching.Find("Event").Find("PlaneEvent").Find("Map").GetComponent<Image>().sprite = objMgr.GetTeamResources(prop.id).map;
    }

    /// <summary>
    /// Resets the matching panel to its enemy-list view: plain white background, event and script
    /// hidden, flying camera off.
    /// </summary>
    public void OnClickCancelMatching()
    {
        plane.gameObject.SetActive(false);
        clubMatching.Find("RImg_Background").GetComponent<Image>().color = Color.white;
        clubMatching.Find("Event").gameObject.SetActive(false);
        clubMatching.Find("Event").Find("NewMatch").gameObject.SetActive(false);
        clubMatching.Find("Scripts").gameObject.SetActive(false);
        clubMatching.Find("Pnl_EnemyList").gameObject.SetActive(true);
        subCam.SetActive(false);
        plane.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the top window and starts the flying camera. ShowMatchPanel runs 5.5 seconds later
    /// through Invoke, which finds the method by name, so renaming that method stops the call
    /// without any error.
    /// </summary>
    public void OnClickClubMatchingBtn()
    {
        PopFromStack();
        subCam.SetActive(true);
        subCam.GetComponent<FlyingCam>().planeState = FlyingCam.PlaneState.flying;
        Invoke("ShowMatchPanel", 5.5f);
    }

    /// <summary>
    /// Stops the plane animation, pushes the matching panel and turns the flying camera off.
    /// </summary>
    private void ShowMatchPanel()
    {
        plane.GetComponent<Animator>().SetBool("GoPlane", false);
        PutOnStack(clubMatching.gameObject);
        subCam.SetActive(false);
    }

    /// <summary>
    /// One souvenir is spent unless the enemy is club 0, or the player is club 0 facing club 1. For
    /// example, player 2 against enemy 1 spends one, and player 0 against enemy 1 does not.
    /// </summary>
    public void OnGameStartBtn(bool isWithAd)
    {
        if ((pd.currentData.playerClub != 0 || pd.enemyClubNum != 1) && pd.enemyClubNum != 0)
            pd.currentData.itemOwningSouvenirs[pd.PlayersTeamInfo(false).passportIndex]--;
        if (isWithAd)
        {
            pd.adMgr.ShowRewardedVideo(AdMgr.RewardType.freeStart);
        }
        else
        {
            // The fee is 100 times costRate, truncated. For example, 1.25 gives 125 and 1.237
            // gives 123. If the coins do not cover it, no scene loads.
            if (pd.currentData.coins >= (int)(100f * pd.PlayersTeamInfo(false).costRate))
            {
                pd.currentData.coins -= (int)(100f * pd.PlayersTeamInfo(false).costRate);

                pd.SaveProgress();
                Singleton<SoundMgr>.GetInstance.StopAllSounds();
                Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.itemSellBuy);
                SceneManager.LoadScene("Coin Flip");
            }
        }
        //change uniform
        objMgr.SetUniform(true, pd.playerClubNum);
        objMgr.SetUniform(false, pd.enemyClubNum);
        objMgr.SetSpecialHairColor();
    }

    // This function draws your game data and ranking
    public void OnClickLeaderboardBtn()
    {
        // Reports the current coin total to "fr" before showing the leaderboard UI.
        Singleton<PlatformSocial>.GetInstance.ReportLeaderboard("fr", pd.currentData.coins);
        Singleton<PlatformSocial>.GetInstance.ShowLeaderboard();
    }

    /// <summary>
    /// Opens the enemy list scrolled to the page for the player's current record, and switches to
    /// the enemy list music.
    /// </summary>
    public void OnClickClubMatchingWindow()
    {
        PutOnStack(clubMatching.gameObject);
        clubMatching.Find("Pnl_EnemyList").Find("ScrollView").GetComponent<EnemyListScroll>().SetPage(pd.GetRecord());
        lobbyState = LobbyState.enemyList;
    }
    public void OnClickClubMatchingWindowExit()
    {
        PopFromStack();
        lobbyState = LobbyState.lobby;
    }

    /// <summary>
    /// Sets up a match against team and makes order plus 1 the stage number, so order 0 is stage 1.
    /// It then shows the matching event, locks Escape and the back button, and starts the plane
    /// sequence.
    /// </summary>
    public void OnClickFightClubBtn(int team, int order)
    {
        pd.enemyClubNum = team;
        canEscape = false;
        pd.thisStage = order + 1;

        EnemyTeamSelect();
        MatchingWindowBackBtn.SetActive(false);
        subCam.SetActive(true);
        script.SetActive(true);
       
        clubMatching.Find("Event").Find("NewMatch").Find("MyClub").GetComponent<Image>().sprite = objMgr.GetTeamResources(pd.playerClubNum).logo;
        clubMatching.gameObject.transform.Find("Event").gameObject.SetActive(true);
        
        // The cost label shows the same truncated fee that OnGameStartBtn charges.
        clubMatching.gameObject.transform.Find("Event").Find("NewMatch").Find("Btn_StartGold").Find("Text").Find("Cost").GetComponent<Text>().text = ((int)(pd.PlayersTeamInfo(false).costRate * 100f)).ToString();
        // This compares against the truncated cost that the start button shows and charges.
        if (pd.currentData.coins < (int)(pd.PlayersTeamInfo(false).costRate * 100f))
        {
            // When coins fall short, the gold start button is disabled and shown in grey;
            // otherwise it is enabled and shown in green.
            clubMatching.Find("Event").Find("NewMatch").Find("Btn_StartGold").GetComponent<Button>().interactable = false;
            clubMatching.Find("Event").Find("NewMatch").Find("Btn_StartGold").GetComponent<Image>().color = new Color32(143, 143, 143, 255);
        }
        else
        {
            clubMatching.Find("Event").Find("NewMatch").Find("Btn_StartGold").GetComponent<Button>().interactable = true;
            clubMatching.Find("Event").Find("NewMatch").Find("Btn_StartGold").GetComponent<Image>().color = new Color32(64, 145, 21, 255);
        }

        clubMatching.gameObject.transform.Find("Pnl_EnemyList").gameObject.SetActive(false);
        plane.GetComponent<Animator>().SetBool("Flying", true);
        Singleton<SoundMgr>.GetInstance.FadeBGM(objMgr.nextMatch, 0);
        StartCoroutine(NextMatchingEvent());
        lobbyState = LobbyState.plane;
    }

    /// <summary>
    /// The flight sequence: music is swapped onto slots 1 and 2 right away. After 2.5 seconds the
    /// plane hides and the new-match view appears, and after 1 more second the back button and
    /// Escape return.
    /// </summary>
    IEnumerator NextMatchingEvent()
    {
        Singleton<SoundMgr>.GetInstance.SwapBGM(objMgr.plane, 1);
        Singleton<SoundMgr>.GetInstance.SwapBGM(objMgr.mapLoop, 2);
        Singleton<SoundMgr>.GetInstance.FadeBGM(objMgr.plane, 3);

        yield return new WaitForSeconds(2.5f);
        plane.gameObject.SetActive(false);

        script.SetActive(false);
        clubMatching.gameObject.transform.Find("Event").Find("NewMatch").gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);
        MatchingWindowBackBtn.SetActive(true);
        canEscape = true;
    }

    #region Refresh Locker and Shop
    /// <summary>
    /// Fills the enemy list: every team except the player's, sorted by rank in ascending order, one
    /// card per child of the scroll content. The second argument counts down, so with 20 teams the
    /// first card gets 19 and the last gets 0.
    /// </summary>
    public void RefreshEnemyList()
    {
        // The content is found by position: the fourth child of the enemy list, then that child's
        // first child. Reordering the hierarchy changes which object this is.
        Transform enemyContents = clubMatchingEnemyList.GetChild(3).GetChild(0);

        List<Team_Properties> props = new List<Team_Properties>();
        for (int i = 0; i < gd.teamProperties.Count; i++)
        {
            props.Add(gd.teamProperties[i]);
        }
        
        for (int i = 0; i < props.Count; i++)
        {
            if (props[i].id == pd.playerClubNum)
            {
                // Removing inside the forward loop moves the next team into index i, where the
                // loop's next step does not check it.
                props.Remove(props[i]);
            }
        }
        props = props.OrderBy(o => o.rank).ToList();

        for (int i = 0; i < props.Count; i++)
        {
            // The content needs at least as many children as there are teams in props, and each
            // child must carry a TeamCard.
            enemyContents.GetChild(i).GetComponent<TeamCard>().SetTeamCardDetail(props[i], props.Count - i - 1);
        }
    }

    /// <summary>
    /// Rebuilds the shoe, souvenir and club pages of the locker from the save, then refreshes the
    /// shop club cards and the lobby boxes. It is called after every change to owned items.
    /// </summary>
    public void RefreshInventory()
    {
        // Destroy only takes effect at the end of the frame. Moving the old cards under this
        // temporary object first takes them out of the contents at once, so the new pages are not
        // mixed with them.
        GameObject trashBin = new GameObject("Trash Bin");

        
        itemCardShoes.Clear();
        itemCardTeams.Clear();
        itemCardSouvenirs.Clear();

        List<ItemCard> itemSouvenirNews = new List<ItemCard>();

        //Destroy Locker First
        for (int i = lockerShoeContents.transform.childCount - 1; i >= 0; i--)
        {
            lockerShoeContents.transform.GetChild(i).SetParent(trashBin.transform);
        }
        for (int i = lockerSouvenirContents.transform.childCount - 1; i >= 0; i--)
        {
            lockerSouvenirContents.transform.GetChild(i).SetParent(trashBin.transform);
        }
        for (int i = lockerClubContents.transform.childCount - 1; i >= 0; i--)
        {
            lockerClubContents.transform.GetChild(i).SetParent(trashBin.transform);
        }
        Destroy(trashBin);

        List<int> shoeIndicator = pd.currentData.itemPurchasedShoes;

        for (int i = 0; i < shoeIndicator.Count; i++)
        {
            int num = shoeIndicator[i];
            Shoe_Properties prop = pd.GetShoesInfo(num);
            GameObject card = Instantiate(lockerItemCard);
            card.GetComponent<ItemCard>().SetShoeCardDetail(prop, false);
            itemCardShoes.Add(card.GetComponent<ItemCard>());
        }

        List<int> clubindicator = pd.currentData.itemPurchasedTeams;
        
        for (int i = 0; i < clubindicator.Count; i++)
        {
            int team = clubindicator[i];
            Team_Properties prop = gd.teamProperties[team];
            GameObject card = Instantiate(countryCard);
            card.GetComponent<ItemCard>().SetClubCardDescription(prop, false);
            itemCardTeams.Add(card.GetComponent<ItemCard>());
        }

        List<int> souvenirIndicator = pd.currentData.itemOwningSouvenirs;

        for (int i = 0; i < souvenirIndicator.Count; i++)
        {
            // Souvenirs with a count of zero get no card. New ones go to a separate list, so they
            // come first in the ordered list below.
            if (pd.currentData.itemOwningSouvenirs[i] > 0 && pd.newSouvenirList.Contains(i))//new
            {
                int num = pd.currentData.itemOwningSouvenirs[i];
                Souvenir_Properties prop = pd.GetSouvenirInfo(i);
                GameObject card = Instantiate(lockerItemCard);
                card.GetComponent<ItemCard>().SetSouvenirCardDescription(prop, false, num);
                itemSouvenirNews.Add(card.GetComponent<ItemCard>());
            }
            else if (pd.currentData.itemOwningSouvenirs[i] > 0 && !(pd.newSouvenirList.Contains(i)))//not new
            {
                int num = pd.currentData.itemOwningSouvenirs[i];
                Souvenir_Properties prop = pd.GetSouvenirInfo(i);
                GameObject card = Instantiate(lockerItemCard);
                card.GetComponent<ItemCard>().SetSouvenirCardDescription(prop, false, num);
                itemCardSouvenirs.Add(card.GetComponent<ItemCard>());
            }
        }
        List<ItemCard> itemCardSouvenirsInOrder = new List<ItemCard>();
        itemCardSouvenirsInOrder.AddRange(itemSouvenirNews);
        itemCardSouvenirsInOrder.AddRange(itemCardSouvenirs);

        // Page count rounds up to whole pages of six, with at least one page so an empty locker
        // still shows a page. For example, 13 cards make 3 pages and 0 cards make 1.
        int pages = itemCardShoes.Count / 6;
        if (itemCardShoes.Count % 6 > 0 || itemCardShoes.Count == 0) pages++;
        for (int j = 0; j < pages; j++)
        {
            GameObject emptygroup = Instantiate(emptyLocker);
            emptygroup.transform.SetParent(lockerShoeContents);
            emptygroup.GetComponent<Image>().enabled = true;
            emptygroup.GetComponent<GridLayoutGroup>().enabled = true;
            emptygroup.transform.localScale = new Vector3(1, 1, 1);
            emptygroup.transform.localPosition = new Vector3(0, 0, 0);
            // Each page first takes every card from its start index onward, and later pages then
            // take back their own share. The result is six cards per page, with the remainder on
            // the last page.
            for (int i = 6 * j; i < itemCardShoes.Count; i++)
            {
                itemCardShoes[i].transform.SetParent(emptygroup.transform);
                itemCardShoes[i].transform.localScale = new Vector3(1, 1, 1);
                itemCardShoes[i].transform.localPosition = new Vector3(0, 0, 0);
            }
        }

        pages = itemCardSouvenirsInOrder.Count / 6;
        if (itemCardSouvenirsInOrder.Count % 6 > 0 || itemCardSouvenirsInOrder.Count == 0) pages++;
        for (int j = 0; j < pages; j++)
        {
            GameObject emptygroup = Instantiate(emptyLocker);
            emptygroup.transform.SetParent(lockerSouvenirContents);
            emptygroup.GetComponent<Image>().enabled = true;
            emptygroup.GetComponent<GridLayoutGroup>().enabled = true;
            emptygroup.transform.localScale = new Vector3(1, 1, 1);
            emptygroup.transform.localPosition = new Vector3(0, 0, 0);
            for (int i = 6 * j; i < itemCardSouvenirsInOrder.Count; i++)
            {
                itemCardSouvenirsInOrder[i].transform.SetParent(emptygroup.transform);
                itemCardSouvenirsInOrder[i].transform.localScale = new Vector3(1, 1, 1);
                itemCardSouvenirsInOrder[i].transform.localPosition = new Vector3(0, 0, 0);
            }
        }

        pages = itemCardTeams.Count / 6;
        if (itemCardTeams.Count % 6 > 0 || itemCardTeams.Count == 0) pages++;
        for (int j = 0; j < pages; j++)
        {
            GameObject emptygroup = Instantiate(emptyLocker);
            emptygroup.transform.SetParent(lockerClubContents);
            emptygroup.GetComponent<Image>().enabled = true;
            emptygroup.GetComponent<GridLayoutGroup>().enabled = true;
            emptygroup.transform.localScale = new Vector3(1, 1, 1);
            emptygroup.transform.localPosition = new Vector3(0, 0, 0);
            for (int i = 6 * j; i < itemCardTeams.Count; i++)
            {
                itemCardTeams[i].transform.SetParent(emptygroup.transform);
                itemCardTeams[i].transform.localScale = new Vector3(1, 1, 1);
                itemCardTeams[i].transform.localPosition = new Vector3(0, 0, 0);
            }
        }

        // Shop club cards are refreshed from the team table, so their owned state follows the
        // save.
        ItemCard[] shopClubContentsItemCard = shopClubContents.GetComponentsInChildren<ItemCard>();
        for(int i = 0; i < shopClubContentsItemCard.Length; i++)
        {
            shopClubContentsItemCard[i].RefreshShopClubCard(gd.teamProperties[shopClubContentsItemCard[i].teamProp.id]);
        }

        // The level shown is the floor of the stored team level, against the team's maxLevel.
        levelBox.SetLevelBox(Mathf.FloorToInt(pd.currentData.teamLevel[pd.playerClubNum]), pd.GetTeamInfo(pd.playerClubNum).maxLevel);
        shoeBox.SetShoeBox(pd.currentData.equippedShoes);
        energyBox.SetEnergyBox(pd.playerClubNum);
        lobbyMap.sprite = objMgr.maps[pd.playerClubNum];
        lobbyClubName.text = pd.PlayersTeamInfo(true).nickName;
        lobbyCountryName.text = pd.PlayersTeamInfo(true).club;
    }

    #region Shop
    /// <summary>
    /// Builds the store pages once, from the data components on the PlayerData object. These local
    /// lists shadow the fields of the same names. Unlike the locker, an empty category gets no
    /// page.
    /// </summary>
    public void ShopInitialize()
    {
        List<ItemCard> itemCardShoes = new List<ItemCard>();
        List<ItemCard> itemCardTeams = new List<ItemCard>();
        List<ItemCard> itemCardCoins = new List<ItemCard>();


        List<Shoe_Properties> shoeProps = pd.GetComponent<ItemData>().shoesProperties;

        List<Team_Properties> teamProps = pd.GetComponent<TeamData>().teamProperties;

        List<Coins_Properties> coinProps = pd.GetComponent<ItemData>().coinProperties;

        // Teams 0 to 20 are offered except indices 11 and 13, which gives 19 club cards and 4
        // pages.
        List<int> teamOrder = Enumerable.Range(0, 21).ToList();

        for (int i = 0; i < shoeProps.Count; i++)
        {
            Shoe_Properties prop = shoeProps[i];
            if (prop.isVisibleOnShop == true)
            {
                GameObject card = Instantiate(itemCard);
                card.GetComponent<ItemCard>().SetShoeCardDetail(prop, true);
                itemCardShoes.Add(card.GetComponent<ItemCard>());
            }
        }
        int pages = itemCardShoes.Count / 6;
        if (itemCardShoes.Count % 6 > 0) pages++;
        for (int j = 0; j < pages; j++)
        {
            GameObject emptygroup = Instantiate(emptyShop);
            emptygroup.transform.SetParent(shopShoeContents);
            emptygroup.GetComponent<Image>().enabled = true;
            emptygroup.GetComponent<GridLayoutGroup>().enabled = true;
            emptygroup.transform.localScale = new Vector3(1, 1, 1);
            emptygroup.transform.localPosition = new Vector3(0, 0, 0);
            for (int i = 6 * j; i < itemCardShoes.Count; i++)
            {
                itemCardShoes[i].transform.SetParent(emptygroup.transform);
                itemCardShoes[i].transform.localScale = new Vector3(1, 1, 1);
                itemCardShoes[i].transform.localPosition = new Vector3(0, 0, 0);
            }
        }

        for (int i = 0; i < teamOrder.Count; i++) //For Team Properties
        {
            if (i != 11 && i != 13)
            {
                Team_Properties prop = pd.GetTeamInfo(teamOrder[i]);
                GameObject card = Instantiate(countryCard);
                card.GetComponent<ItemCard>().SetClubCardDescription(prop, true);
                itemCardTeams.Add(card.GetComponent<ItemCard>());
            }
        }
        pages = itemCardTeams.Count / 6;
        if (itemCardTeams.Count % 6 > 0) pages++;
        for (int j = 0; j < pages; j++)
        {
            GameObject emptygroup = Instantiate(emptyShop);
            emptygroup.transform.SetParent(shopClubContents);
            emptygroup.GetComponent<Image>().enabled = true;
            emptygroup.GetComponent<GridLayoutGroup>().enabled = true;
            emptygroup.transform.localScale = new Vector3(1, 1, 1);
            emptygroup.transform.localPosition = new Vector3(0, 0, 0);
            for (int i = 6 * j; i < itemCardTeams.Count; i++)
            {
                itemCardTeams[i].transform.SetParent(emptygroup.transform);
                itemCardTeams[i].transform.localScale = new Vector3(1, 1, 1);
                itemCardTeams[i].transform.localPosition = new Vector3(0, 0, 0);
            }
        }

        for (int i = 0; i < coinProps.Count; i++)
        {
            Coins_Properties prop = coinProps[i];
            GameObject card = Instantiate(coinCard);
            card.GetComponent<ItemCard>().SetCoinCardDescription(prop);
            itemCardCoins.Add(card.GetComponent<ItemCard>());
        }
        pages = itemCardCoins.Count / 6;
        if (itemCardCoins.Count % 6 > 0) pages++;
        for (int j = 0; j < pages; j++)
        {
            GameObject emptygroup = Instantiate(emptyShop);
            emptygroup.transform.SetParent(shopCoinContents);
            emptygroup.GetComponent<Image>().enabled = true;
            emptygroup.GetComponent<GridLayoutGroup>().enabled = true;
            emptygroup.transform.localScale = new Vector3(1, 1, 1);
            emptygroup.transform.localPosition = new Vector3(0, 0, 0);
            for (int i = 6 * j; i < itemCardCoins.Count; i++)
            {
                itemCardCoins[i].transform.SetParent(emptygroup.transform);
                itemCardCoins[i].transform.localScale = new Vector3(1, 1, 1);
                itemCardCoins[i].transform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }
    #endregion

    /// <summary>
    /// Fills the shoe info panel or the souvenir info panel for product and records which item is
    /// open. Listeners are removed before new ones are added, so reopening the panel does not stack
    /// the handlers.
    /// </summary>
    public void ShopInfoRefresh(ShopProductType.Product type, int product)
    {
        switch (type)
        {
            case ShopProductType.Product.shoe:
                storeShoesNum = product;

                Shoe_Properties prop = pd.GetShoesInfo(storeShoesNum);

                shoesInfo.GetComponent<Image>().color = objMgr.GetStoreResources(prop.brandIdx).infoWindowHeaderColor;
                shoesInfo.Find("Txt_ProductName").GetComponent<Text>().text = prop.brand + " " + prop.name;
                shoesInfo.Find("Img_Effect").GetChild(0).GetComponent<Text>().text = prop.effect;
                shoesInfo.Find("Txt_Detail").GetComponent<Text>().text = prop.description;
                shoesInfo.Find("Img_Display").GetComponent<Image>().color = prop.dispColor;

                shoesInfo.Find("Btn_Close").GetComponent<Button>().onClick.RemoveAllListeners();
                shoesInfo.Find("Btn_Close").GetComponent<Button>().onClick.AddListener(() => OnClickStoreShoesDetailCloseBtn());

                shoesInfo.Find("Btn_MoreInfo").GetComponent<Button>().onClick.RemoveAllListeners();
                shoesInfo.Find("Btn_MoreInfo").GetComponent<Button>().onClick.AddListener(() => OnClickStoreShoesDetailMoreInfoBtn(prop.brandIdx));

                Transform parentTf = shoesInfo.Find("Img_DisplayHolder").Find("Obj_Holder");
                // The previous display model is destroyed, which takes effect at the end of the
                // frame. The new model is then loaded from Resources under the shoe's address.
                if (parentTf.childCount > 0)
                {
                    Destroy(parentTf.GetChild(0).gameObject);
                }
                GameObject dispShoe = Instantiate(Resources.Load<GameObject>("Store/Products/Shoes/" + prop.address));
                dispShoe.transform.SetParent(parentTf);
                dispShoe.transform.localScale = new Vector3(1, 1, 1);
                dispShoe.transform.localPosition = new Vector3(0, 0, 0);
                dispShoe.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));


                // Unowned shoes show the buy buttons, the equipped shoe shows "equipped", and
                // other owned shoes show "purchased".
                if (!pd.currentData.itemPurchasedShoes.Contains(product))
                {
                    shoesInfo.Find("Obj_Buttons").gameObject.SetActive(true);
                    shoesInfo.Find("Txt_PurchasedState").gameObject.SetActive(false);
                    try
                    {
                        shoesInfo.Find("Obj_Buttons").Find("Btn_BuyWithGold").GetChild(0).GetComponent<Text>().text = Singleton<PlayerData>
                            .GetInstance.iapMgr.GetController().products.WithID(prop.shopID).metadata.localizedPriceString;
                    }
                    catch(Exception e)
                    {
                        // Any failure in reading the store price, such as an IAP controller or
                        // product that is not ready, shows "N/A" instead.
                        shoesInfo.Find("Obj_Buttons").Find("Btn_BuyWithGold").GetChild(0).GetComponent<Text>().text = "N/A";
                    }
                }
                else if (pd.shoesNum == product)
                {
                    shoesInfo.Find("Txt_PurchasedState").gameObject.SetActive(true);
                    shoesInfo.Find("Obj_Buttons").gameObject.SetActive(false);
                    shoesInfo.Find("Txt_PurchasedState").GetComponent<Text>().text = Singleton<LocalizationData>.GetInstance.gametextTable["equipped"];
                }
                else
                {
                    shoesInfo.Find("Txt_PurchasedState").gameObject.SetActive(true);
                    shoesInfo.Find("Obj_Buttons").gameObject.SetActive(false);
                    shoesInfo.Find("Txt_PurchasedState").GetComponent<Text>().text = Singleton<LocalizationData>.GetInstance.gametextTable["purchased"];
                }
                break;

            case ShopProductType.Product.souvenir:
                // Sell All captures the owned count at the time of this refresh. The sell handler
                // runs this refresh again after each sale, so the captured count follows the new
                // total.
                lockerSouvenirIndex = product;
                Souvenir_Properties property = pd.GetSouvenirInfo(product);
                souvenirInfo.Find("Btn_Close").GetComponent<Button>().onClick.RemoveAllListeners();
                souvenirInfo.Find("Btn_Close").GetComponent<Button>().onClick.AddListener(() => { PopFromStack(); });
                souvenirInfo.Find("Img_Product").GetComponent<Image>().sprite = objMgr.souvenirs[property.id];
                souvenirInfo.Find("Txt_Name").GetComponent<Text>().text = property.name;
                souvenirInfo.Find("Txt_Detail").GetComponent<Text>().text = property.description;
                souvenirInfo.Find("Txt_Rarity").GetComponent<Text>().text = property.rarityString;

                souvenirInfo.Find("Btn_Sell One").Find("Text").Find("price").GetComponent<Text>().text = property.sellPrice.ToString();
                souvenirInfo.Find("Btn_Sell One").Find("Text").Find("Text").GetComponent<Text>().text = string.Format(Singleton<LocalizationData>.GetInstance.gametextTable["sell"], 1);
                souvenirInfo.Find("Btn_Sell All").Find("Text").Find("Text").GetComponent<Text>().text = string.Format(Singleton<LocalizationData>.GetInstance.gametextTable["sell"], pd.currentData.itemOwningSouvenirs[product]);
                souvenirInfo.Find("Btn_Sell All").Find("Text").Find("price").GetComponent<Text>().text = (property.sellPrice * pd.currentData.itemOwningSouvenirs[product]).ToString();

                souvenirInfo.Find("Btn_Sell One").GetComponent<Button>().onClick.RemoveAllListeners();
                souvenirInfo.Find("Btn_Sell All").GetComponent<Button>().onClick.RemoveAllListeners();
                
                
                souvenirInfo.Find("Btn_Sell One").GetComponent<Button>().onClick.AddListener(() => OnClickLockerSouvenirSellBtn(1));
                int amount = pd.currentData.itemOwningSouvenirs[product];
                souvenirInfo.Find("Btn_Sell All").GetComponent<Button>().onClick.AddListener(() => OnClickLockerSouvenirSellBtn(amount));

                break;
        }

    }

    /// <summary>
    /// Fills the locker shoe panel for product. Its Equip button is rebound to equip that product,
    /// and its label reads "equipped" when the product is already worn.
    /// </summary>
    public void LockerInfoRefresh(ShopProductType.Product type, int product) 
    {
        switch (type)
        {
            case ShopProductType.Product.shoe:
                lockerShoesIndex = product; 
                Shoe_Properties prop = pd.GetShoesInfo(product);
                
                shoesLockerInfo.GetComponent<Image>().color = objMgr.GetStoreResources(prop.brandIdx).infoWindowHeaderColor;
                shoesLockerInfo.Find("Txt_ProductName").GetComponent<Text>().text = prop.brand + " " + prop.name;
                shoesLockerInfo.Find("Img_Effect").GetChild(0).GetComponent<Text>().text = prop.effect;
                shoesLockerInfo.Find("Txt_Detail").GetComponent<Text>().text = prop.description;
                shoesLockerInfo.Find("Img_Display").GetComponent<Image>().color = prop.dispColor;

                shoesLockerInfo.Find("Btn_Close").GetComponent<Button>().onClick.RemoveAllListeners();
                shoesLockerInfo.Find("Btn_Close").GetComponent<Button>().onClick.AddListener(() => PopFromStack() );

                shoesLockerInfo.Find("Btn_MoreInfo").GetComponent<Button>().onClick.RemoveAllListeners();
                shoesLockerInfo.Find("Btn_MoreInfo").GetComponent<Button>().onClick.AddListener(() => OnClickStoreShoesDetailMoreInfoBtn(prop.brandIdx));

                Transform parentTf = shoesLockerInfo.Find("Img_DisplayHolder").Find("Obj_Holder");
                if (parentTf.childCount > 0)
                {
                    Destroy(parentTf.GetChild(0).gameObject);
                }
                GameObject dispShoe = Instantiate(Resources.Load<GameObject>("Store/Products/Shoes/" + prop.address));
                dispShoe.transform.SetParent(parentTf);
                dispShoe.transform.localScale = new Vector3(1, 1, 1);
                dispShoe.transform.localPosition = new Vector3(0, 0, 0);
                dispShoe.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));


                if (pd.currentData.equippedShoes == product)
                {
                    shoesLockerInfo.Find("Btn_Equip").Find("Text").GetComponent<Text>().text = Singleton<LocalizationData>.GetInstance.gametextTable["equipped"];
                }
                else
                {
                    shoesLockerInfo.Find("Btn_Equip").Find("Text").GetComponent<Text>().text = Singleton<LocalizationData>.GetInstance.gametextTable["equip"];
                }
                shoesLockerInfo.Find("Btn_Equip").GetComponent<Button>().onClick.RemoveAllListeners();
                shoesLockerInfo.Find("Btn_Equip").GetComponent<Button>().onClick.AddListener(() => OnClickLockerEquipBtn(ItemCard.ItemCategory.shoe, product));
                break;
        }
    }
    #endregion

    #region Toggle Button
    /// <summary>
    /// isOn arrives already inverted, so true stores false in bgmSetting, saves, and fires the
    /// "Off" animator trigger. OnSFXToggle does the same for sound effects.
    /// </summary>
    public void OnBGMToggle(bool isOn)
    {
        OnClickBtnSfx();
        Singleton<PlayerData>.GetInstance.currentData.bgmSetting = !isOn;
        Singleton<PlayerData>.GetInstance.SaveProgress();
        Singleton<SoundMgr>.GetInstance.ToggleBGM(isOn);
        toggleBgm.GetComponent<Animator>().SetTrigger(isOn ? "Off" : "On");
    }
    public void OnSFXToggle(bool isOn)
    {
        OnClickBtnSfx();
        Singleton<PlayerData>.GetInstance.currentData.sfxSetting = !isOn;
        Singleton<PlayerData>.GetInstance.SaveProgress();
        Singleton<SoundMgr>.GetInstance.ToggleSFX(isOn);
        toggleSfx.GetComponent<Animator>().SetTrigger(isOn ? "Off" : "On");
    }
    #endregion

    #region Social
    public void OnClickShareButton()
    {
        // Sharing runs through the NativeShare component on the PlayerData object.
        pd.GetComponent<NativeShare>().FacebookShare();
    }
    #endregion

    #region IAP

    /// <summary>
    /// Each call starts its own coroutine. The coin total is changed at once, and only the label
    /// animates.
    /// </summary>
    public void ModifyCoin (int amount)
    {
        StartCoroutine(CoinChange(amount));
    }

    /// <summary>
    /// The label steps from the old total to the new one in ten truncated steps, 0.1 seconds apart.
    /// For example, going from 1000 by plus 500 shows 1050, 1100 and so on up to 1500. Calls that
    /// overlap write the same label alternately.
    /// </summary>
    IEnumerator CoinChange(int amount)
    {
        int coinAmount = Singleton<PlayerData>.GetInstance.currentData.coins;
        int targetAmount = Singleton<PlayerData>.GetInstance.currentData.coins + amount;
        Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.itemSellBuy);
        pd.ModifyCoin(amount);

        coinFlair.Simulate(0);
        for (int i = 1; i <= 10; i++)
        {
            int onGoing = (int)Mathf.Lerp(coinAmount, targetAmount, i / 10f);
            txtCoin.text = onGoing.ToString();
            yield return new WaitForSeconds(0.1f);
        }
    }

    #endregion

    //Restore Purchase
    public void RestorePurchase()
    {
        // Restoring purchases is handed to the IAP manager on PlayerData.
        pd.iapMgr.RestorePurchases();
    }

    private void OnApplicationPause(bool isPaused)
    {
        // Both lists are rebuilt when the app is paused.
        if (isPaused)
        {
            RefreshEnemyList();
            RefreshInventory();
        }
    }

    private void DisplayShoesChange()
    {
        // The lobby figure's shoes come from the address of the equipped shoe in the save.
        displayPlayer.ChangeShoes(pd.GetShoesInfo(pd.currentData.equippedShoes).address);
    }

    #region Window Stack

    /// <summary>
    /// The window underneath stays active, and the same object pushed twice takes two entries.
    /// </summary>
    public void PutOnStack(GameObject obj)
    {
        SetIsLobby(false);
        windowStack.Push(obj);
        obj.SetActive(true);
    }

    /// <summary>
    /// Deactivates the top window. If that empties the stack, SetIsLobby(true) restores the lobby
    /// view and the lobby music; popping an already empty stack quits the app.
    /// </summary>
    public void PopFromStack()
    {
        if (windowStack.Count > 0)
        {
            windowStack.Pop().SetActive(false);
            if (windowStack.Count == 0)
                SetIsLobby(true);
        }            
        else
        {
            Application.Quit();
        }
    }
    #endregion
}
