/*
 * Drives the lobby scene through the shared Play harness and checks, test by test, what the UI
 * shows and what the save holds afterwards. Each test builds its starting state with Lobby, which
 * edits the save and restarts so the lobby loads from that data. It then presses buttons by their
 * hierarchy paths and reads results back through Ui, Shown and Text. A Restart inside a test
 * checks that a change reached the save and was not only held in memory. Store, ad, share and
 * social calls are read back from the lists they record: failedIds, paidIds, shows, reports and
 * requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 5-12 and 20-22: the lobby, its shops, locker, opponent list, social and sound.</summary>
    public class LobbyTests : Play
    {
        /// <summary>
        /// Root prefix for Host.Press, which takes paths from the scene root. Ui already prepends
        /// "Canvas/" under GameEngine, so paths given to Ui, Shown and Text leave this prefix out.
        /// </summary>
        private const string C = "GameEngine/Canvas/";
        /// <summary>
        /// Prefixes for each details window; tests append a child name, as in ShoeInfo +
        /// "Txt_Detail".
        /// </summary>
        private const string ShoeInfo = "Pnl_Store/Pnl_Shoes/Pnl_Product Information/Img_Window/";
        private const string LockerShoeInfo = "Pnl_Locker/Pnl_Locker Shoes/Pnl_Product Information/Img_Window/";
        private const string SouvenirInfo = "Pnl_Locker/Pnl_Locker Souvenirs/Pnl_Product Information/Img_Window/";
        private const string ClubInfo = "Pnl_Sellect Club/Img_Club Info Window/";
        private const string NewMatch = "Pnl_Matching/Event/NewMatch/";
        /// <summary>
        /// The card order is appended with no separator, so Cards + 1 + "/Pnl_Locked" becomes
        /// ".../TeamCard1/Pnl_Locked".
        /// </summary>
        private const string Cards = "Pnl_Matching/Pnl_EnemyList/ScrollView/ScrollContent/TeamCard";
        /// <summary>
        /// The ad type that Shows and Tapdaq.AdManager.shows compare against for rewarded videos.
        /// </summary>
        private const string Reward = "REWARD_AD";

        /// <summary>
        /// Formatted as eight digits, year then month then day, the same form that tests write into
        /// lastRewardedTime and lastHourlyGiftTime.
        /// </summary>
        private static string Yesterday { get { return DateTime.Today.AddDays(-1).ToString("yyyyMMdd"); } }

        /// <summary>A save owning club 4 and cleat 55 (edited as given), started again and taken to the lobby.</summary>
        private void Lobby(int coins = 500, Action<SavedData> edit = null, Action afterRestart = null)
        {
            // Start gives a fresh save. The values below are written into it, and Restart then
            // makes the lobby read them from disk. The default of 500 coins is the base of most
            // expected sums, such as 500 + 1500 = 2000 after the daily reward.
            Start();
            SavedData d = Pd.currentData;
            // These lists are replaced rather than appended to, so only club 4 and cleat 55 are
            // owned unless edit changes them.
            d.itemPurchasedTeams = new List<int> { 4 };
            d.playerClub = 4;
            d.equippedShoes = 55;
            d.itemPurchasedShoes = new List<int> { 55 };
            d.coins = coins;
            edit?.Invoke(d);
            // Saving before Restart is what makes the edits reach the reloaded lobby. Without it,
            // Restart would load the save as it was before the edits.
            Pd.SaveProgress();
            Restart();
            // Runs after the restart, for in-memory values such as Pd.adWatchIndex that the
            // restart would otherwise reset, and before the wait in which the lobby reacts to
            // them.
            afterRestart?.Invoke();
            // Four seconds lets the scene load. The assertion then fails every test whose start
            // does not end in the lobby.
            Wait(4f);
            Assert.Equal("Lobby", Engine.sceneName);
        }

        /// <summary>
        /// Transform.Find returns null for a missing path, so Shown and Text throw
        /// NullReferenceException on a misspelt path instead of returning false or an empty string.
        /// </summary>
        private static Transform Ui(string path) { return GameObject.Find("GameEngine").transform.Find("Canvas/" + path); }

        /// <summary>
        /// activeInHierarchy is false when any parent is inactive, so a hidden parent panel hides
        /// its children too.
        /// </summary>
        private static bool Shown(string path) { return Ui(path).gameObject.activeInHierarchy; }

        private static string Text(string path) { return Ui(path).GetComponent<Text>().text; }

        /// <summary>
        /// The lobby panel is judged by its local x position rather than by being active: under
        /// 1000 counts as shown.
        /// </summary>
        private static bool LobbyShown { get { return Ui("Pnl_Lobby").localPosition.x < 1000f; } }

        private static int Coins { get { return Pd.currentData.coins; } }

        /// <summary>
        /// Each child of the scroll content is a page, and the result is the number of cards on
        /// each page. For example, seven owned cleats give { 6, 1 }.
        /// </summary>
        private static int[] Pages(string content)
        {
            Transform t = Ui(content);
            return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).childCount).ToArray();
        }

        /// <summary>
        /// Only shows with displayed set count, so a requested but undisplayed ad does not pass.
        /// </summary>
        private static bool Shows(string adType) { return Tapdaq.AdManager.shows.Any(s => s.adType == adType && s.displayed); }

        private static List<AudioSource> Music { get { return SoundMgr.GetInstance.bgmSources; } }

        private static List<AudioSource> Effects { get { return SoundMgr.GetInstance.sfxSources; } }

        private static void OpenStore() { Host.Press(C + "Pnl_Lobby/Btn_Store"); }

        /// <summary>The store's cleat list and the details of its first card, cleat 0.</summary>
        private static void OpenFirstCleat()
        {
            OpenStore();
            Host.Press(C + "Pnl_Store/Btn_Cleats");
            Host.Press(C + "Pnl_Store/Pnl_Shoes/ScrollView/Content/Empty Shop(Clone)/ItemCard(Clone)/Btn_Get Info");
        }

        /// <summary>The opponent list, then the play button of the card at that order, then the flight.</summary>
        private static void FlyTo(int order)
        {
            // Opens the opponent list, then presses the play button of the card at that order,
            // which is only present on cards in the Obj_NotYetPlayed state.
            Host.Press(C + "Pnl_Lobby/Btn_Play");
            Host.Press(C + Cards + order + "/Pnl_TeamCard/Obj_NotYetPlayed/Btn_Play");
        }

        // Job 5: daily reward and hourly gift.

        [Fact]
        public void ANewDayOpensTheDailyRewardAndClaimingItAddsFifteenHundred()
        {
            // A reward date of yesterday makes the lobby treat this as a new day and open the
            // popup over the lobby.
            Lobby(edit: d => d.lastRewardedTime = Yesterday);
            Assert.True(Shown("Pop_DailyReward"));
            Assert.False(LobbyShown);
            Host.Press(C + "Pop_DailyReward/Btn_Claim");
            Wait(1.2f);
            Assert.False(Shown("Pop_DailyReward"));
            Assert.True(LobbyShown);
            // The claim adds 1500 to the 500 start: 500 + 1500 = 2000.
            Assert.Equal("2000", Text("Pnl_UpUI/Btn_CoinBar/txt_coins"));
            // Coins are read right after the restart, before the wait, so the 2000 must come from
            // the save itself. The popup staying closed after the wait shows the claim also stored
            // today's date.
            Restart();
            Assert.Equal(2000, Coins);
            Wait(4f);
            Assert.False(Shown("Pop_DailyReward"));
        }

        [Fact]
        public void TheSameDayOpensNoDailyReward()
        {
            Lobby();
            Assert.False(Shown("Pop_DailyReward"));
            Assert.True(LobbyShown);
        }

        [Fact]
        public void ARewardDateAYearAgoToTheDayIsANewDay()
        {
            // Same month and day but an earlier year must still count as a new day, so the date is
            // not compared by month and day alone.
            Lobby(edit: d => d.lastRewardedTime = DateTime.Today.AddYears(-1).ToString("yyyyMMdd"));
            Assert.True(Shown("Pop_DailyReward"));
        }

        [Fact]
        public void AReadyGiftPaysTwoHundredFiftyAndRestartsTheCountdown()
        {
            Lobby();
            // A default save has no recent gift time, so the gift shows as ready at once.
            Assert.Equal("READY", Text("Pnl_Lobby/Btn_Gift/Txt_Text"));
            Host.Press(C + "Pnl_Lobby/Btn_Gift");
            Assert.True(Shown("Pop_RoutineReward"));
            Host.Press(C + "Pop_RoutineReward/Btn_Claim");
            Wait(1.2f);
            Assert.False(Shown("Pop_RoutineReward"));
            // The gift pays 250: 500 + 250 = 750.
            Assert.Equal(750, Coins);
            // The countdown restarts at one hour and only a moment has passed, so it reads 59:5x.
            // The button stays disabled while counting.
            Assert.Matches("^59:5\\d$", Text("Pnl_Lobby/Btn_Gift/Txt_Text"));
            Assert.False(Ui("Pnl_Lobby/Btn_Gift").GetComponent<Button>().enabled);
            Restart();
            Assert.Equal(750, Coins);
            Wait(4f);
            // After the restart, the four-second wait can cross a minute boundary, so only the
            // minutes are checked. The countdown resumes from the saved gift time instead of
            // showing READY.
            Assert.Matches("^59:\\d\\d$", Text("Pnl_Lobby/Btn_Gift/Txt_Text"));
        }

        [Fact]
        public void AGiftTakenWithinTheHourShowsTheTimeLeft()
        {
            // Ten minutes ago leaves about fifty minutes. Depending on how the seconds fall, the
            // text reads 49:xx or 50:xx.
            Lobby(edit: d => d.lastHourlyGiftTime = DateTime.Now.AddMinutes(-10).ToString("yyyyMMddHHmmss"));
            Assert.Matches("^(49|50):\\d\\d$", Text("Pnl_Lobby/Btn_Gift/Txt_Text"));
            Assert.False(Ui("Pnl_Lobby/Btn_Gift").GetComponent<Button>().enabled);
        }

        // Job 6: rewarded ads for coins and the forced video.

        [Fact]
        public void TheFirstDoubleRewardVideoOfAVisitPaysThreeThousand()
        {
            // The Double button shows a rewarded video and pays 3000 instead of 1500: 500 + 3000 =
            // 3500. The popup closes afterwards.
            Lobby(edit: d => d.lastRewardedTime = Yesterday);
            Host.Press(C + "Pop_DailyReward/Btn_Double");
            Wait(1.2f);
            Assert.True(Shows(Reward));
            Assert.Equal("Lobby", Engine.sceneName);
            Assert.Equal(3500, Coins);
            Assert.False(Shown("Pop_DailyReward"));
        }

        [Fact]
        public void ALaterDoubleRewardVideoInTheSameVisitPaysFiveHundred()
        {
            // The daily double pays 3000, and the gift's double later in the same visit pays 500:
            // 500 + 3000 + 500 = 4000.
            Lobby(edit: d => d.lastRewardedTime = Yesterday);
            Host.Press(C + "Pop_DailyReward/Btn_Double");
            Wait(1.2f);
            Host.Press(C + "Pnl_Lobby/Btn_Gift");
            Host.Press(C + "Pop_RoutineReward/Btn_Double");
            Wait(1.2f);
            Assert.Equal("Lobby", Engine.sceneName);
            Assert.Equal(500 + 3000 + 500, Coins);
            Assert.False(Shown("Pop_RoutineReward"));
        }

        [Fact]
        public void TheStoreOffersAThousandCoinsForAVideoJustShortOfFiveThousand()
        {
            // 4000 is below the 5000 threshold, so the free-coin button shows. After the video the
            // 1000 coins bring the total to exactly 5000, and the button hides.
            Lobby(4000);
            OpenStore();
            Assert.True(Shown("Pnl_Store/Pnl_Clubs/Btn_FreeCoin"));
            Host.Press(C + "Pnl_Store/Pnl_Clubs/Btn_FreeCoin");
            Wait(1.2f);
            Assert.True(Shows(Reward));
            Assert.Equal("Lobby", Engine.sceneName);
            Assert.Equal(5000, Coins);
            Assert.False(Shown("Pnl_Store/Pnl_Clubs/Btn_FreeCoin"));
        }

        [Fact]
        public void TheStoreOffersNoFreeCoinsAtFiveThousand()
        {
            // At exactly 5000 coins the offer is not shown, so the threshold is exclusive of 5000.
            Lobby(5000);
            OpenStore();
            Assert.False(Shown("Pnl_Store/Pnl_Clubs/Btn_FreeCoin"));
        }

        [Fact]
        public void TheLobbyShowsAVideoOnceTheMatchesBeforeTheNextAdRunOut()
        {
            // Setting adWatchIndex to 0 after the restart leaves no matches before the next ad.
            // The lobby then shows a VIDEO ad and sets the index to 2.
            Lobby(afterRestart: () => Pd.adWatchIndex = 0);
            Assert.True(Shows("VIDEO"));
            Assert.Equal(2, Pd.adWatchIndex);
        }

        [Fact]
        public void TheLobbyShowsNoVideoWhileMatchesRemainBeforeTheNextAd()
        {
            Lobby();
            // With the save's own adWatchIndex, no VIDEO ad is requested at all.
            Assert.DoesNotContain(Tapdaq.AdManager.shows, s => s.adType == "VIDEO");
        }

        // Job 7: coin packs.

        private const string FirstCoinCard = "Pnl_Store/Pnl_Coins/ScrollView/Content/Empty Shop(Clone)/CoinCard(Clone)/Btn_Get Info";

        [Fact]
        public void ACoinPackIsUnpaidByDefault()
        {
            // Purchases fail unless UnityPurchasing.pay is set. The failed id is recorded, no
            // coins are added, and the card stays pressable.
            Lobby();
            OpenStore();
            Host.Press(C + "Pnl_Store/Btn_Coins");
            Host.Press(C + FirstCoinCard);
            Wait(1.2f);
            Assert.Equal(new[] { "coinpack01" }, UnityPurchasing.failedIds);
            Assert.Empty(UnityPurchasing.paidIds);
            Assert.Equal(500, Coins);
            Assert.True(Ui(FirstCoinCard).GetComponent<Button>().interactable);
        }

        [Fact]
        public void APaidCoinPackAddsItsCoinsAndIsSaved()
        {
            Lobby();
            OpenStore();
            Host.Press(C + "Pnl_Store/Btn_Coins");
            // The first pack's name shows its coin amount, 200000, which the paid case expects to
            // be added: 500 + 200000 = 200500.
            Assert.Equal("200000", Text("Pnl_Store/Pnl_Coins/ScrollView/Content/Empty Shop(Clone)/CoinCard(Clone)/Pnl_Product Name/Txt_Name"));
            // pay is static and shared by every test in the run. The finally block resets it so
            // later tests get failing purchases again even when an assertion here throws.
            UnityPurchasing.pay = true;
            try
            {
                Host.Press(C + FirstCoinCard);
                Wait(1.2f);
                Assert.Equal(new[] { "coinpack01" }, UnityPurchasing.paidIds);
                Assert.Equal(200500, Coins);
                Restart();
                Assert.Equal(200500, Coins);
            }
            finally
            {
                UnityPurchasing.pay = false;
            }
        }

        // Job 8: cleat shop.

        [Fact]
        public void ACleatCardOpensItsDetailsWithItsPrices()
        {
            // Cleat 0 is offered both for money ($2.99, from the store's price text) and for
            // coins. It is not owned, so no purchased state is shown.
            Lobby();
            OpenFirstCleat();
            Shoe_Properties cleat = Pd.GetShoesInfo(0);
            Assert.True(Shown("Pnl_Store/Pnl_Shoes/Pnl_Product Information"));
            Assert.Equal(cleat.brand + " " + cleat.name, Text(ShoeInfo + "Txt_ProductName"));
            Assert.Equal(cleat.description, Text(ShoeInfo + "Txt_Detail"));
            Assert.Equal("$2.99", Text(ShoeInfo + "Obj_Buttons/Btn_BuyWithGold/Txt_Price"));
            Assert.True(Shown(ShoeInfo + "Obj_Buttons/Btn_BuyWithCoins"));
            Assert.False(Shown(ShoeInfo + "Txt_PurchasedState"));
        }

        [Fact]
        public void AnOwnedCleatsDetailsOfferNoPurchase()
        {
            // Adds cleat 0 to the list that Lobby set to { 55 }. Owning it hides all buy buttons
            // and shows PURCHASED instead.
            Lobby(edit: d => d.itemPurchasedShoes.Add(0));
            OpenFirstCleat();
            Assert.False(Shown(ShoeInfo + "Obj_Buttons"));
            Assert.Equal("PURCHASED", Text(ShoeInfo + "Txt_PurchasedState"));
        }

        [Fact]
        public void ACleatBoughtWithEnoughCoinsIsPaidOwnedAndEquipped()
        {
            // 50000 coins exactly buys cleat 0, leaving 0. The cleat is owned and equipped at
            // once, and the lobby's cleat box shows its +25 bonus.
            Lobby(50000);
            OpenFirstCleat();
            Host.Press(C + ShoeInfo + "Obj_Buttons/Btn_BuyWithCoins");
            Wait(1.2f);
            Assert.Equal(0, Coins);
            Assert.Contains(0, Pd.currentData.itemPurchasedShoes);
            Assert.Equal(0, Pd.currentData.equippedShoes);
            Assert.Equal("EQUIPPED", Text(ShoeInfo + "Txt_PurchasedState"));
            Assert.Equal("+25", Text("Pnl_Lobby/Box_Shoe/Txt_Text"));
        }

        [Fact]
        public void TooFewCoinsForACleatOpenTheCoinShop()
        {
            // One coin short of 50000 sends the player to the coin shop and closes the details.
            // Nothing is spent or owned.
            Lobby(49999);
            OpenFirstCleat();
            Host.Press(C + ShoeInfo + "Obj_Buttons/Btn_BuyWithCoins");
            Assert.True(Shown("Pnl_Store/Pnl_Coins"));
            Assert.False(Shown("Pnl_Store/Pnl_Shoes/Pnl_Product Information"));
            Assert.Equal(49999, Coins);
            Assert.DoesNotContain(0, Pd.currentData.itemPurchasedShoes);
        }

        [Fact]
        public void ACleatBoughtWithMoneyIsUnpaidByDefault()
        {
            // The money purchase goes to the store under the cleat's shopID and fails by default,
            // so ownership and coins are unchanged.
            Lobby();
            OpenFirstCleat();
            Host.Press(C + ShoeInfo + "Obj_Buttons/Btn_BuyWithGold");
            Assert.Equal(new[] { Pd.GetShoesInfo(0).shopID }, UnityPurchasing.failedIds);
            Assert.DoesNotContain(0, Pd.currentData.itemPurchasedShoes);
            Assert.Equal(500, Coins);
        }

        [Fact]
        public void MoreInfoOpensTheBrandPageAndLogsAnEvent()
        {
            // One press opens exactly one URL and sends exactly one Store/InfoHit analytics event,
            // which is dispatched once.
            Lobby();
            OpenFirstCleat();
            Host.Press(C + ShoeInfo + "Btn_MoreInfo");
            Assert.Single(Application.openedUrls);
            EventHitBuilder hit = Assert.Single(Pd.ga.events);
            Assert.Equal("Store", hit.category);
            Assert.Equal("InfoHit", hit.action);
            Assert.False(string.IsNullOrEmpty(hit.label));
            Assert.Equal(1, Pd.ga.dispatched);
        }

        [Fact]
        public void TheCleatDetailsShareButtonSendsAShare()
        {
            Lobby();
            OpenFirstCleat();
            Host.Press(C + ShoeInfo + "Btn_Share");
            Assert.Equal(new[] { NativeShare.Facebook }, Pd.GetComponent<NativeShare>().requests.Select(r => r.kind));
        }

        // Job 9: locker.

        [Fact]
        public void TheLockerListsOwnedCleatsClubsAndSouvenirsInPagesOfSix()
        {
            // Seven owned cleats fill six cards on the first page and one on the second. One club
            // fills one card, and two souvenir kinds (indices 10 and 42) fill two cards.
            Lobby(edit: d =>
            {
                d.itemPurchasedShoes = new List<int> { 1, 2, 3, 11, 12, 13, 55 };
                d.itemOwningSouvenirs[10] = 1;
                d.itemOwningSouvenirs[42] = 3;
            });
            Host.Press(C + "Pnl_Lobby/Btn_Locker");
            Assert.True(Shown("Pnl_Locker"));
            Assert.Equal(new[] { 6, 1 }, Pages("Pnl_Locker/Pnl_Locker Shoes/ScrollView/Content"));
            Assert.Equal(new[] { 1 }, Pages("Pnl_Locker/Pnl_Locker Clubs/ScrollView/Content"));
            Assert.Equal(new[] { 2 }, Pages("Pnl_Locker/Pnl_Locker Souvenirs/ScrollView/Content"));
            Transform page2 = Ui("Pnl_Locker/Pnl_Locker Shoes/ScrollView/Content").GetChild(1);
            // Cards are ordered by cleat number, so 55, the equipped default, is the only card on
            // page two and reads EQUIPPED.
            Assert.Equal("EQUIPPED", page2.GetChild(0).Find("Btn_Get Info/Text").GetComponent<Text>().text);
            Assert.Equal(Pd.GetTeamInfo(4).nickName, Text("Pnl_Locker/Pnl_Locker Clubs/ScrollView/Content/Empty Locker(Clone)/CountryCard(Clone)/Pnl_Product Name/Txt_Name"));
            Transform souvenirs = Ui("Pnl_Locker/Pnl_Locker Souvenirs/ScrollView/Content").GetChild(0);
            // The tags show the owned counts in souvenir index order: index 10 owns 1 and index 42
            // owns 3.
            Assert.Equal(new[] { "1", "3" }, Enumerable.Range(0, 2).Select(i => souvenirs.GetChild(i).Find("Img_Product Image/Txt_Tag").GetComponent<Text>().text));
        }

        [Fact]
        public void EquippingALockerCleatChangesTheCleatAndTheLobbyModel()
        {
            // With cleats { 1, 55 }, the first locker card is cleat 1, which is owned but not
            // equipped, so its button reads EQUIP.
            Lobby(edit: d => d.itemPurchasedShoes = new List<int> { 1, 55 });
            Host.Press(C + "Pnl_Lobby/Btn_Locker");
            Host.Press(C + "Pnl_Locker/Pnl_Locker Shoes/ScrollView/Content/Empty Locker(Clone)/LockerItemCard(Clone)/Btn_Get Info");
            Shoe_Properties cleat = Pd.GetShoesInfo(1);
            Assert.Equal(cleat.brand + " " + cleat.name, Text(LockerShoeInfo + "Txt_ProductName"));
            Assert.Equal("EQUIP", Text(LockerShoeInfo + "Btn_Equip/Text"));
            Host.Press(C + LockerShoeInfo + "Btn_Equip");
            Assert.Equal(1, Pd.currentData.equippedShoes);
            Assert.False(Shown("Pnl_Locker/Pnl_Locker Shoes/Pnl_Product Information"));
            Assert.Equal("+10", Text("Pnl_Lobby/Box_Shoe/Txt_Text"));
            // Foot_L must hold exactly one child, the new cleat's model named address + "(Clone)",
            // so the old model is removed rather than left beside it.
            Transform foot = GameObject.Find("DisplayPlayer").transform.Find("Foot_L");
            Assert.Equal(cleat.address + "(Clone)", Assert.Single(Enumerable.Range(0, foot.childCount).Select(i => foot.GetChild(i).name)));
            Restart();
            Assert.Equal(1, Pd.currentData.equippedShoes);
        }

        // Job 10: selling souvenirs.

        private void OpenSouvenir42()
        {
            // Opens the details of souvenir 42, the only souvenir owned, with three copies, so the
            // sell-all label reads "Sell 3".
            Lobby(edit: d => d.itemOwningSouvenirs[42] = 3);
            Host.Press(C + "Pnl_Lobby/Btn_Locker");
            Host.Press(C + "Pnl_Locker/Pnl_Locker Souvenirs/ScrollView/Content/Empty Locker(Clone)/LockerItemCard(Clone)/Btn_Get Info");
            Assert.Equal(Pd.GetSouvenirInfo(42).name, Text(SouvenirInfo + "Txt_Name"));
            Assert.Equal("Sell 3", Text(SouvenirInfo + "Btn_Sell All/Text/Text"));
        }

        [Fact]
        public void SellingOneSouvenirLowersItsCountAndPaysItsPrice()
        {
            // Selling one pays 300: 500 + 300 = 800. The count drops from 3 to 2, and the label
            // follows it.
            OpenSouvenir42();
            Host.Press(C + SouvenirInfo + "Btn_Sell One");
            Wait(1.2f);
            Assert.Equal(2, Pd.currentData.itemOwningSouvenirs[42]);
            Assert.Equal(500 + 300, Coins);
            Assert.Equal("Sell 2", Text(SouvenirInfo + "Btn_Sell All/Text/Text"));
            Restart();
            Assert.Equal(2, Pd.currentData.itemOwningSouvenirs[42]);
            Assert.Equal(800, Coins);
        }

        [Fact]
        public void SellingAllSouvenirsPaysForEachAndClosesTheInfo()
        {
            // Selling all pays 3 × 300 = 900, giving 1400. The details close, and the souvenir
            // page remains with no cards, so Pages returns { 0 }.
            OpenSouvenir42();
            Host.Press(C + SouvenirInfo + "Btn_Sell All");
            Wait(1.2f);
            Assert.Equal(0, Pd.currentData.itemOwningSouvenirs[42]);
            Assert.Equal(500 + 3 * 300, Coins);
            Assert.False(Shown("Pnl_Locker/Pnl_Locker Souvenirs/Pnl_Product Information"));
            Assert.Equal(new[] { 0 }, Pages("Pnl_Locker/Pnl_Locker Souvenirs/ScrollView/Content"));
            Restart();
            Assert.Equal(0, Pd.currentData.itemOwningSouvenirs[42]);
            Assert.Equal(1400, Coins);
        }

        // Job 11: buying or switching club.

        private const string FirstShopClub = "Pnl_Store/Pnl_Clubs/ScrollView/Content/Empty Shop(Clone)/CountryCard(Clone)/Btn_Get Info";

        [Fact]
        public void AClubIsBoughtWithCoinsWhenThereAreEnough()
        {
            // 1000 coins exactly buys club 0 at its price of 1000. Club 0 is appended after club
            // 4, becomes the player's club and is reported to the challenge leaderboard with the
            // value 2.
            Lobby(1000);
            OpenStore();
            Host.Press(C + FirstShopClub);
            Assert.True(Shown("Pnl_Sellect Club"));
            Assert.Equal(Pd.GetTeamInfo(0).nickName, Text(ClubInfo + "Club Card Head/ClubNickName"));
            Assert.Equal("1000", Text(ClubInfo + "Btn_Buy/Text/Price"));
            Assert.False(Shown(ClubInfo + "Btn_Select"));
            Host.Press(C + ClubInfo + "Btn_Buy");
            Wait(1.2f);
            Assert.Equal(new[] { 4, 0 }, Pd.currentData.itemPurchasedTeams);
            Assert.Equal(0, Pd.currentData.playerClub);
            Assert.Equal(0, Coins);
            Assert.Contains(new KeyValuePair<string, long>("LEADERBOARD_CHALLENGE_ID", 2), Social.reports);
            Assert.Equal(Pd.GetTeamInfo(0).nickName, Text("Pnl_Lobby/Txt_ClubName"));
        }

        [Fact]
        public void TooFewCoinsForAClubOpenTheCoinShopInstead()
        {
            // One coin short of 1000 changes nothing: ownership, club, coins and leaderboard
            // reports stay as they were, and the coin shop opens in place of the club window.
            Lobby(999);
            OpenStore();
            Host.Press(C + FirstShopClub);
            Host.Press(C + ClubInfo + "Btn_Buy");
            Assert.Equal(new[] { 4 }, Pd.currentData.itemPurchasedTeams);
            Assert.Equal(4, Pd.currentData.playerClub);
            Assert.Equal(999, Coins);
            Assert.DoesNotContain(Social.reports, r => r.Key == "LEADERBOARD_CHALLENGE_ID");
            Assert.True(Shown("Pnl_Store/Pnl_Coins"));
            Assert.False(Shown("Pnl_Sellect Club"));
        }

        [Fact]
        public void AnOwnedClubIsSwitchedToWithoutPaying()
        {
            // Club 7 comes first in the list, so the first locker card is club 7. Selecting it
            // sets both the saved club and Pd.playerClubNum.
            Lobby(edit: d => d.itemPurchasedTeams = new List<int> { 7, 4 });
            Host.Press(C + "Pnl_Lobby/Btn_Locker");
            Host.Press(C + "Pnl_Locker/Pnl_Locker Clubs/ScrollView/Content/Empty Locker(Clone)/CountryCard(Clone)/Btn_Get Info");
            Assert.False(Shown(ClubInfo + "Btn_Buy"));
            Host.Press(C + ClubInfo + "Btn_Select");
            Assert.Equal(7, Pd.currentData.playerClub);
            Assert.Equal(7, Pd.playerClubNum);
            Assert.Equal(500, Coins);
            Assert.Equal(Pd.GetTeamInfo(7).nickName, Text("Pnl_Lobby/Txt_ClubName"));
            Assert.False(Shown("Pnl_Sellect Club"));
            Restart();
            Assert.Equal(7, Pd.currentData.playerClub);
        }

        // Job 12: opponent list and match start.

        private static bool Locked(int order) { return Shown(Cards + order + "/Pnl_Locked"); }

        [Fact]
        public void TheOpponentListShowsStarsAndPassportsOnOpenCards()
        {
            // teamRecord[4] = 1 opens card 1 for club 4. starsRecord is laid out 21 entries per
            // club, so 4 * 21 + 0 = 84 holds club 4's stars against opponent 0.
            Lobby(edit: d =>
            {
                d.teamRecord[4] = 1;
                d.starsRecord[4 * 21 + 0] = 3;
                d.itemOwningSouvenirs[Pd.GetTeamInfo(1).passportIndex] = 2;
            });
            Host.Press(C + "Pnl_Lobby/Btn_Play");
            Assert.True(Shown("Pnl_Matching"));
            Assert.Equal(Pd.GetTeamInfo(0).nickName, Text(Cards + "0/Img_TeamHead/Txt_TeamName"));
            // Three of the five star images are enabled, matching the three stars stored at index
            // 84.
            Assert.Equal(3, Enumerable.Range(0, 5).Count(i => Ui(Cards + "0/Pnl_TeamCard/Obj_Stars/Img_Star" + i).GetComponent<Image>().enabled));
            Assert.True(Shown(Cards + "0/Pnl_TeamCard/Obj_Passport/Img_Arrow"));
            Assert.False(Locked(0));
            Assert.Equal(Pd.GetTeamInfo(1).nickName, Text(Cards + "1/Img_TeamHead/Txt_TeamName"));
            // The passport count shown on card 1 is the number of that opponent's passports owned,
            // here 2.
            Assert.Equal("2", Text(Cards + "1/Pnl_TeamCard/Obj_Passport/Txt_PassportNum"));
            Assert.False(Locked(1));
        }

        [Fact]
        public void ACardWithoutItsPassportIsLocked()
        {
            // The record opens card 1, but no passport is owned, so the card is locked with the
            // passport message.
            Lobby(edit: d => d.teamRecord[4] = 1);
            Host.Press(C + "Pnl_Lobby/Btn_Play");
            Assert.True(Locked(1));
            Assert.Equal("You need a passport", Text(Cards + "1/Pnl_Locked/Txt_NoPassport"));
        }

        [Fact]
        public void ACardBeyondTheRecordIsLockedEvenWithAPassport()
        {
            // A passport alone does not unlock card 1 while the record has not reached it. The
            // lock message is then empty, which distinguishes this case from a missing passport.
            Lobby(edit: d => d.itemOwningSouvenirs[Pd.GetTeamInfo(1).passportIndex] = 1);
            Host.Press(C + "Pnl_Lobby/Btn_Play");
            Assert.True(Locked(1));
            Assert.Equal("", Text(Cards + "1/Pnl_Locked/Txt_NoPassport"));
        }

        [Fact]
        public void PlayingACardFliesToTheOpponentThenOffersTheStart()
        {
            // Picks opponent 0. The list and the back button hide during the flight. NewMatch
            // appears by 2.6 s with a cost of 50 coins, and the back button returns a second
            // later.
            Lobby();
            FlyTo(0);
            Assert.Equal(0, Pd.enemyClubNum);
            Assert.False(Shown("Pnl_Matching/Pnl_EnemyList"));
            Assert.False(Shown("Pnl_Matching/Btn_Back"));
            Wait(2.6f);
            Assert.True(Shown("Pnl_Matching/Event/NewMatch"));
            Assert.Equal("50", Text(NewMatch + "Btn_StartGold/Text/Cost"));
            Assert.True(Ui(NewMatch + "Btn_StartGold").GetComponent<Button>().interactable);
            Wait(1f);
            Assert.True(Shown("Pnl_Matching/Btn_Back"));
        }

        [Fact]
        public void TheMatchingFlightBringsTheOpponentListBack()
        {
            Lobby();
            Host.Press(C + "Pnl_Lobby/Btn_Play");
            // Host.Click calls the handler by name rather than through a button. The flying camera
            // runs for about five seconds, then the opponent list returns without any quit being
            // requested.
            Host.Click("GameEngine.OnClickClubMatchingBtn");
            Assert.False(Shown("Pnl_Matching"));
            Assert.True(GameObject.Find("GameEngine").transform.Find("FlyingCamera").gameObject.activeSelf);
            Wait(5.6f);
            Assert.True(Shown("Pnl_Matching"));
            Assert.False(GameObject.Find("GameEngine").transform.Find("FlyingCamera").gameObject.activeSelf);
            Assert.False(Application.quitRequested);
        }

        [Fact]
        public void StartingWithCoinsPaysTheCostUsesThePassportAndLoadsTheCoinToss()
        {
            // The passport index is read inside edit, after Start has made Pd available, and kept
            // for the checks after the match starts.
            int passport = 0;
            Lobby(edit: d =>
            {
                d.teamRecord[4] = 1;
                passport = Pd.GetTeamInfo(1).passportIndex;
                d.itemOwningSouvenirs[passport] = 1;
            });
            FlyTo(1);
            Wait(3.6f);
            // Starting with coins pays 50 (500 → 450) and uses up the single passport. The restart
            // shows both were saved.
            Host.Press(C + NewMatch + "Btn_StartGold");
            Wait(0.1f);
            Assert.Equal("Coin Flip", Engine.sceneName);
            Assert.Equal(450, Coins);
            Assert.Equal(0, Pd.currentData.itemOwningSouvenirs[passport]);
            Restart();
            Assert.Equal(450, Coins);
            Assert.Equal(0, Pd.currentData.itemOwningSouvenirs[passport]);
        }

        [Fact]
        public void TooFewCoinsDisableTheCoinStart()
        {
            // 49 is one short of the 50-coin cost, so the coin start is disabled and nothing is
            // spent.
            Lobby(49);
            FlyTo(0);
            Wait(3.6f);
            Assert.False(Ui(NewMatch + "Btn_StartGold").GetComponent<Button>().interactable);
            Assert.Equal("Lobby", Engine.sceneName);
            Assert.Equal(49, Coins);
        }

        [Fact]
        public void AFreeStartShowsAVideoThenLoadsTheCoinTossWithoutPaying()
        {
            // Starting through Btn_StartAd shows a rewarded video and loads the coin toss with
            // coins untouched.
            Lobby();
            FlyTo(0);
            Wait(3.6f);
            Host.Press(C + NewMatch + "Btn_StartAd");
            Wait(0.2f);
            Assert.True(Shows(Reward));
            Assert.Equal("Coin Flip", Engine.sceneName);
            Assert.Equal(500, Coins);
        }

        // Job 21: leaderboards, sign-in and share.

        [Fact]
        public void TheLobbyStartReportsTheBestRecordSignedIn()
        {
            // This is the only report sent when the lobby starts, with the value 5 after
            // teamRecord[9] was set to 3. Sign-in and platform initialisation both complete.
            Lobby(edit: d => d.teamRecord[9] = 3);
            Assert.Equal(new[] { new KeyValuePair<string, long>("LEADERBOARD_WORLDCLASS_ID", 5) }, Social.reports);
            Assert.True(Social.localUser.authenticated);
            Assert.True(PlatformSocial.GetInstance.isInitilized);
        }

        [Fact]
        public void ResumingSignedOutSignsInAgain()
        {
            Lobby();
            // Clearing both flags stands for a sign-out. The "resume" command must sign in and
            // initialise again.
            Social.user.authenticated = false;
            PlatformSocial.GetInstance.isInitilized = false;
            Host.Command("resume");
            Assert.True(Social.localUser.authenticated);
            Assert.True(PlatformSocial.GetInstance.isInitilized);
        }

        [Fact]
        public void TheLeaderboardButtonReportsTheCoinsThenShowsTheBoards()
        {
            // The button first reports the coins to the friend leaderboard, so its report is the
            // last one, then shows the boards once.
            Lobby(1234);
            Host.Press(C + "Pnl_Lobby/Btn_Leaderboard");
            Assert.Equal(new KeyValuePair<string, long>("LEADERBOARD_FRIEND_ID", 1234), Social.reports.Last());
            Assert.Equal(1, Social.leaderboardShown);
        }

        [Fact]
        public void TheLobbyShareButtonSharesOnFacebook()
        {
            Lobby();
            Host.Press(C + "Pnl_Lobby/Btn_Share");
            Assert.Equal(new[] { NativeShare.Facebook }, Pd.GetComponent<NativeShare>().requests.Select(r => r.kind));
        }

        // Job 22: back navigation.

        [Fact]
        public void EscapeClosesTheWindowsInReverseOrderThenQuits()
        {
            // Each Escape closes only the topmost window: the cleat list, then the store, and only
            // in the bare lobby does it request a quit.
            Lobby();
            OpenStore();
            Host.Press(C + "Pnl_Store/Btn_Cleats");
            Host.Key(KeyCode.Escape);
            Assert.False(Shown("Pnl_Store/Pnl_Shoes"));
            Assert.True(Shown("Pnl_Store"));
            Host.Key(KeyCode.Escape);
            // The store closes one frame after the key, so a frame passes before checking.
            Wait(Host.Frame);
            Assert.False(Shown("Pnl_Store"));
            Assert.True(LobbyShown);
            Assert.False(Application.quitRequested);
            Host.Key(KeyCode.Escape);
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void EscapeWaitsForTheFlightThenLeavesTheOpponentList()
        {
            Lobby();
            FlyTo(0);
            // Escape during the flight is ignored, and the event panel stays. After the flight it
            // closes the opponent list without quitting.
            Host.Key(KeyCode.Escape);
            Assert.True(Shown("Pnl_Matching/Event"));
            Wait(3.6f);
            Host.Key(KeyCode.Escape);
            Wait(Host.Frame);
            Assert.False(Shown("Pnl_Matching"));
            Assert.True(LobbyShown);
            Assert.False(Application.quitRequested);
        }

        // Job 20: sound settings.

        private static void PressSettingsButton(string name)
        {
            // The settings panel has to be opened before any of its buttons can be pressed.
            Host.Press(C + "Pnl_UpUI/Btn_Settings");
            Host.Press(C + "Pnl_Settings/" + name);
        }

        [Fact]
        public void TheMusicToggleMutesTheMusicAcrossARestart()
        {
            Lobby();
            // The music toggle mutes only the music sources. The short wait after the restart lets
            // the saved setting be applied to the new sources.
            PressSettingsButton("Tgl_Music");
            Assert.All(Music, s => Assert.True(s.mute));
            Assert.All(Effects, s => Assert.False(s.mute));
            Restart();
            Wait(0.1f);
            Assert.All(Music, s => Assert.True(s.mute));
            Assert.All(Effects, s => Assert.False(s.mute));
        }

        [Fact]
        public void TheEffectsToggleMutesTheEffectsAcrossARestart()
        {
            Lobby();
            PressSettingsButton("Tgl_Effects");
            Assert.All(Effects, s => Assert.True(s.mute));
            Assert.All(Music, s => Assert.False(s.mute));
            Restart();
            Wait(0.1f);
            Assert.All(Effects, s => Assert.True(s.mute));
            Assert.All(Music, s => Assert.False(s.mute));
        }

        [Fact]
        public void MusicMutedInTheSaveComesBackOnWithOnePressOfItsToggle()
        {
            // bgmSetting false makes the music load muted with the toggle off. A single press
            // turns it back on, so the toggle starts in step with the save.
            Lobby(edit: d => d.bgmSetting = false);
            Assert.All(Music, s => Assert.True(s.mute));
            Host.Press(C + "Pnl_UpUI/Btn_Settings");
            Assert.False(Ui("Pnl_Settings/Tgl_Music").GetComponent<Toggle>().isOn);
            Host.Press(C + "Pnl_Settings/Tgl_Music");
            Assert.All(Music, s => Assert.False(s.mute));
        }

        [Fact]
        public void TheSettingsScreensSoundOffMutesMusicAndEffectsAcrossARestart()
        {
            Lobby();
            // Btn_SoundOff mutes both lists at once, and the setting survives a restart.
            PressSettingsButton("Btn_SoundOff");
            Assert.All(Music.Concat(Effects), s => Assert.True(s.mute));
            Restart();
            Wait(0.1f);
            Assert.All(Music.Concat(Effects), s => Assert.True(s.mute));
        }

        [Fact]
        public void TheSettingsScreensSoundOnUnmutesMusicAndEffectsAcrossARestart()
        {
            // Both settings start off, so every source loads muted, and Btn_SoundOn unmutes both
            // lists.
            Lobby(edit: d => { d.bgmSetting = false; d.sfxSetting = false; });
            Assert.All(Music.Concat(Effects), s => Assert.True(s.mute));
            PressSettingsButton("Btn_SoundOn");
            Assert.All(Music.Concat(Effects), s => Assert.False(s.mute));
            Restart();
            Wait(0.1f);
            Assert.All(Music.Concat(Effects), s => Assert.False(s.mute));
        }
    }
}
