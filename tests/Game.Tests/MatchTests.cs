/*
 * Plays the match scene through the shared Play harness, from the coin toss through play, pause,
 * half-time and results to the capsule and the ad board. Match stands in for the lobby and coin
 * toss by writing the save and the chosen opponent, stage and side, then builds "New Play" and
 * keeps its GameMgr in gm, which every helper reads. Until advances the engine frame by frame
 * until a condition holds. TapAt and PlayTaps build on it to tap when the active target's distance
 * to the node falls within a chosen band. End forces a final score and runs the private GameOver
 * coroutine to reach the result popups, and Kit.Get reads private fields for the checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using HitResult = GameMgr.HitResult;
using State = GameMgr.GameState;

namespace Game.Tests
{
    /// <summary>Jobs 13-19 and 23: the coin toss, the match, pause, half-time, results, the capsule, the ad board and the scene's objects.</summary>
    public class MatchTests : Play
    {
        /// <summary>
        /// Set by Match and read by every helper. The coin toss test never sets it.
        /// </summary>
        private GameMgr gm;

        // ---- Shared steps -------------------------------------------------------------------

        /// <summary>A save owning club 3 and cleat 55, the opponent and start side chosen as the lobby and the coin toss leave them, then the match scene.</summary>
        private void Match(bool offense = true, bool tutorialSeen = true, Action<SavedData> edit = null)
        {
            // The edit is saved only when one is given, so the match loads from the save Start
            // left otherwise.
            StartWithClub();
            if (edit != null)
            {
                edit(Pd.currentData);
                Pd.SaveProgress();
            }
            // These are the values the lobby and coin toss would otherwise leave: opponent 0,
            // stage 1 and the starting side.
            Pd.enemyClubNum = 0;
            Pd.thisStage = 1;
            Pd.isOffense = offense;
            // Marks the capsule tutorial as seen so the first perfect hit does not open it and
            // freeze play. Tests that need the tutorial pass tutorialSeen: false.
            if (tutorialSeen) PlayerPrefs.SetInt("HasSeenCapsuleTut", 1);
            Wait(0.5f);
            Engine.BuildScene("New Play");
            gm = UnityEngine.Object.FindObjectOfType<GameMgr>();
        }

        private static bool Until(Func<bool> done, float seconds)
        {
            // Runs floor(seconds / Host.Frame) frames, checking before each one and once more at
            // the end. For example, with a 0.1 s frame, seconds 1 gives 10 frames and 11 checks,
            // and the result is whether done held at the last check.
            for (int i = 0; i < (int)(seconds / Host.Frame); i++)
            {
                if (done()) return true;
                Engine.Frame(Host.Frame);
            }
            return done();
        }

        private bool Touchable
        {
            get
            {
                State s = gm.fakeState;
                // A tap counts only in the three play states, with the private isTouchable flag
                // set, no pause, no other window open and a target present.
                return (s == State.offense || s == State.defense || s == State.shootAtk) && (bool)Kit.Get(gm, "isTouchable")
                    && !gm.isPaused && !gm.isOnOtherWindow && gm.activeTarget != null;
            }
        }

        /// <summary>How far the active target still is ahead of the node (what Call is given, signed).</summary>
        private float Distance { get { return gm.activeTarget.transform.position.z - gm.node.transform.position.z; } }

        /// <summary>The good band's edge for ordinary targets: half the opponent's target width.</summary>
        private float GoodEdge { get { return gm.normalWidth / 2f; } }

        /// <summary>Waits for the active target to come within reach, taps once its distance is in [from, to] and returns the judgement.</summary>
        private HitResult TapAt(float from, float to)
        {
            // Waits up to 30 s, then counts results in both the play and shot lists so the
            // following check proves the tap was judged exactly once, whichever list received it.
            Assert.True(Until(() => Touchable && Distance >= from && Distance <= to, 30f), "no target came within " + from + ".." + to);
            int judged = gm.resultList.Count + gm.resultListForShoot.Count;
            Host.Tap();
            Assert.Equal(judged + 1, gm.resultList.Count + gm.resultListForShoot.Count);
            return gm.whatItHit;
        }

        /// <summary>Taps each target as soon as its distance to the node is in [far, near] (by default at its centre), until stop holds, closing the souvenir windows on the way.</summary>
        private bool PlayTaps(Func<bool> stop, float seconds, float near = 0.12f, float far = float.MinValue)
        {
            // Escape closes any souvenir window so play continues. The default far of
            // float.MinValue accepts a target at any point up to near, even one past the node.
            return Until(() =>
            {
                if (stop()) return true;
                if (gm.isOnOtherWindow) Host.Key(KeyCode.Escape);
                else if (Touchable && Distance <= near && Distance >= far) Host.Tap();
                return false;
            }, seconds);
        }

        /// <summary>Ends the match with this score as its last shot does: play stops, then the game's own GameOver runs to its popup.</summary>
        private void End(int player, int enemy)
        {
            // Waits until play has started, then sets gameOver so play stops before the scores are
            // forced. GameOver is non-public, so it is found by reflection and started as a
            // coroutine; the popup is up 2.5 s later.
            Assert.True(Until(() => gm.fakeState != State.none, 4f));
            gm.fakeState = State.gameOver;
            gm.playerTeamScore = player;
            gm.enemyTeamScore = enemy;
            gm.StartCoroutine((IEnumerator)typeof(GameMgr).GetMethod("GameOver", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gm, null));
            Wait(2.5f);
            Assert.True(Shown("Pnl_Result/Popup_Shared"));
        }

        /// <summary>Defense without a tap: every runner is lost, the enemy scores and, out of energy, the first half ends.</summary>
        private void PlayToHalfTime()
        {
            // With no taps in defense, every runner is lost and the enemy scores until energy runs
            // out at half-time, within 60 s. The 2.5 s wait lets the half-time window settle.
            Match(offense: false);
            Assert.True(Until(() => gm.halftimeTransition.activeSelf, 60f));
            Wait(2.5f);
        }

        /// <summary>
        /// In the match scene, Canvas is a root object, unlike the lobby where it sits under
        /// GameEngine.
        /// </summary>
        private static Transform Ui(string path) { return GameObject.Find("Canvas").transform.Find(path); }

        private static bool Shown(string path) { return Ui(path).gameObject.activeInHierarchy; }

        private static string Text(string path) { return Ui(path).GetComponent<Text>().text; }

        /// <summary>
        /// Expected texts come from the localisation table, so the checks hold in whatever language
        /// is loaded.
        /// </summary>
        private static string Game(string key) { return LocalizationData.GetInstance.gametextTable[key]; }

        /// <summary>
        /// rewardCoin is private and read through Kit.Get. It holds the coins earned in this match.
        /// </summary>
        private int RewardCoin { get { return (int)Kit.Get(gm, "rewardCoin"); } }

        private static bool AdShown() { return Tapdaq.AdManager.shows.Any(s => s.adType == "REWARD_AD" && s.displayed); }

        private static int Coins { get { return Pd.currentData.coins; } }

        // ---- Job 13: coin toss ---------------------------------------------------------------

        [Fact]
        public void ASwipeSpinsTheCoinAndItsFaceDecidesWhoStartsBeforeTheMatchLoads()
        {
            StartWithClub();
            Wait(0.5f);
            HashSet<bool> faces = new HashSet<bool>();
            // Tosses until both faces have come up: each decides the side the match starts on.
            for (int toss = 0; toss < 8 && faces.Count < 2; toss++)
            {
                // Each toss reloads "Coin Flip" with the opponent and stage set as the lobby would
                // set them.
                Pd.enemyClubNum = 0;
                Pd.thisStage = 1;
                Engine.BuildScene("Coin Flip");
                Transform coin = GameObject.Find("Canvas").transform.Find("Pnl_Coin/Obj_Holder/Img_Coin");
                Wait(3.2f);
                Assert.Equal(Game("initiative"), Text("Pnl_Coin/Txt_FlipInfo"));
                Quaternion before = coin.rotation;
                // A swipe of -200 must turn the coin, and its face shows about 2.2 s later.
                Host.Swipe(-200f);
                Wait(1f);
                Assert.NotEqual(before, coin.rotation);
                Wait(2.2f);
                string face = Text("Pnl_Coin/Txt_FlipInfo");
                Assert.Contains(face, new[] { Game("offenseexc"), Game("defenseexc") });
                bool offense = face == Game("offenseexc");
                // Sets the opposite of the result first, so the check after loading proves the
                // coin toss itself wrote isOffense.
                Pd.isOffense = !offense;
                Assert.True(Until(() => Engine.sceneName == "Now Loading", 6f));
                Assert.Equal(offense, Pd.isOffense);
                Assert.True(Until(() => Engine.sceneName == "New Play", 2f));
                faces.Add(offense);
            }
            Assert.Equal(2, faces.Count);
        }

        // ---- Job 14: the match ---------------------------------------------------------------

        [Fact]
        public void PlayStartsWhenTheCameraIntroEndsAndTheHudShowsTheEnergy()
        {
            Match();
            // The camera intro lasts between 2.8 s and 3.2 s. Until it ends the state stays none
            // and time does not flow. Afterwards play starts in offense with 600 energy and 10
            // enemy runners.
            Wait(2.8f);
            Assert.Equal(State.none, gm.fakeState);
            Assert.False(gm.isTimeFlowing);
            Wait(0.4f);
            Assert.Equal(State.offense, gm.fakeState);
            Assert.True(gm.isTimeFlowing);
            Assert.Equal(600f, gm.currentFatigue);
            Assert.Equal("600", Text("EnergyBar/Txt_Energy"));
            Assert.Equal(Game("offense"), Text("PhaseMessage"));
            Assert.Equal("0", Text("Scoreboard/Txt_PlayerScore"));
            Assert.Equal("10", Text("Scoreboard/Txt_EnemyRunnerNum"));
        }

        // ---- Rules of the match: the judging bands, turns, rewards, shots --------------------

        [Fact]
        public void APerfectTapAtTheTargetsCentreBeatsTheEnemyForEnergyAndACapsule()
        {
            Match();
            // A tap within 0.12 of the centre is perfect. It beats the enemy, moves to enemy 2 and
            // adds 50 energy (600 → 650).
            Assert.Equal(HitResult.perfect, TapAt(-0.12f, 0.12f));
            Assert.Equal(2, gm.enemyNumber);
            Assert.Equal(650f, gm.currentFatigue);
            Assert.True(Until(() => Text("EnergyBar/Txt_Energy") == "650", 1f));
            // A perfect hit pays a capsule, not coins. It also counts toward the sports coin,
            // shown as 1 of 15.
            Assert.True(Until(() => gm.capsuleObtained == 1, 4f));
            Wait(0.5f);
            Assert.Equal("1", Text("Txt_CapsuleInThisGame"));
            Assert.Equal(0, RewardCoin);
            Assert.Equal(HitResult.perfect, gm.resultList[0]);
            Assert.Equal("1/15", Text("SportsCoinIndicator/Txt_PerfectNumber"));
            Assert.Equal(1, gm.playerNumber);
            Assert.Equal(State.offense, gm.fakeState);
        }

        [Fact]
        public void AGoodTapInsideHalfTheWidthBeatsTheEnemyForHalfTheEnergyAndCoins()
        {
            Match();
            // A tap between 0.6 and 0.85 of the edge is good. It adds half the perfect energy, 25
            // (600 → 625), and pays coins (2 or 3) instead of a capsule.
            Assert.Equal(HitResult.good, TapAt(GoodEdge * 0.6f, GoodEdge * 0.85f));
            Assert.Equal(625f, gm.currentFatigue);
            Assert.Equal(2, gm.enemyNumber);
            Assert.True(Until(() => RewardCoin > 0, 4f));
            Assert.InRange(RewardCoin, 2, 3);
            Assert.Equal(RewardCoin.ToString(), Text("Txt_CoinInThisGame"));
            Assert.Equal(0, gm.capsuleObtained);
            Assert.Equal(1, gm.playerNumber);
            Assert.Equal(State.offense, gm.fakeState);
        }

        [Fact]
        public void ATapBeyondHalfTheWidthMissesAndCostsARunnerAndEnergy()
        {
            Match(offense: false);
            // A tap beyond 1.3 times the edge misses. In defense the expected energy is written as
            // 350 - 80 + 5, which is 275. The player loses a runner (10 → 9), and the enemy stays
            // on number 1.
            Assert.Equal(HitResult.miss, TapAt(GoodEdge * 1.3f, 3f));
            Assert.Equal(350f - 80f + 5f, gm.currentFatigue);
            Assert.True(Until(() => gm.playerNumber == 2, 4f));
            Wait(0.6f);
            Assert.Equal("9", Text("Scoreboard/Txt_PlayerRunnerNum"));
            Assert.Equal(1, gm.enemyNumber);
            Assert.Equal(0, RewardCoin);
            Assert.Equal(0, gm.capsuleObtained);
            Assert.Equal(State.defense, gm.fakeState);
        }

        [Fact]
        public void AMissInOffenseTurnsToDefenseAndAHitInDefenseTurnsBack()
        {
            Match();
            // A miss in offense hands the turn to defense, and a good hit in defense hands it
            // back. Each change shows its phase message.
            Assert.Equal(HitResult.miss, TapAt(GoodEdge * 1.3f, 3f));
            Assert.True(Until(() => gm.fakeState == State.defense, 6f));
            Wait(0.1f);
            Assert.Equal(Game("defense"), Text("PhaseMessage"));
            Assert.Equal(HitResult.good, TapAt(GoodEdge * 0.6f, GoodEdge * 0.85f));
            Assert.True(Until(() => gm.fakeState == State.offense, 6f));
            Wait(0.1f);
            Assert.Equal(Game("offense"), Text("PhaseMessage"));
            Assert.Equal(2, gm.playerNumber);
            Assert.Equal(2, gm.enemyNumber);
        }

        [Fact]
        public void BeatingEveryEnemyLeadsToTheShotWhoseTargetsHitScoreAGoal()
        {
            Match();
            // Taps every target at its centre until the shot phase. That phase starts once all ten
            // enemies are beaten, which leaves enemyNumber at 11.
            Assert.True(PlayTaps(() => gm.fakeState == State.shootAtk, 120f));
            Wait(0.1f);
            Assert.Equal(11, gm.enemyNumber);
            Assert.Equal(Game("goalchance"), Text("PhaseMessage"));
            // Stops once every shot target has been judged or a goal has been scored. No shot
            // target may be a miss.
            Assert.True(PlayTaps(() => gm.resultListForShoot.Count == gm.numOfShootTarget || gm.playerTeamScore > 0, 20f));
            Assert.DoesNotContain(HitResult.miss, gm.resultListForShoot);
            Assert.True(Until(() => gm.playerTeamScore == 1, 10f));
            Player scorer = gm.activePlayer;
            float from = scorer.transform.position.z;
            Wait(0.1f);
            Assert.Equal("1", Text("Scoreboard/Txt_PlayerScore"));
            Assert.Equal(Game("goal"), Text("GoalMessage"));
            // A celebration run ends on its spot and its tween calls the scorer's move by name.
            Wait(2.05f);
            int move = scorer.runnerAnim.ints["CeremonyState"];
            // The scorer's start decides the celebration: from -8 it ends at -14 with move 2, from
            // -10 it ends at -16 with move 4 or 5. Any other start skips the check.
            if (from == -8f) Assert.Equal((-14f, 2), ((float)Math.Round(scorer.transform.position.z, 2), move));
            else if (from == -10f) Assert.Equal((-16f, true), ((float)Math.Round(scorer.transform.position.z, 2), move == 4 || move == 5));
            Assert.True(Until(() => gm.fakeState == State.defense, 15f));
            Assert.Equal(0, gm.enemyTeamScore);
        }

        [Fact]
        public void LosingEveryRunnerLetsTheEnemyShootAndScoreThenPlayResumesInOffense()
        {
            // A cleat restoring 25 and a top team level keep energy above 0 through ten misses.
            Match(offense: false, edit: d =>
            {
                d.itemPurchasedShoes.Add(0);
                d.equippedShoes = 0;
                d.teamLevel[3] = 25f;
            });
            Assert.True(Until(() => gm.fakeState == State.shootDef, 60f));
            // After ten lost runners, playerNumber is 11 and the enemy takes the shot. After its
            // goal, play resumes in offense with runner 1 and a full 10 on the scoreboard.
            Assert.Equal(11, gm.playerNumber);
            Assert.True(Until(() => gm.enemyTeamScore == 1, 10f));
            Wait(0.1f);
            Assert.Equal("1", Text("Scoreboard/Txt_EnemyScore"));
            Assert.Equal(Game("ouch"), Text("GoalMessage"));
            Assert.Equal(600f - 10 * 55f, gm.currentFatigue);
            Assert.True(Until(() => gm.fakeState == State.offense, 10f));
            Assert.False(gm.halftimeTransition.activeSelf);
            Assert.Equal(1, gm.playerNumber);
            Assert.Equal("10", Text("Scoreboard/Txt_PlayerRunnerNum"));
        }

        [Fact]
        public void TheFifteenthPerfectHitGivesTheSportsCoinKeptOnAWin()
        {
            Match();
            // Picks the last souvenir in 120..141 whose countryIdx is 0, the opponent's country.
            // Last throws if none matches.
            int coinId = Enumerable.Range(120, 22).Last(i => Pd.GetSouvenirInfo(i).countryIdx == 0);
            // Setting the count to 14 makes the next perfect hit the 15th. Its window freezes time
            // until Escape closes it.
            gm.perfectCount = 14;
            Assert.Equal(HitResult.perfect, TapAt(-0.12f, 0.12f));
            Assert.True(Until(() => gm.isOnOtherWindow, 5f));
            Assert.True(gm.sportsCoinAcquireAnim.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(Pd.GetSouvenirInfo(coinId).sellPrice.ToString(), Text("SportsCoinAcquire/Souvenir Price"));
            Host.Key(KeyCode.Escape);
            Assert.False(gm.sportsCoinAcquireAnim.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Wait(2f);
            End(1, 0);
            // The coin is kept only after the win is confirmed. The restart shows one copy saved.
            Host.Click("GameMgr.OnClickWinPopupBackBtn");
            Restart();
            Assert.Equal(1, Pd.currentData.itemOwningSouvenirs[coinId]);
        }

        [Fact]
        public void TheThirtiethPerfectHitShowsTheOpponentsTreasure()
        {
            Match();
            Souvenir_Properties treasure = Pd.GetSouvenirInfo(Pd.GetTeamInfo(0).treasureIndex);
            // Setting the count to 29 makes the next perfect hit the 30th, which shows the
            // opponent's own treasure with its name, rarity and price.
            gm.perfectCount = 29;
            Assert.Equal(HitResult.perfect, TapAt(-0.12f, 0.12f));
            Assert.True(Until(() => gm.isOnOtherWindow, 5f));
            Assert.True(gm.secretAcquireAnim.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(treasure.name, Text("SecretAcquire/Team Spirit"));
            Assert.Equal(treasure.rarityString, Text("SecretAcquire/Souvenir Rarity"));
            Assert.Equal(treasure.sellPrice.ToString(), Text("SecretAcquire/Souvenir Price"));
            Host.Key(KeyCode.Escape);
            Assert.False(gm.secretAcquireAnim.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void SomeOtherPerfectHitsFindASecretSouvenir()
        {
            Match();
            // The 5% draw comes from the run's seeded random numbers, so the same hit finds it each run.
            Assert.True(Until(() =>
            {
                if (gm.isOnOtherWindow) return true;
                // Taps only perfect hits at the centre until any souvenir window opens.
                if (Touchable && Distance <= 0.12f) Host.Tap();
                return false;
            }, 120f));
            Assert.True(gm.secretAcquireAnim.gameObject.activeSelf);
            // The find comes from a hit numbered 1 to 14, so it is neither the 15th-hit coin nor
            // the 30th-hit treasure.
            Assert.InRange(gm.perfectCount, 1, 14);
            string name = Text("SecretAcquire/Team Spirit");
            // The shown name must match exactly one of the secret souvenirs 90..98; Single throws
            // otherwise.
            Souvenir_Properties secret = Enumerable.Range(90, 9).Select(i => Pd.GetSouvenirInfo(i)).Single(s => s.name == name);
            Assert.Equal(secret.rarityString, Text("SecretAcquire/Souvenir Rarity"));
            Host.Key(KeyCode.Escape);
            Assert.False(gm.isOnOtherWindow);
            Assert.Equal(1f, Time.timeScale);
        }

        // ---- Job 15: pause and resume --------------------------------------------------------

        [Fact]
        public void ThePauseButtonEscapeAndTheAppGoingAwayFreezeThePlayUntilResumed()
        {
            Match();
            // By 3.5 s play has started, so a target exists and its position can show the freeze.
            Wait(3.5f);
            Host.Click("GameMgr.OnClickPause");
            Assert.True(Shown("Pnl_Pause"));
            Assert.Equal(0f, Time.timeScale);
            float z = gm.activeTarget.transform.position.z;
            Wait(1f);
            // The target does not move during a second of pause, because timeScale is 0.
            Assert.Equal(z, gm.activeTarget.transform.position.z);
            Host.Click("GameMgr.OnClickUnpause");
            Assert.False(Shown("Pnl_Pause"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);

            // Escape toggles the pause in both directions.
            Host.Key(KeyCode.Escape);
            Assert.True(gm.isPaused);
            Assert.True(Shown("Pnl_Pause"));
            Host.Key(KeyCode.Escape);
            Assert.False(gm.isPaused);
            Assert.Equal(1f, Time.timeScale);

            // The app going away pauses play. Coming back leaves the pause window open rather than
            // resuming by itself.
            Host.Command("pause");
            Assert.True(gm.isPaused);
            Assert.Equal(0f, Time.timeScale);
            Host.Command("resume");
            Assert.True(Shown("Pnl_Pause"));
            Host.Click("GameMgr.OnClickUnpause");
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void WithEffectsOffEveryEffectSourceOfTheMatchIsMutedThoseMadeLaterToo()
        {
            Match(edit: d => d.sfxSetting = false);
            Wait(3.5f);
            SoundMgr sm = SoundMgr.GetInstance;
            // The calls create more effect sources while sfx is off. Every source, including ones
            // created after the match began, must be muted, while music stays on.
            for (int i = 0; i < 12; i++) sm.PlaySFX(sm.objMgr.buttonSound);
            for (int i = 0; i < 6; i++) sm.PlaySFXNotPaused(sm.objMgr.buttonSound, 0f);
            Assert.NotEmpty(sm.targetSources);
            Assert.All(sm.sfxSources.Concat(sm.sfxNotPaused).Concat(sm.targetSources), s => Assert.True(s.mute));
            Assert.All(sm.bgmSources, s => Assert.False(s.mute));
        }

        [Fact]
        public void ATapDuringThePauseOrTheCapsuleTutorialIsNotJudgedAndThePlayStaysFrozen()
        {
            Match();
            // Waits until a target is at the centre, so any tap now would be perfect if it were
            // judged.
            Assert.True(Until(() => Touchable && Distance <= 0.12f, 30f));
            int judged = gm.resultList.Count;
            float energy = gm.currentFatigue, z = gm.activeTarget.transform.position.z;
            Host.Click("GameMgr.OnClickPause");
            Host.Tap();
            Wait(1f);
            Assert.Equal(judged, gm.resultList.Count);
            Assert.Equal(energy, gm.currentFatigue);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(z, gm.activeTarget.transform.position.z);

            // The touch that closes a window opened with the target in reach is not a hit either.
            Host.Click("GameMgr.OnClickUnpause");
            // Clears the seen flag and opens the tutorial directly. The tap that follows should
            // only close it, leaving results and energy unchanged.
            PlayerPrefs.SetInt("HasSeenCapsuleTut", 0);
            gm.FirstCapsuleTutorial();
            Host.Tap();
            Assert.Equal(judged, gm.resultList.Count);
            Assert.Equal(energy, gm.currentFatigue);
        }

        // ---- Job 16: half-time ---------------------------------------------------------------

        [Fact]
        public void OutOfEnergyInTheFirstHalfTheHalfTimeRefillsHalfAndCanQuitToTheLobby()
        {
            PlayToHalfTime();
            Assert.Equal(1, gm.enemyTeamScore);
            // The first half ends out of energy with the enemy one goal up. Half-time refills to
            // 500, shows the quit button instead of pause, and GoToLobby leaves with time running
            // again.
            Assert.Equal(Game("halftime"), Text("HalftimeTransition/Txt_Title"));
            Assert.True(gm.quitBtn.activeSelf);
            Assert.False(gm.pauseBtn.activeSelf);
            Assert.Equal(500f, gm.currentFatigue);
            Assert.Equal("500", Text("EnergyBar/Txt_Energy"));
            Host.Click("GameMgr.GoToLobby");
            Assert.Equal("Lobby", Engine.sceneName);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void ContinuingWithHalfEnergyStartsTheSecondHalfOnTheOtherSide()
        {
            PlayToHalfTime();
            // The argument "false" declines full power: play resumes in offense with 500 energy,
            // continueState last and no rewarded video.
            Host.Click("GameMgr.OnClickHalfTimeContinue", "false");
            Assert.True(Until(() => gm.fakeState != State.none && gm.fakeState != State.shootDef, 6f));
            Assert.Equal(State.offense, gm.fakeState);
            Assert.Equal(500f, gm.currentFatigue);
            Assert.Equal(GameMgr.ContinueState.last, Kit.Get(gm, "continueState"));
            Assert.False(gm.halftimeTransition.activeSelf);
            Assert.Equal("10", Text("Scoreboard/Txt_PlayerRunnerNum"));
            Assert.Empty(Tapdaq.AdManager.shows.Where(s => s.adType == "REWARD_AD"));
        }

        [Fact]
        public void FullPowerFillsTheEnergyRaisesTheWinRewardAndShowsItsVideoAtTheEnd()
        {
            PlayToHalfTime();
            // The argument "true" takes full power: energy fills to 1000 and every player shows
            // the buff. The video is held until the match ends.
            Host.Click("GameMgr.OnClickHalfTimeContinue", "true");
            Wait(2.5f);
            Assert.Equal(1000f, gm.currentFatigue);
            Assert.Equal("1000", Text("EnergyBar/Txt_Energy"));
            Assert.All(gm.players, p => Assert.False(p.buffParticle.isStopped));
            Assert.False(AdShown());
            End(1, 0);
            // Full power raises a 1-0 win's reward by half: floor(100 × 0.5 × 1.0 × 1.5) = 75,
            // paid after the deferred video, for 575 after the restart.
            int reward = Mathf.FloorToInt(100 * 0.5f * 1.0f * 1.5f);
            Assert.Equal(reward, RewardCoin);
            Host.Click("GameMgr.OnClickWinPopupBackBtn");
            Assert.True(AdShown());
            Wait(0.1f);
            Assert.True(gm.adBoard.adBoardPanel.activeSelf);
            Restart();
            Assert.Equal(500 + reward, Coins);
        }

        // ---- Job 17: results -----------------------------------------------------------------

        [Fact]
        public void AWinPaysItsRewardDoubledByAVideoSharesAndOpensTheOpponentListNext()
        {
            Match();
            End(2, 0);
            Assert.True(Shown("Pnl_Result/Popup_Win"));
            Assert.Equal(Game("win"), Text("Pnl_Result/Popup_Win/Txt_Title"));
            // A 2-0 win lights two of the five stars.
            Assert.Equal(new[] { true, true, false, false, false }, gm.star.stars.Select(s => s.enabled));
            Assert.True(Shown("Pnl_Result/Popup_Win/Btns_WithCapsule"));
            // floor(100 × 0.5 × 1.1) = 55 coins for this win.
            int reward = Mathf.FloorToInt(100 * 0.5f * 1.1f);
            Assert.Equal(string.Format(Game("rewardcoins"), reward), Text("Pnl_Result/Popup_Shared/Txt_GainedCoins"));

            // The video doubles the reward to 110 and disables the button so it cannot double
            // again.
            Host.Click("GameMgr.OnClickWinPopupDoubleRewardBtn");
            Wait(0.1f);
            Assert.True(AdShown());
            Assert.Equal(2 * reward, RewardCoin);
            string doubled = Text("Pnl_Result/Popup_Shared/Txt_GainedCoins");
            Assert.False(Ui("Pnl_Result/Popup_Win/Btn_Double").GetComponent<Button>().interactable);

            Host.Click("GameMgr.OnClickShareBtn");
            Assert.Equal(new[] { "native" }, Pd.GetComponent<NativeShare>().requests.Select(r => r.kind));

            // Next sets isWonGameNext. The tap and waits pass the capsule, and the lobby then
            // opens the opponent list and clears the flag.
            Host.Click("GameMgr.OnClickWinPopupNextBtn");
            Assert.True(Pd.isWonGameNext);
            Wait(2.5f);
            Host.Tap();
            Wait(3f);
            Host.Click("GameMgr.GoToLobby");
            Wait(4f);
            Assert.Equal("Lobby", Engine.sceneName);
            Assert.True(UnityEngine.Object.FindObjectOfType<GameEngine>().clubMatching.gameObject.activeSelf);
            Assert.False(Pd.isWonGameNext);

            Restart();
            Assert.Equal(500 + 2 * reward, Coins);
            // After the restart, coins are 500 + 110 = 610, club 3's record is 1, its stars
            // against opponent 0 at 3 * 21 + 0 = 63 are 2, and its level is 0.3. Level is compared
            // to 4 decimal places because it is a float.
            Assert.Equal(1, Pd.currentData.teamRecord[3]);
            Assert.Equal(2, Pd.currentData.starsRecord[3 * 21 + 0]);
            Assert.Equal(0.3f, Pd.currentData.teamLevel[3], 4);
            // The doubled reward is written like the first one, in the language's own words.
            Assert.Equal(string.Format(Game("rewardcoins"), 2 * reward), doubled);
        }

        [Fact]
        public void ALossReplayedForAVideoReloadsTheMatchForFree()
        {
            PlayToHalfTime();
            Host.Click("GameMgr.OnClickHalfTimeContinue", "false");
            // With no taps after half-time, the second half is lost, and the loss pays nothing.
            Assert.True(Until(() => Shown("Pnl_Result/Popup_Lose"), 120f));
            Assert.Equal(Game("lose"), Text("Pnl_Result/Popup_Lose/Txt_Title"));
            Assert.Equal(Game("noreward"), Text("Pnl_Result/Popup_Shared/Txt_GainedCoins"));
            // "true" replays through a video: the match reloads through Now Loading and no coins
            // are spent.
            Host.Click("GameMgr.OnClickLosePopupPlayAgain", "true");
            Assert.True(AdShown());
            Assert.Equal("Now Loading", Engine.sceneName);
            Assert.True(Until(() => Engine.sceneName == "New Play", 2f));
            Assert.Equal(500, Coins);
        }

        [Fact]
        public void ALossReplayedForTwentyFiveCoinsPaysThemAndReloadsTheMatch()
        {
            Match();
            End(0, 1);
            Assert.True(Shown("Pnl_Result/Popup_Lose"));
            // "false" replays for coins: 500 - 25 = 475, with no video.
            Host.Click("GameMgr.OnClickLosePopupPlayAgain", "false");
            Assert.Equal("Now Loading", Engine.sceneName);
            Assert.False(AdShown());
            Restart();
            Assert.Equal(475, Coins);
        }

        [Fact]
        public void ADrawContinuedForAVideoGoesIntoExtraTimeWithFullEnergy()
        {
            Match();
            End(1, 1);
            Assert.True(Shown("Pnl_Result/Popup_Draw"));
            Assert.Equal(Game("draw"), Text("Pnl_Result/Popup_Draw/Txt_Title"));
            // "true" continues a draw through a video. It starts extra time in defense with full
            // energy (1000, bar fill 1) and charges no coins.
            Host.Click("GameMgr.OnClickDrawPopupContinueBtn", "true");
            Assert.True(AdShown());
            Assert.True(Until(() => gm.fakeState == State.defense, 8f));
            Assert.Equal(GameMgr.ContinueState.extended, Kit.Get(gm, "continueState"));
            Assert.Equal(1000f, gm.currentFatigue);
            Assert.Equal("1000", Text("EnergyBar/Txt_Energy"));
            Assert.Equal(1f, gm.fatigueLeft.fillAmount);
            Assert.Equal(500, Coins);
        }

        [Fact]
        public void ADrawContinuedForFifteenCoinsPaysThemAndGoesIntoExtraTime()
        {
            Match();
            End(0, 0);
            // Continuing for coins costs 15 (500 → 485). It also reaches extra time with full
            // energy.
            Host.Click("GameMgr.OnClickDrawPopupContinueBtn", "false");
            Assert.False(AdShown());
            Assert.True(Until(() => gm.fakeState == State.defense, 8f));
            Assert.Equal(GameMgr.ContinueState.extended, Kit.Get(gm, "continueState"));
            Assert.Equal(1000f, gm.currentFatigue);
            Restart();
            Assert.Equal(485, Coins);
        }

        [Fact]
        public void BackFromADrawOpensTheAdBoardWithoutAVideoOrCoins()
        {
            Match();
            End(0, 0);
            // Back from a draw goes straight to the ad board, with no video and no coins.
            Host.Click("GameMgr.OnClickDrawPopupBackBtn");
            Assert.True(gm.adBoard.adBoardPanel.activeSelf);
            Assert.False(AdShown());
            Assert.Equal(500, Coins);
        }

        // ---- Job 18: souvenir capsule ---------------------------------------------------------

        [Fact]
        public void TheCapsuleAfterAWinDrawsTwelveSlotsOfTheOpponentsCountryAndSavesTheLoot()
        {
            Match();
            // The owned counts before the match, kept for comparison after the restart.
            List<int> owned = Pd.currentData.itemOwningSouvenirs.ToList();
            End(3, 0);
            Host.Click("GameMgr.OnClickWinPopupNextBtn");
            Wait(2.5f);
            Host.Tap();
            Wait(3f);
            UICapsuleOpen ui = gm.capsuleUI;
            Assert.True(ui.gameObject.activeInHierarchy);
            List<Souvenir_Properties> slots = (List<Souvenir_Properties>)Kit.Get(ui, "possibleLoots");
            // Twelve slots: the first ten from the opponent's country (0) or from no country (-1),
            // and the last two of rarity 6.
            Assert.Equal(12, slots.Count);
            Assert.All(slots.Take(10), s => Assert.Contains(s.countryIdx, new[] { 0, -1 }));
            Assert.All(slots.Skip(10), s => Assert.Equal(6, s.rarity));
            // A 3-0 win yields 3 + 3 + 1 = 7 items across the slots.
            Assert.Equal(3 + 3 + 1, ui.lootNumber.Sum());

            // The first slot that won anything is featured: its name is shown and only its frame
            // uses the selected sprite.
            int featured = Array.FindIndex(ui.lootNumber, n => n > 0);
            Assert.Equal(slots[featured].name, ui.selectedName.text);
            for (int i = 0; i < 12; i++)
                Assert.Same(i == featured ? ui.selectedFrame : ui.unselectedFrame, ui.lootList[i].frame.sprite);

            Restart();
            for (int i = 0; i < 12; i++)
            {
                // Rarity 5 slots give a cleat rather than a souvenir, so they are checked as owned
                // cleats.
                if (slots[i].rarity == 5)
                {
                    if (ui.lootNumber[i] > 0) Assert.Contains(Pd.GetShoesInfo(slots[i].shoeID).id, Pd.currentData.itemPurchasedShoes);
                    continue;
                }
                // Other slots may share a souvenir id, so the saved count is the count before the
                // match plus the items won in every non-cleat slot with that id.
                int expected = owned[slots[i].id] + Enumerable.Range(0, 12).Where(j => slots[j].id == slots[i].id && slots[j].rarity != 5).Sum(j => ui.lootNumber[j]);
                Assert.Equal(expected, Pd.currentData.itemOwningSouvenirs[slots[i].id]);
            }
        }

        // ---- Job 19: ad board ----------------------------------------------------------------

        [Fact]
        public void TheAdBoardGivesAFreeItemForAVideoAndLeavesAPaidOneUnpaid()
        {
            Match();
            End(1, 0);
            Host.Click("GameMgr.OnClickWinPopupBackBtn");
            Assert.True(gm.adBoard.adBoardPanel.activeSelf);
            Assert.False(gm.adBoard.acquirePanel.activeSelf);

            const string board = "Canvas/AdBoard/Pnl_AdBoard/";
            // Card 0 offers its item for a video. After the video, the acquire panel names the
            // cleat held in the card's private prizeID, and Claim closes it.
            AdBlockCard free = gm.adBoard.adBlockCards[0];
            Assert.True(free.freeAdBtn.gameObject.activeSelf);
            Host.Press(board + "Card 0/Ad Button");
            Wait(0.1f);
            Assert.True(AdShown());
            int cleat = (int)Kit.Get(free, "prizeID");
            Assert.True(gm.adBoard.acquirePanel.activeSelf);
            Assert.Equal(Pd.GetShoesInfo(cleat).name, gm.adBoard.productName.text);
            Host.Press("Canvas/AdBoard/Pnl_Acquire/Btn_Claim");
            Assert.False(gm.adBoard.acquirePanel.activeSelf);

            // Card 3 is sold for money. Its cleat is identified by name among cleats 0, 10, 20, 30
            // and 40, and its purchase fails by default with that cleat's shopID.
            AdBlockCard paid = gm.adBoard.adBlockCards[3];
            Assert.True(paid.buyBtn.gameObject.activeSelf);
            Assert.NotEqual("N/A", paid.productPrice.text);
            Shoe_Properties paidCleat = new[] { 0, 10, 20, 30, 40 }.Select(i => Pd.GetShoesInfo(i)).Single(c => c.name == paid.productName.text);
            Host.Press(board + "Card 3/Buy Button");
            Wait(0.5f);
            Assert.Equal(new[] { paidCleat.shopID }, UnityPurchasing.failedIds);
            Assert.Empty(UnityPurchasing.paidIds);

            Restart();
            // After the restart, coins are 500 + 50 and the free cleat is owned. The unpaid one is
            // not.
            Assert.Equal(500 + 50, Coins);
            Assert.DoesNotContain(paidCleat.id, Pd.currentData.itemPurchasedShoes);
            Assert.Contains(cleat, Pd.currentData.itemPurchasedShoes);
        }

        // ---- Job 23: the scene's objects -----------------------------------------------------

        [Fact]
        public void TheStadiumSkyCrowdCamerasAndEffectsRunWithTheMatch()
        {
            // Leaves the tutorial unseen so the last part can open it.
            Match(tutorialSeen: false);
            AudienceAnim[] crowd = gm.GetComponent<AudienceMgr>().anims;
            // After six seconds every crowd member has a sprite and is idle, all 24 shadows exist,
            // no star is lit, and a "Boom(Clone)" object is present.
            Wait(6f);
            Sprite[] idle = crowd.Select(a => a.GetComponent<SpriteRenderer>().sprite).ToArray();
            Assert.All(idle, Assert.NotNull);
            Assert.Contains(Engine.Objects(), o => o.name == "Boom(Clone)");
            Assert.All(crowd, a => Assert.Equal(0, a.animState));
            Assert.Equal(24, gm.shadows.childCount);
            Assert.All(gm.star.stars, s => Assert.False(s.enabled));
            Assert.Equal(30f, GameObject.Find("FlyingCam").transform.position.z);

            // Good hits only: the first perfect one would open the capsule tutorial.
            PlayTaps(() => false, 25f, GoodEdge * 0.8f, GoodEdge * 0.5f);
            // Play sets the crowd moving, keeps at most one Boom object, and holds 10 effect
            // sources.
            Assert.InRange(Engine.Objects().Count(o => o.name == "Boom(Clone)"), 0, 1);
            Assert.Contains(crowd, a => a.animState > 0);
            Assert.Contains(crowd, a => a.GetComponent<SpriteRenderer>().sprite != idle[Array.IndexOf(crowd, a)]);
            Assert.Equal(10, SoundMgr.GetInstance.sfxSources.Count);
            Assert.True(FlyingObject.objectsOnField > 0);
            Assert.All(gm.flyingObjects.Where(f => f.isOnField), f => Assert.True(f.GetComponentInChildren<Renderer>().enabled));
            Assert.Equal(Referee.isRefreeOnField, gm.referees.Any(r => r.GetComponent<SpriteRenderer>().enabled));
            // Shadows stay on the ground under what they follow (a frame behind a fast move at most).
            Assert.All(gm.shadows.Cast<Transform>().Select(t => t.GetComponent<Shadow>()), sh =>
                Assert.True(Vector3.Distance(new Vector3(sh.transform.position.x, 0f, sh.transform.position.z),
                    new Vector3(sh.linkedObject.transform.position.x, 0f, sh.linkedObject.transform.position.z)) < 1f));
            AdPanels panels = UnityEngine.Object.FindObjectOfType<AdPanels>();
            // The seat colours are compared as Color32 so rounding of the float colour does not
            // matter.
            Assert.Equal(new Color32(0x2C, 0x62, 0xA3, 0xFF), Color32.FromColor(panels.blueSeat.color));
            Assert.Equal(new Color32(0xB7, 0x16, 0x16, 0xFF), Color32.FromColor(panels.redSeat.color));
            Assert.All(GameObject.Find("Ground").transform.Cast<Transform>().Where(t => t.name.StartsWith("Field")), f => Assert.InRange(f.position.z, -45f, 45f));
            Assert.All(GameObject.Find("Audience").transform.Cast<Transform>().Where(t => t.name.StartsWith("Stand")), a => Assert.InRange(a.position.z, -26.88f, 24.67f));
            // Both cameras must use the game camera's matrix.
            Assert.Equal(gm.gameCam.camMatrix, GameObject.Find("Sub Camera").GetComponent<Camera>().worldToCameraMatrix);
            Assert.Equal(gm.gameCam.camMatrix, Camera.main.worldToCameraMatrix);

            Gizmos.lines.Clear();
            // Broadcasting OnDrawGizmos records one line per pivot, and their z values must come
            // out in this order.
            Engine.Broadcast("OnDrawGizmos", null);
            Assert.Equal(new[] { gm.nodeBotPosition, gm.nodeTopPosition, gm.zoomInPivot, gm.cameraDetectionPivot, gm.shootZoomInPivot }, Gizmos.lines.Select(l => l.Key.z));

            // The first perfect hit opens the capsule tutorial; its first window hands over to the second.
            Assert.True(PlayTaps(() => gm.pnlCapsuleTut.activeSelf, 30f));
            Assert.Equal(0f, Time.timeScale);
            Animator first = gm.pnlCapsuleTut.transform.Find("Window 1").GetComponent<Animator>();
            Animator second = gm.pnlCapsuleTut.transform.Find("Window 2").GetComponent<Animator>();
            Host.Click("TutorialWindow.OnClickEvent");
            Assert.Contains("Out", first.triggers);
            Wait(1f);
            // Read after a second of frozen time, before closing, so the check proves the second
            // window came in while the game was still frozen.
            bool secondIn = second.triggers.Contains("In");
            Host.Click("GameMgr.CapsuleTutorialClose");
            Assert.True(secondIn, "the second tutorial window never came in while the game was frozen");
        }

        // ---- Engine checks through the match's scripts ----------------------------------------

        [Fact]
        public void TheRunnersRandomMoveReachesItsEndAndCallsTheNextOne()
        {
            // 5.15 s covers the 3.5 s run-in plus the first move of at most 1.6 s. No tap is made,
            // so resultList stays empty.
            Match();
            // The run-in ends 3.5 s after the load with the first random move, which lasts at most
            // 1.6 s; only its completion callback starts the next one.
            Wait(5.15f);
            Assert.Empty(gm.resultList);
            Transform runner = gm.activePlayer.transform;
            float path = 0f;
            Vector3 last = runner.position;
            // Sums the distance the runner moves over 1.5 s, stopping early if a result appears.
            // More than 0.2 shows a second move began after the first.
            Until(() =>
            {
                path += Vector3.Distance(last, runner.position);
                last = runner.position;
                return gm.resultList.Count > 0;
            }, 1.5f);
            Assert.True(path > 0.2f, "the runner stood still after its first move: " + path);
        }

        [Fact]
        public void TheCapsuleTutorialSeenIsKeptInThePreferencesAcrossARestart()
        {
            Match(tutorialSeen: false);
            Assert.False(Pd.hasSeenCapsuleTut);
            // The first perfect hit opens the tutorial instead of counting, so perfectCount stays
            // 0.
            Assert.Equal(HitResult.perfect, TapAt(-0.12f, 0.12f));
            Assert.True(Until(() => gm.pnlCapsuleTut.activeSelf, 5f));
            Assert.Equal(0, gm.perfectCount);
            // Closing the tutorial resumes time and stores the seen flag. The restart shows it
            // kept both in PlayerPrefs and in Pd.
            Host.Click("GameMgr.CapsuleTutorialClose");
            Assert.False(gm.pnlCapsuleTut.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Restart();
            Assert.Equal(1, PlayerPrefs.GetInt("HasSeenCapsuleTut"));
            Assert.True(Pd.hasSeenCapsuleTut);
        }
    }
}
