using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    internal static partial class Scenes
    {
        /// <summary>
        /// The lobby: GameEngine (tagged ENGINE) with the Canvas it walks (lobby, top bar, popups, store,
        /// locker, club info, opponent list with its 20 TeamCards), the FlyingCamera, the card prefabs,
        /// the airplane and the two dummy players. The TeamCards and the list's scroll come before
        /// GameEngine, so their Start runs before GameEngine.Start fills them.
        /// </summary>
        private static void LobbyScene()
        {
            // The buttons' inspector calls reach GameEngine through this variable; the component itself
            // is added last, after the TeamCards.
            GameEngine engine = null;
            GameObject root = Obj("GameEngine", null, "ENGINE");
            GameObject canvas = Ui("Canvas", root.transform);
            Add<Canvas>(canvas);
            Transform c = canvas.transform;

            Image midUI = LobbyImage(c, "Img_MidUI");

            // Opponent list: its children 0-2 come before the ScrollView (GetChild(3)), whose first
            // child is the content holding one TeamCard per opponent. The panel starts active so the
            // cards start; GameEngine.Start hides it.
            GameObject matching = Ui("Pnl_Matching", c);
            LobbyImage(matching.transform, "RImg_Background");
            GameObject enemyList = Ui("Pnl_EnemyList", matching.transform);
            LobbyImage(enemyList.transform, "Img_Background");
            LobbyLabel(enemyList.transform, "Txt_Title", "opponents", LocalizedText.TextType.title);
            GameObject indicators = Ui("Pnl_PageIndicator", enemyList.transform);
            GameObject indicator = Ui("Tgl_Indicator", indicators.transform);
            Add<Image>(indicator);
            Toggle indicatorBase = Add<Toggle>(indicator);
            GameObject scrollView = Ui("ScrollView", enemyList.transform);
            GameObject content = Ui("ScrollContent", scrollView.transform);
            Add<GridLayoutGroup>(content).cellSize = new Vector2(900f, 360f);
            ScrollRect scrollRect = Add<ScrollRect>(scrollView);
            scrollRect.content = (RectTransform)content.transform;
            // Cards are listed from the strongest opponent down: page n (child 19 - n) is the n-th match.
            for (int i = 0; i < 20; i++) LobbyTeamCard(content.transform, "TeamCard" + (19 - i));
            PageControl pageControl = Add<PageControl>(indicators);
            Set(pageControl, "indicatorBase", indicatorBase);
            EnemyListScroll enemyScroll = Add<EnemyListScroll>(scrollView);
            Set(enemyScroll, "pageControl", pageControl);
            Set(enemyScroll, "snappingThreshold", 100f);

            GameObject scripts = Ui("Scripts", matching.transform);
            LobbyText(scripts.transform, "ClubNation", "");
            GameObject matchEvent = Ui("Event", matching.transform, false);
            GameObject planeEvent = Ui("PlaneEvent", matchEvent.transform);
            LobbyImage(planeEvent.transform, "Map");
            GameObject newMatch = Ui("NewMatch", matchEvent.transform, false);
            LobbyImage(newMatch.transform, "MyClub");
            LobbyImage(newMatch.transform, "AIClub");
            GameObject startGold = LobbyButton(newMatch.transform, "Btn_StartGold", "play", () => engine.OnGameStartBtn(false));
            LobbyText(startGold.transform.Find("Text"), "Cost", "");
            LobbyButton(newMatch.transform, "Btn_StartAd", "freestart", () => engine.OnGameStartBtn(true));
            GameObject matchingBack = LobbyButton(matching.transform, "Btn_Back", "back", () =>
            {
                engine.OnClickCancelMatching();
                engine.OnClickBackToLobby();
                engine.OnClickClubMatchingWindowExit();
            });

            // The lobby itself, parked off-screen by GameEngine while a window is open.
            GameObject lobby = Ui("Pnl_Lobby", c);
            Transform l = lobby.transform;
            Image lobbyMap = LobbyImage(l, "Img_Map");
            Text lobbyClubName = LobbyText(l, "Txt_ClubName", "");
            Text lobbyCountryName = LobbyText(l, "Txt_CountryName", "");
            Text lobbyCountryUnlock = LobbyText(l, "Txt_CountryUnlock", "");
            lobbyCountryUnlock.gameObject.SetActive(false);
            LobbyLabel(l, "Txt_YourClub", "yourclub", LocalizedText.TextType.subtitle);
            LobbyBox levelBox = LobbyBoxMake(l, "Box_Level");
            GameObject levelUpArrow = Ui("Img_LevelUpArrow", levelBox.transform, false);
            Add<Image>(levelUpArrow);
            LobbyBox shoeBox = LobbyBoxMake(l, "Box_Shoe");
            LobbyBox energyBox = LobbyBoxMake(l, "Box_Energy");
            LobbyBox rewardBox = LobbyBoxMake(l, "Btn_Gift");
            Add<Animator>(rewardBox.icon.gameObject);
            Button giftButton = Add<Button>(rewardBox.gameObject);
            // Enabled by the box itself once the hourly gift is ready.
            giftButton.enabled = false;
            giftButton.onClick.AddListener(() => engine.OnClickRoutineReward());
            LobbyButton(l, "Btn_Play", "play", () => engine.OnClickClubMatchingWindow());
            LobbyButton(l, "Btn_Store", "store", () => engine.OnClickStoreBtn());
            GameObject lockerBtn = LobbyButton(l, "Btn_Locker", "locker", () => engine.OnClickLockerBtn());
            GameObject newTagLocker = LobbyNewTag(lockerBtn.transform);
            LobbyButton(l, "Btn_Leaderboard", "leaderboard", () => engine.OnClickLeaderboardBtn());
            LobbyButton(l, "Btn_Share", "share", () => engine.OnClickShareButton());

            // Top bar: coins, the club badge and the settings button.
            GameObject upUI = Ui("Pnl_UpUI", c);
            GameObject coinBar = Ui("Btn_CoinBar", upUI.transform);
            Add<Image>(coinBar);
            LobbyText(coinBar.transform, "txt_coins", "0");
            ParticleSystem coinFlair = Add<ParticleSystem>(Ui("CoinFlair", coinBar.transform));
            GameObject selectClubs = Ui("Btn_SelectClubs", upUI.transform);
            Add<Image>(selectClubs);
            LobbyImage(selectClubs.transform, "Image");
            LobbyButton(upUI.transform, "Btn_Settings", null, () => engine.OnClickSettingBtn());

            // Reward popups.
            GameObject daily = Ui("Pop_DailyReward", c, false);
            LobbyLabel(daily.transform, "Txt_Title", "dailyreward", LocalizedText.TextType.title);
            LobbyText(daily.transform, "Txt_Amount", "1500");
            LobbyButton(daily.transform, "Btn_Claim", "claim", () => engine.OnClickRewardBtn());
            LobbyButton(daily.transform, "Btn_Double", "doublereward", () => engine.OnClickDoubleRewardBtn());
            GameObject routine = Ui("Pop_RoutineReward", c, false);
            LobbyLabel(routine.transform, "Txt_Title", "gift", LocalizedText.TextType.title);
            LobbyText(routine.transform, "Txt_Amount", "250");
            LobbyButton(routine.transform, "Btn_Claim", "claim", () => engine.OnClickClaimRoutineReward());
            LobbyButton(routine.transform, "Btn_Double", "watchad", () => engine.OnClickDoubleRewardBtn());
            GameObject watchingAds = Ui("Pop_WachingAds", c, false);
            LobbyButton(watchingAds.transform, "Btn_Close", "close", () => engine.OnClickWatchingAdsExit());

            // Settings: the sound toggles (checked = on) and the restore button.
            GameObject settings = Ui("Pnl_Settings", c, false);
            LobbyLabel(settings.transform, "Txt_Title", "settings", LocalizedText.TextType.title);
            LobbyLabel(settings.transform, "Txt_Sound", "sound", LocalizedText.TextType.subtitle);
            Toggle toggleBgm = LobbyToggle(settings.transform, "Tgl_Music", "music");
            Toggle toggleSfx = LobbyToggle(settings.transform, "Tgl_Effects", "effects");
            GameObject restore = LobbyButton(settings.transform, "Btn_Restore", "restore", () => engine.RestorePurchase());
            LobbyButton(settings.transform, "Btn_Credit", null, () => engine.OnClickCreditBtn());
            LobbyButton(settings.transform, "Btn_Close", "close", () => engine.OnClickSettingWindow());
            SettingsMgr settingsMgr = Add<SettingsMgr>(settings);
            LobbyButton(settings.transform, "Btn_SoundOn", null, () => settingsMgr.OnClickSoundOnBtn());
            LobbyButton(settings.transform, "Btn_SoundOff", null, () => settingsMgr.OnClickSoundOffBtn());
            GameObject credit = Ui("Pop_Credit", c, false);
            LobbyButton(credit.transform, "Btn_Close", "close", () => engine.OnClickCreditWindow());
            GameObject googleLog = Ui("Pop_GoogleLog", c, false);
            LobbyButton(googleLog.transform, "Btn_Close", "close", () => engine.OnClickGoogleLoginWindow());

            // Store: clubs on its first page, cleats and coins on their own panels.
            GameObject store = Ui("Pnl_Store", c, false);
            Transform s = store.transform;
            LobbyLabel(s, "Txt_Title", "store", LocalizedText.TextType.title);
            LobbyButton(s, "Btn_Back", "back", () => engine.StorePanelWindowExit());
            LobbyButton(s, "Btn_Cleats", "cleats", () => engine.OnClickStoreShoesBtn());
            GameObject shopClubs = Ui("Pnl_Clubs", s);
            LobbyLabel(shopClubs.transform, "Txt_Title", "clubs", LocalizedText.TextType.subtitle);
            Transform shopClubContents = LobbyScroll(shopClubs.transform);
            GameObject clubFreeCoin = LobbyButton(shopClubs.transform, "Btn_FreeCoin", "freecoins", () => engine.OnClickStoreFreeCoinBtn());
            clubFreeCoin.SetActive(false);
            GameObject shopShoes = Ui("Pnl_Shoes", s, false);
            LobbyLabel(shopShoes.transform, "Txt_Title", "cleats", LocalizedText.TextType.subtitle);
            LobbyButton(shopShoes.transform, "Btn_Back", "back", () => engine.OnClickStoreShoesBackBtn());
            Transform shopShoeContents = LobbyScroll(shopShoes.transform);
            GameObject cleatsFreeCoin = LobbyButton(shopShoes.transform, "Btn_FreeCoin", "freecoins", () => engine.OnClickStoreFreeCoinBtn());
            cleatsFreeCoin.SetActive(false);
            GameObject shopShoesInfo = Ui("Pnl_Product Information", shopShoes.transform, false);
            Transform shoesInfo = LobbyShoeWindow(shopShoesInfo.transform);
            LobbyButton(shoesInfo, "Btn_Share", "share", () => engine.OnClickStoreShoesDetailShareBtn());
            GameObject shopButtons = Ui("Obj_Buttons", shoesInfo);
            GameObject buyGold = LobbyButton(shopButtons.transform, "Btn_BuyWithGold", null, () => engine.OnClickBuyShoesBtn());
            LobbyText(buyGold.transform, "Txt_Price", "");
            LobbyButton(shopButtons.transform, "Btn_BuyWithCoins", "buywithcoins", () => engine.OnClickStoreShoesDetailBuyBtn(true));
            LobbyText(shoesInfo, "Txt_PurchasedState", "").gameObject.SetActive(false);
            GameObject shopCoins = Ui("Pnl_Coins", s, false);
            LobbyLabel(shopCoins.transform, "Txt_Title", "coins", LocalizedText.TextType.subtitle);
            LobbyButton(shopCoins.transform, "Btn_Back", "back", () => engine.OnClickBackBtn(shopCoins));
            Transform shopCoinContents = LobbyScroll(shopCoins.transform);
            LobbyButton(s, "Btn_Coins", "coins", () => engine.OnClickOpenBtn(shopCoins));

            // Locker: owned cleats, clubs and souvenirs, each with its info window.
            GameObject locker = Ui("Pnl_Locker", c, false);
            Transform k = locker.transform;
            LobbyLabel(k, "Txt_Title", "locker", LocalizedText.TextType.title);
            LobbyButton(k, "Btn_Back", "back", () => engine.OnClickBackBtn(locker));
            GameObject lockerShoes = Ui("Pnl_Locker Shoes", k);
            Text cleatsTitle = LobbyLabel(lockerShoes.transform, "Txt_Title", "cleats", LocalizedText.TextType.subtitle);
            GameObject newTagCleat = LobbyNewTag(cleatsTitle.transform);
            Transform lockerShoeContents = LobbyScroll(lockerShoes.transform);
            GameObject lockerShoesInfo = Ui("Pnl_Product Information", lockerShoes.transform, false);
            Transform shoesLockerInfo = LobbyShoeWindow(lockerShoesInfo.transform);
            LobbyButton(shoesLockerInfo, "Btn_Equip", null, null);
            LobbyText(shoesLockerInfo.Find("Btn_Equip"), "Text", "");
            GameObject lockerClubs = Ui("Pnl_Locker Clubs", k);
            LobbyLabel(lockerClubs.transform, "Txt_Title", "clubs", LocalizedText.TextType.subtitle);
            Transform lockerClubContents = LobbyScroll(lockerClubs.transform);
            GameObject lockerSouvenirs = Ui("Pnl_Locker Souvenirs", k);
            Text souvenirsTitle = LobbyLabel(lockerSouvenirs.transform, "Txt_Title", "souvenirs", LocalizedText.TextType.subtitle);
            GameObject newTagSouvenir = LobbyNewTag(souvenirsTitle.transform);
            Transform lockerSouvenirContents = LobbyScroll(lockerSouvenirs.transform);
            GameObject souvenirInfoPanel = Ui("Pnl_Product Information", lockerSouvenirs.transform, false);
            Transform souvenirInfo = Ui("Img_Window", souvenirInfoPanel.transform).transform;
            Add<Image>(souvenirInfo.gameObject);
            LobbyButton(souvenirInfo, "Btn_Close", "close", null);
            LobbyImage(souvenirInfo, "Img_Product");
            LobbyText(souvenirInfo, "Txt_Name", "");
            LobbyText(souvenirInfo, "Txt_Detail", "");
            LobbyText(souvenirInfo, "Txt_Rarity", "");
            foreach (string sell in new[] { "Btn_Sell One", "Btn_Sell All" })
            {
                GameObject sellBtn = LobbyButton(souvenirInfo, sell, null, null);
                GameObject sellText = Ui("Text", sellBtn.transform);
                LobbyText(sellText.transform, "Text", "");
                LobbyText(sellText.transform, "price", "");
            }

            // The club list popup (opened by OnClickClubSelect).
            GameObject clubSelect = Ui("PoP_ClubSelect", c, false);
            GameObject clubList = Ui("Pnl_ClubList", clubSelect.transform);
            Add<GridLayoutGroup>(Ui("CardList", clubList.transform));

            // Club info: map, card head, energy boxes, buy or select.
            GameObject clubEvent = Ui("Pnl_Sellect Club", c, false);
            GameObject clubMap = Ui("Img_Map Background", clubEvent.transform);
            LobbyImage(clubMap.transform, "Img_Background");
            LobbyImage(clubMap.transform, "Img_Map");
            GameObject clubPop = Ui("Img_Club Info Window", clubEvent.transform);
            Transform p = clubPop.transform;
            Image cardHead = LobbyImage(p, "Club Card Head");
            LobbyText(cardHead.transform, "ClubNickName", "");
            LobbyText(cardHead.transform, "ClubNation", "");
            LobbyLabel(p, "Txt_Energy", "energy", LocalizedText.TextType.subtitle);
            LobbyText(LobbyImage(p, "Img_DefaultBox").transform, "Text", "");
            LobbyText(LobbyImage(p, "Img_MaxBox").transform, "Text", "");
            LobbyLabel(p, "Txt_DefaultLabel", "default", LocalizedText.TextType.description);
            LobbyLabel(p, "Txt_MaxLabel", "maxenergy", LocalizedText.TextType.description);
            LobbyText(p, "Txt_Description", "");
            LobbyText(p, "Txt_DEFAULT", "");
            LobbyText(p, "Txt_MAX", "");
            GameObject buyClub = LobbyButton(p, "Btn_Buy", "buy", () => engine.OnClickClubInfoSelectEnd(false));
            LobbyText(buyClub.transform.Find("Text"), "Price", "");
            LobbyButton(p, "Btn_Select", "select", () => engine.OnClickClubInfoSelectEnd(true));
            LobbyButton(p, "Btn_Close", "close", () => engine.OnClickBackBtn(clubEvent));

            // The camera that follows the airplane to the next match.
            GameObject flyingCamera = Obj("FlyingCamera", root.transform);
            flyingCamera.transform.localPosition = new Vector3(0f, 20f, 300f);
            Add<Camera>(flyingCamera);
            Add<FlyingCam>(flyingCamera);

            GameObject airplane = Obj("airplane");
            Add<Animator>(airplane);

            DummyPlayer displayPlayer = LobbyDummy("DisplayPlayer", new Vector3(0f, 0f, 5f));
            DummyPlayer selectPlayer = LobbyDummy("SelectPlayer", new Vector3(3f, 0f, 5f));

            engine = Add<GameEngine>(root);
            Set(engine, "lobbyHolder", l);
            engine.midUI = midUI;
            engine.displayPlayer = displayPlayer;
            engine.selectPlayer = selectPlayer;
            engine.toggleBgm = toggleBgm;
            engine.toggleSfx = toggleSfx;
            engine.MatchingWindowBackBtn = matchingBack;
            Set(engine, "itemCard", LobbyItemCardPrefab("ItemCard", ItemCard.ItemCategory.shoe));
            Set(engine, "countryCard", LobbyItemCardPrefab("CountryCard", ItemCard.ItemCategory.club));
            Set(engine, "lockerItemCard", LobbyItemCardPrefab("LockerItemCard", ItemCard.ItemCategory.shoe));
            Set(engine, "coinCard", LobbyItemCardPrefab("CoinCard", ItemCard.ItemCategory.coin));
            Set(engine, "emptyLocker", LobbyGroupPrefab("Empty Locker"));
            Set(engine, "emptyShop", LobbyGroupPrefab("Empty Shop"));
            Set(engine, "shopShoeContents", shopShoeContents);
            Set(engine, "shopClubContents", shopClubContents);
            Set(engine, "shopCoinContents", shopCoinContents);
            Set(engine, "lockerShoeContents", lockerShoeContents);
            Set(engine, "lockerClubContents", lockerClubContents);
            Set(engine, "lockerSouvenirContents", lockerSouvenirContents);
            Set(engine, "shoesInfo", shoesInfo);
            Set(engine, "souvenirInfo", souvenirInfo);
            Set(engine, "shoesLockerInfo", shoesLockerInfo);
            Set(engine, "cleatsFreeCoin", cleatsFreeCoin);
            Set(engine, "clubFreeCoin", clubFreeCoin);
            engine.pnlLockerSouvenirInfo = souvenirInfoPanel;
            engine.levelBox = levelBox;
            engine.shoeBox = shoeBox;
            engine.energyBox = energyBox;
            engine.rewardBox = rewardBox;
            engine.levelUpArrow = levelUpArrow;
            engine.lobbyMap = lobbyMap;
            engine.lobbyClubName = lobbyClubName;
            engine.lobbyCountryName = lobbyCountryName;
            engine.lobbyCountryUnlockText = lobbyCountryUnlock;
            engine.newTagCleat = newTagCleat;
            engine.newTagSouvenir = newTagSouvenir;
            engine.newTagLocker = newTagLocker;
            engine.coinFlair = coinFlair;
            engine.restorePurchaseBtn = restore;
        }

        private static Text LobbyText(Transform parent, string name, string text)
        {
            Text t = Add<Text>(Ui(name, parent));
            t.text = text;
            return t;
        }

        /// <summary>
        /// A fixed label: its design-time text is the Gametext key LocalizedText looks up. The label is
        /// complete as built (a Text and no TextMesh), so LocalizedText's GetComponent&lt;TextMesh&gt;() finds none.
        /// </summary>
        private static Text LobbyLabel(Transform parent, string name, string key, LocalizedText.TextType type)
        {
            Text t = LobbyText(parent, name, key);
            t.gameObject.placeholder = false;
            Add<LocalizedText>(t.gameObject).type = type;
            return t;
        }

        private static Image LobbyImage(Transform parent, string name)
        {
            return Add<Image>(Ui(name, parent));
        }

        /// <summary>A button with its inspector call; its first child "Text" holds the label when given a key.</summary>
        private static GameObject LobbyButton(Transform parent, string name, string key, UnityAction onClick)
        {
            GameObject go = Ui(name, parent);
            Add<Image>(go);
            Button b = Add<Button>(go);
            if (key != null) LobbyLabel(go.transform, "Text", key, LocalizedText.TextType.subtitle);
            if (onClick != null) b.onClick.AddListener(onClick);
            return go;
        }

        private static Toggle LobbyToggle(Transform parent, string name, string key)
        {
            GameObject go = Ui(name, parent);
            Add<Image>(go);
            Add<Animator>(go);
            Toggle t = Add<Toggle>(go);
            t.isOn = true;
            LobbyLabel(go.transform, "Label", key, LocalizedText.TextType.subtitle);
            return t;
        }

        private static GameObject LobbyNewTag(Transform parent)
        {
            GameObject go = Ui("Img_New", parent, false);
            Add<Image>(go);
            return go;
        }

        /// <summary>A paged scroll view; returns its content, where GameEngine puts the card pages.</summary>
        private static Transform LobbyScroll(Transform parent)
        {
            GameObject view = Ui("ScrollView", parent);
            GameObject content = Ui("Content", view.transform);
            Add<ScrollRect>(view).content = (RectTransform)content.transform;
            return content.transform;
        }

        /// <summary>The cleat info window (shop and locker share these children).</summary>
        private static Transform LobbyShoeWindow(Transform panel)
        {
            Transform w = Ui("Img_Window", panel).transform;
            Add<Image>(w.gameObject);
            LobbyText(w, "Txt_ProductName", "");
            LobbyText(LobbyImage(w, "Img_Effect").transform, "Text", "");
            LobbyText(w, "Txt_Detail", "");
            LobbyImage(w, "Img_Display");
            Obj("Obj_Holder", LobbyImage(w, "Img_DisplayHolder").transform);
            LobbyButton(w, "Btn_Close", "close", null);
            LobbyButton(w, "Btn_MoreInfo", "moreinfo", null);
            return w;
        }

        private static LobbyBox LobbyBoxMake(Transform parent, string name)
        {
            GameObject go = Ui(name, parent);
            Transform t = go.transform;
            LobbyBox box = Add<LobbyBox>(go);
            box.iconBackgounnd = LobbyImage(t, "Img_IconBackground");
            box.icon = LobbyImage(t, "Img_Icon");
            box.iconText = LobbyText(t, "Txt_Icon", "");
            box.textBackground = LobbyImage(t, "Img_TextBackground");
            box.textImage = LobbyImage(t, "Img_TextFill");
            box.textText = LobbyText(t, "Txt_Text", "");
            return box;
        }

        /// <summary>One opponent card: head, logo, stars, passport count, play button, lock panel and glare.</summary>
        private static void LobbyTeamCard(Transform parent, string name)
        {
            GameObject go = Ui(name, parent);
            Add<Image>(go);
            Add<Animator>(go);
            Image head = LobbyImage(go.transform, "Img_TeamHead");
            LobbyText(head.transform, "Txt_TeamName", "");
            LobbyText(head.transform, "Txt_HomeTown", "");
            GameObject pnl = Ui("Pnl_TeamCard", go.transform);
            LobbyImage(pnl.transform, "Img_TeamLogo");
            LobbyText(pnl.transform, "Txt_TeamDescription", "");
            GameObject starRow = Ui("Obj_Stars", pnl.transform);
            Image[] stars = new Image[5];
            for (int i = 0; i < 5; i++) stars[i] = LobbyImage(starRow.transform, "Img_Star" + i);
            GameObject passport = Ui("Obj_Passport", pnl.transform);
            Image passportImg = LobbyImage(passport.transform, "Img_Passport");
            Text passportNum = LobbyText(passport.transform, "Txt_PassportNum", "");
            Image arrow = LobbyImage(passport.transform, "Img_Arrow");
            GameObject notYetPlayed = Ui("Obj_NotYetPlayed", pnl.transform);
            LobbyText(notYetPlayed.transform, "Txt_RewardAmount", "");
            GameObject play = LobbyButton(notYetPlayed.transform, "Btn_Play", "play", null);
            LobbyImage(play.transform, "Image");
            Image glare = LobbyImage(play.transform, "Glare");
            Add<Animator>(glare.gameObject);
            GameObject locked = Ui("Pnl_Locked", go.transform, false);
            Add<Image>(locked);
            Text noPassport = LobbyText(locked.transform, "Txt_NoPassport", "");
            Image cardGlare = LobbyImage(go.transform, "Img_CardGlare");
            Add<Animator>(cardGlare.gameObject);

            TeamCard card = Add<TeamCard>(go);
            card.stars = stars;
            card.passportImg = passportImg;
            card.arrowImg = arrow;
            card.passportNumText = passportNum;
            card.noPassportText = noPassport;
        }

        /// <summary>A shop or locker card prefab: the children ItemCard.Awake looks up.</summary>
        private static GameObject LobbyItemCardPrefab(string name, ItemCard.ItemCategory category)
        {
            GameObject go = Ui(name, null);
            Transform t = go.transform;
            Add<Image>(go);
            LobbyImage(t, "Img_Brand Header");
            GameObject productName = Ui("Pnl_Product Name", t);
            LobbyText(productName.transform, "Txt_Brand", "");
            LobbyText(productName.transform, "Txt_Name", "");
            Image effect = LobbyImage(t, "Img_Product Effect");
            LobbyText(effect.transform, "Txt_Product Effect Detail", "");
            LobbyImage(effect.transform, "Img_Product Effect Icon");
            Image image = LobbyImage(t, "Img_Product Image");
            LobbyText(image.transform, "Txt_Tag", "");
            GameObject button = Ui("Btn_Get Info", t);
            Add<Image>(button);
            Add<Button>(button);
            LobbyText(button.transform, "Text", "");
            ItemCard card = Add<ItemCard>(go);
            card.category = category;
            Set(card, "productEffect", effect.gameObject);
            return Prefab(go);
        }

        /// <summary>A page of up to six cards.</summary>
        private static GameObject LobbyGroupPrefab(string name)
        {
            GameObject go = Ui(name, null);
            Add<Image>(go).enabled = false;
            Add<GridLayoutGroup>(go).enabled = false;
            return Prefab(go);
        }

        /// <summary>A menu runner: animator, a ball holder and the two foot bones the cleats hang on.</summary>
        private static DummyPlayer LobbyDummy(string name, Vector3 position)
        {
            GameObject go = Obj(name);
            go.transform.localPosition = position;
            Add<Animator>(go);
            GameObject ball = Obj("Ball", go.transform);
            GameObject left = Obj("Foot_L", go.transform);
            GameObject right = Obj("Foot_R", go.transform);
            DummyPlayer dummy = Add<DummyPlayer>(go);
            dummy.ball = ball;
            Set(dummy, "shoesLeftFoot", left.transform);
            Set(dummy, "shoesRightFoot", right.transform);
            return dummy;
        }
    }
}
