/*
 * Builds the match scene in code. NewPlayScene creates the scrolling ground and stands, the
 * GameMgr object, cameras, runners, ball, posts, node, targets, sky and ground props and
 * particles, then passes GameMgr to NewPlayCanvas for the HUD and popups. Each object is made
 * through the Kit helpers Obj, Ui, Add and Prefab. Its components are stored straight into
 * GameMgr, or into the component that uses them, right after the object exists. Small NewPlay
 * helpers build repeated shapes such as runners, targets, texts, localized labels, buttons and
 * spots. Some fields are set through Set or Size with the field name as a string, which a rename
 * of that field does not update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    internal static partial class Scenes
    {
        /// <summary>
        /// The match: GameMgr with the runners, targets and node, the cameras, the moving pitch with
        /// its crowd, sky and stadium objects, the HUD, the pause, half-time and result popups, the
        /// souvenir capsule and the ad board.
        /// </summary>
        private static void NewPlayScene()
        {
            // The pitch that scrolls under the runners; ground and audience are what it carries.
            GameObject moverGo = Obj("BackgroundMover");
            // The mover is created before the ground and audience exist. Its fields are filled
            // once GameMgr has been made.
            BackgroundMover mover = Add<BackgroundMover>(moverGo);

            GameObject ground = Obj("Ground");
            for (int i = 0; i < 2; i++)
            {
                // Two fields sit 45 units apart along z, at local z 0 and 45. Each is tagged FIELD
                // and has its own Renderer and StadiumObjects.
                GameObject field = Obj("Field " + i, ground.transform, "FIELD");
                field.transform.localPosition = new Vector3(0f, 0f, 45f * i);
                Add<Renderer>(field);
                Add<StadiumObjects>(field);
            }

            GameObject audience = Obj("Audience");
            List<AudienceAnim> fans = new List<AudienceAnim>();
            for (int i = 0; i < 2; i++)
            {
                GameObject stand = Obj("Stand " + i, audience.transform, "AUDIENCE");
                // The stands sit at local z 0 and 25, and each stand's fans are placed in that
                // stand's local space.
                stand.transform.localPosition = new Vector3(0f, 0f, 25f * i);
                Add<StadiumObjects>(stand);
                for (int j = 0; j < 4; j++)
                {
                    GameObject fan = Obj("Fan " + j, stand.transform);
                    // Integer j % 2 and j / 2 make fans alternate in x and rise one step every
                    // second fan. For example, j 0 gives (-6, 1, 0), j 1 gives (-7, 1, 6), j 2
                    // gives (-6, 2, 12) and j 3 gives (-7, 2, 18).
                    fan.transform.localPosition = new Vector3(-6f - j % 2, 1f + j / 2, 6f * j);
                    Add<SpriteRenderer>(fan);
                    // Each fan's AudienceAnim is collected, eight in all across the two stands,
                    // for AudienceMgr below.
                    fans.Add(Add<AudienceAnim>(fan));
                }
            }

            GameObject adPanelsGo = Obj("AdPanels", audience.transform);
            AdPanels adPanels = Add<AdPanels>(adPanelsGo);
            // The array is sized before the loop, and each of its four slots is filled by the
            // matching iteration.
            adPanels.adPanels = new Renderer[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject panel = Obj("Panel " + i, adPanelsGo.transform);
                // The panels sit at x -5 and y 0.5, six units apart: z 0, 6, 12 and 18 in the
                // AdPanels object's space.
                panel.transform.localPosition = new Vector3(-5f, 0.5f, 6f * i);
                adPanels.adPanels[i] = Add<Renderer>(panel);
            }
            // Each of the four language ad arrays gets the same size, 4, as adPanels.
            foreach (string f in new[] { "normalAds", "chineseADs", "koreanAds", "russianAds" }) Size(adPanels, f, 4);

            // The match controller, with the crowd manager and the field gizmos on the same object.
            GameObject gmGo = Obj("GameMgr", null, "GAMEMGR");
            GameMgr gm = Add<GameMgr>(gmGo);
            AudienceMgr audMgr = Add<AudienceMgr>(gmGo);
            // ToArray copies the list, so a fan added to the list later would not reach
            // AudienceMgr.
            audMgr.anims = fans.ToArray();
            Add<GizmoMgr>(gmGo);

            // The mover and GameMgr point at each other, and the ground and audience roots are
            // handed over as transforms, not GameObjects.
            mover.gameMgr = gm;
            mover.ground = ground.transform;
            mover.audience = audience.transform;
            gm.mover = mover;

            // Cameras: the main one is driven by CamMgr's matrix; the sub camera copies it.
            GameObject camGo = Obj("Main Camera", null, "MainCamera");
            Add<Camera>(camGo);
            CamMgr camMgr = Add<CamMgr>(camGo);
            camMgr.gameMgr = gm;
            camMgr.moveDelay = 0.5f;
            camMgr.shootDelay = 0.5f;
            // GameMgr keeps the CamMgr component rather than the Camera, and CamMgr already points
            // back at GameMgr.
            gm.gameCam = camMgr;

            GameObject subCamGo = Obj("Sub Camera");
            SubCam subCam = Add<SubCam>(subCamGo);
            subCam.mainCamera = camMgr;
            // SubCam gets the main CamMgr as well as the Camera on its own object.
            subCam.subCamera = Add<Camera>(subCamGo);

            GameObject flyingCamGo = Obj("FlyingCam");
            // The flying camera starts at world position (0, 12, 60) with its plane state already
            // set to flying.
            flyingCamGo.transform.position = new Vector3(0f, 12f, 60f);
            Add<FlyingCam>(flyingCamGo).planeState = FlyingCam.PlaneState.flying;

            // Spots the ceremonies, shots and waiting runners use.
            GameObject vip = Obj("VIPositions");
            // The spots are children of VIPositions, and GameMgr receives only the parent
            // transform.
            NewPlaySpots(vip.transform);
            gm.VIPositions = vip.transform;

            // The teams: 11 runners each, the last one the keeper.
            GameObject playerBundle = Obj("Players", null, "PLAYERBUNDLE");
            GameObject enemyBundle = Obj("Enemies", null, "ENEMYBUNDLE");
            for (int i = 0; i < 11; i++)
            {
                // Players stand at local z -17 and enemies at z 0 under their bundles. Because of
                // the ENEMY tag, NewPlayRunner also turns each enemy 180 degrees about y. The 22
                // team runners are not stored in any field here.
                NewPlayRunner("Player " + (i + 1), playerBundle.transform, "PLAYER", new Vector3(0f, 0f, -17f));
                NewPlayRunner("Enemy " + (i + 1), enemyBundle.transform, "ENEMY", new Vector3(0f, 0f, 0f));
            }
            // The dummy has no parent and stands at z -24, behind the players. It is the only
            // runner kept in a GameMgr field.
            gm.dummyPlayer = NewPlayRunner("Dummy", null, "DUMMY", new Vector3(0f, 0f, -24f));

            // The loose ball: child 0 the fire trail, child 1 the model Ball.SetBall replaces.
            GameObject ball = Obj("VacantBall");
            ball.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            // Creating WildFire before Model is what makes WildFire child 0 and Model child 1, so
            // these two Obj calls must stay in this order.
            GameObject wildFire = Obj("WildFire", ball.transform, null, false);
            Add<ParticleSystem>(wildFire);
            Add<Renderer>(Obj("Model", ball.transform));
            // Ball is added only after both of its children exist.
            Add<Ball>(ball);
            gm.vacantBall = ball;

            GameObject playerPost = Obj("PlayerGoalPost");
            Add<Renderer>(playerPost);
            GameObject enemyPost = Obj("EnemyGoalPost");
            Add<Renderer>(enemyPost);
            // Each post is stored twice: in GameMgr as a GameObject and in the mover as a
            // Transform.
            gm.playerGoalPost = playerPost;
            gm.enemyGoalPost = enemyPost;
            mover.playerPost = playerPost.transform;
            mover.enemyPost = enemyPost.transform;

            // The touch marker the runner carries; its strip's material is faded by the scripts.
            GameObject nodeGo = Obj("Node");
            // The node starts at z -16, midway between nodeBotPosition -16.5 and nodeTopPosition
            // -15.5 set below. That is also the z of playerStandingPos.
            nodeGo.transform.position = new Vector3(0f, 0f, -16f);
            GameObject strip = Obj("Strip", nodeGo.transform);
            strip.transform.localScale = new Vector3(1f, 0.05f, 1f);
            // The strip is flattened to 0.05 in y, and its Renderer gets a new Material named
            // NodeMat as its shared material.
            Add<Renderer>(strip).sharedMaterial = new Material { name = "NodeMat" };
            Node node = Add<Node>(nodeGo);
            node.blinkingInterval = 0.05f;
            gm.node = node;

            // Targets: the pooled prefab, the copy shown at a hit, and the end-of-chain marker.
            gm.targetPrefab = NewPlayTarget("Target", false);
            // Both prefabs come from NewPlayTarget, and only the copy gets a Txt_Result text.
            gm.copyTargetPrefab = NewPlayTarget("CopyTarget", true);
            GameObject nullGo = Obj("NullTarget");
            // The null target is a scene object, not a prefab, placed far along z at 1000. Like
            // the prefabs it has a targetEffects child and the same perfect, good and width
            // values.
            nullGo.transform.position = new Vector3(0f, 0f, 1000f);
            Obj("targetEffects", nullGo.transform);
            gm.nullTarget = Add<Target>(nullGo);
            NewPlayTargetValues(gm.nullTarget);

            // Shadows on the ground under every runner and the ball.
            GameObject shadows = Obj("Shadows");
            GameObject shadow = Obj("Shadow");
            Add<Renderer>(shadow);
            Add<Shadow>(shadow);
            // Only the empty Shadows root and the shadow prefab are stored; no shadow instances
            // are made here.
            gm.shadows = shadows.transform;
            gm.shadowPrefab = Prefab(shadow);

            // Objects that ride on the scrolling ground: referees, sky objects, chickens, centre line.
            gm.referees = new Referee[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject referee = Obj("Referee " + (i + 1), ground.transform);
                // Referees are parented to the ground but placed by world position rather than
                // localPosition: x 2, 2.5 and 3 at z 1. Their sprites start disabled.
                referee.transform.position = new Vector3(2f + i * 0.5f, 0f, 1f);
                Add<SpriteRenderer>(referee).enabled = false;
                gm.referees[i] = Add<Referee>(referee);
            }

            GameObject sky = Obj("Sky", ground.transform);
            gm.flyingObjects = new FlyingObject[6];
            gm.flyingObjects[0] = NewPlayFlying<Balloons>("Balloons", sky.transform, 3, false);
            // BigBalloon also gets GameMgr, through a cast of this array slot on the next line.
            gm.flyingObjects[1] = NewPlayFlying<BigBalloon>("BigBalloon", sky.transform, 1, false);
            ((BigBalloon)gm.flyingObjects[1]).gameMgr = gm;
            gm.flyingObjects[2] = NewPlayFlying<Drone>("Drone", sky.transform, 1, false);
            gm.flyingObjects[4] = NewPlayFlying<Birds>("Birds", sky.transform, 3, true);
            gm.whiteDrone = NewPlayFlying<Drone>("WhiteDrone", sky.transform, 1, false);
            gm.threeBirds = NewPlayFlying<Birds>("ThreeBirds", sky.transform, 3, true);
            // The array ends up as Balloons, BigBalloon, Drone, WhiteDrone, Birds, ThreeBirds.
            // Slots 3 and 5 are filled from whiteDrone and threeBirds, so the array and those two
            // fields hold the same components. Both birds entries pass animated true, so their
            // parts get disabled Animators.
            gm.flyingObjects[3] = gm.whiteDrone;
            gm.flyingObjects[5] = gm.threeBirds;
            // The two special balloons are Balloons components kept outside flyingObjects. Each
            // has its own Renderer and no child parts.
            GameObject special1 = Obj("SpecialBalloon1", sky.transform);
            Add<Renderer>(special1);
            gm.specialBalloon1 = Add<Balloons>(special1);
            GameObject special2 = Obj("SpecialBalloon2", sky.transform);
            Add<Renderer>(special2);
            gm.specialBalloon2 = Add<Balloons>(special2);
            GameObject cloudsGo = Obj("Clouds", sky.transform);
            // Clouds is added only after its two Cloud children exist.
            for (int i = 0; i < 2; i++) Add<SpriteRenderer>(Obj("Cloud " + i, cloudsGo.transform));
            gm.clouds = Add<Clouds>(cloudsGo);

            GameObject chickensGo = Obj("Chickens", ground.transform);
            Chickens chickens = Add<Chickens>(chickensGo);
            // The array is sized 4 and each slot gets the Animator of one chicken.
            chickens.chickenAnims = new Animator[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject chicken = Obj("Chicken " + i, chickensGo.transform);
                Add<SpriteRenderer>(chicken);
                chickens.chickenAnims[i] = Add<Animator>(chicken);
            }
            gm.chickens = chickens;

            GameObject centerLine = Obj("CenterLine", ground.transform);
            // This is a world position again: y 0.01 lifts the line just above y 0, at z -25. Both
            // line sprites start disabled, and the component is stored in centerCircle.
            centerLine.transform.position = new Vector3(0f, 0.01f, -25f);
            for (int i = 0; i < 2; i++) Add<SpriteRenderer>(Obj("Line " + i, centerLine.transform)).enabled = false;
            gm.centerCircle = Add<CenterLine>(centerLine);

            // Effects the hits, goals and rewards play.
            GameObject particles = Obj("Particles");
            gm.coinBursts = new List<ParticleSystem>();
            // Four coin bursts are made with loop off and duration 1.5, each also carrying a
            // CoinBurstParticle. GameMgr keeps their ParticleSystems in a list.
            for (int i = 0; i < 4; i++)
            {
                GameObject burst = Obj("CoinBurst " + i, particles.transform);
                ParticleSystem ps = Add<ParticleSystem>(burst);
                ps.loop = false;
                ps.duration = 1.5f;
                Add<ParticleSystemRenderer>(burst);
                Add<CoinBurstParticle>(burst);
                gm.coinBursts.Add(ps);
            }
            // Each single effect is one child of Particles, built by NewPlayParticle.
            gm.capsuleDrop = NewPlayParticle("CapsuleDrop", particles.transform);
            gm.goalSmoke = NewPlayParticle("GoalSmoke", particles.transform);
            gm.goalConfetti = NewPlayParticle("GoalConfetti", particles.transform);
            gm.explosion = NewPlayParticle("Explosion", particles.transform);
            gm.pushAura = NewPlayParticle("PushAura", particles.transform);
            gm.bounceExp = NewPlayParticle("BounceExp", particles.transform);
            gm.coinFlair = NewPlayParticle("CoinFlair", particles.transform);
            gm.capsuleFlair = NewPlayParticle("CapsuleFlair", particles.transform);
            gm.confettiParticle = NewPlayParticle("Confetti", particles.transform);
            Size(gm, "coinMats", 2);
            Size(gm, "capsuleMats", 3);
            GameObject whiteout = Obj("CapsuleWhiteout");
            gm.capsuleWhiteout = Add<SpriteRenderer>(whiteout);
            // The whiteout starts white with alpha 0, so it is invisible until its alpha is
            // raised.
            gm.capsuleWhiteout.color = new Color(1f, 1f, 1f, 0f);

            // Explosions over the stands.
            GameObject testGo = Obj("Test");
            Add<Animator>(testGo);
            Test test = Add<Test>(testGo);
            GameObject boom = Obj("Boom");
            Add<ParticleSystem>(boom);
            test.boomPrefab = Prefab(boom);
            GameObject fire = Obj("Fire");
            Add<ParticleSystem>(fire);
            test.firePrefab = Prefab(fire);
            // The four border spots lie on a plane at z 20 under the Test object. Top is at y 9
            // and bottom at y 5. Left is at x -6 and right at x 6, both at y 7, midway between top
            // and bottom.
            test.borderTop = NewPlaySpot(testGo.transform, "BorderTop", new Vector3(0f, 9f, 20f));
            test.borderBottom = NewPlaySpot(testGo.transform, "BorderBottom", new Vector3(0f, 5f, 20f));
            test.borderLeft = NewPlaySpot(testGo.transform, "BorderLeft", new Vector3(-6f, 7f, 20f));
            test.borderRight = NewPlaySpot(testGo.transform, "BorderRight", new Vector3(6f, 7f, 20f));

            // Inspector numbers: node range, camera pivots, target spacing and bands, speeds.
            gm.isControllable = true;
            // shootPerfect 1 and shootGood 2 below equal the perfect and good values
            // NewPlayTargetValues gives each Target.
            gm.defaultTimeScale = 1f;
            gm.totalPlayTime = 90f;
            // The node range spans one unit, from -16.5 to -15.5, centred on the node's start z of
            // -16.
            gm.nodeBotPosition = -16.5f;
            gm.nodeTopPosition = -15.5f;
            gm.nodeMoveTimePivot = 1.2f;
            gm.nodeMoveTimeRange = 0.4f;
            gm.nodeToggleTime = 0.3f;
            gm.playerMoveTimePivot = 1.2f;
            gm.playerMoveTimeRange = 0.4f;
            gm.targetThresholdDistance = 3f;
            gm.denseDistancePivot = 0.8f;
            gm.denseDistanceRange = 0.1f;
            gm.farDistancePivot = 3.5f;
            gm.farDistanceRange = 0.3f;
            gm.namedTimeDelay = 1f;
            gm.shootPerfect = 1f;
            gm.shootGood = 2f;
            gm.cameraDetectionPivot = 0f;
            gm.zoomInPivot = -15f;
            gm.shootZoomInPivot = -12f;
            gm.fastCameraSpeed = 20f;
            gm.slowCameraSpeed = 10f;
            Size(gm, "groundTextures", 3);

            // The canvas is built last, once GameMgr already holds its scene references.
            NewPlayCanvas(gm);
        }

        /// <summary>The HUD and every popup GameMgr opens, under the "Canvas" it looks up.</summary>
        private static void NewPlayCanvas(GameMgr gm)
        {
            GameObject canvas = Ui("Canvas", null);
            Add<Canvas>(canvas);
            Transform c = canvas.transform;

            // Scoreboard: logos, number boxes with their covers and skulls, faces, scores, runners left.
            GameObject board = Ui("Scoreboard", c);
            gm.scoreboardAnim = Add<Animator>(board);
            gm.scoreboard = board;
            // These four images are created but not stored, so only their names under Scoreboard
            // identify them.
            foreach (string n in new[] { "Img_PlayerLogo", "Img_EnemyLogo", "Img_PlayerNumberBox", "Img_EnemyNumberBox" })
                NewPlayImage(n, board.transform);
            gm.scoreboardPlayerBoxCover = NewPlayImage("Img_PlayerBoxCover", board.transform);
            gm.scoreboardEnemyBoxCover = NewPlayImage("Img_EnemyBoxCover", board.transform);
            gm.playerSkull = NewPlayImage("Img_PlayerSkull", board.transform);
            gm.enemySkull = NewPlayImage("Img_EnemySkull", board.transform);
            gm.scoreboardPlayerFace = NewPlayImage("Img_PlayerFace", board.transform);
            gm.scoreboardEnemyFace = NewPlayImage("Img_EnemyFace", board.transform);
            // Both scores start at "0" and both runners-left counts at "10". The time text starts
            // empty through NewPlayText's default.
            gm.playerScore = NewPlayText("Txt_PlayerScore", board.transform, "0");
            gm.enemyScore = NewPlayText("Txt_EnemyScore", board.transform, "0");
            gm.playerRunnerNum = NewPlayText("Txt_PlayerRunnerNum", board.transform, "10");
            gm.enemyRunnerNum = NewPlayText("Txt_EnemyRunnerNum", board.transform, "10");
            gm.timeLeft = NewPlayText("Txt_Time", board.transform);

            // Energy bar.
            GameObject energy = Ui("EnergyBar", c);
            gm.energyBarAnim = Add<Animator>(energy);
            gm.fatigueLeft = NewPlayImage("Img_Energy", energy.transform);
            gm.fatigueText = NewPlayText("Txt_Energy", energy.transform);
            // Txt_Energy gets its own Animator, separate from the EnergyBar one.
            Add<Animator>(gm.fatigueText.gameObject);
            gm.chanceBonusText = NewPlayText("Txt_ChanceBonus", energy.transform);

            // Coins and capsules picked up in this match.
            gm.coinInThisGame = NewPlayText("Txt_CoinInThisGame", c, "0");
            gm.coinImage = NewPlayImage("Img_Coin", c);
            gm.capsuleInThisGame = NewPlayText("Txt_CapsuleInThisGame", c, "0");
            gm.capsuleImage = NewPlayImage("Img_Capsule", c);

            // Sports coin counter and the souvenir windows (frozen until closed).
            GameObject indicator = Ui("SportsCoinIndicator", c);
            gm.sportsCoinIndicatorAnim = Add<Animator>(indicator);
            gm.sportsCoinImage = NewPlayImage("Img_SportsCoin", indicator.transform);
            gm.sportsCoinPriceText = NewPlayText("Txt_SportsCoinPrice", indicator.transform);
            gm.perfectNumberText = NewPlayText("Txt_PerfectNumber", indicator.transform, "0/15");
            // Both acquire windows get an Animator and an AnimationEventFlag, and Ui is called
            // with false as its third argument, the slot NewPlayLabel fills with its active flag.
            // Their texts are named children that are not stored here.
            GameObject coinWindow = Ui("SportsCoinAcquire", c, false);
            gm.sportsCoinAcquireAnim = Add<Animator>(coinWindow);
            Add<AnimationEventFlag>(coinWindow);
            NewPlayText("Souvenir Price", coinWindow.transform);
            GameObject secretWindow = Ui("SecretAcquire", c, false);
            gm.secretAcquireAnim = Add<Animator>(secretWindow);
            Add<AnimationEventFlag>(secretWindow);
            NewPlayImage("Coin Image", secretWindow.transform);
            foreach (string n in new[] { "Souvenir Rarity", "Souvenir Description", "Team Spirit", "Souvenir Price" })
                NewPlayText(n, secretWindow.transform);

            // Hit reactions and messages.
            GameObject react = Ui("React", c);
            gm.reactAnim = Add<Animator>(react);
            gm.reactImageTop = NewPlayImage("Img_ReactTop", react.transform);
            gm.reactImageBot = NewPlayImage("Img_ReactBot", react.transform);
            GameObject targetResult = Ui("TargetResult", c);
            gm.targetResultAnim = Add<Animator>(targetResult);
            gm.targetResultTxt = NewPlayText("Txt_TargetResult", targetResult.transform);
            gm.targetResultImage = NewPlayText("Txt_TargetResultWord", targetResult.transform);
            gm.phaseMessage = NewPlayMessage("PhaseMessage", c);
            gm.goalMessage = NewPlayMessage("GoalMessage", c);
            // goalText and missedText are localized labels started with active false. blockedText
            // is a plain Text turned off by hand, because NewPlayText has no active parameter.
            gm.goalText = NewPlayLabel("Txt_Goal", c, "goal", false);
            gm.blockedText = NewPlayText("Txt_Blocked", c, "BLOCKED");
            gm.blockedText.gameObject.SetActive(false);
            gm.missedText = NewPlayLabel("Txt_Missed", c, "missed", false);

            // Screen covers and transitions.
            GameObject white = Ui("WhiteOut", c);
            Add<Image>(white);
            gm.whiteOut = Add<Animator>(white);
            gm.transitionWipe = Add<Animator>(Ui("TransitionWipe", c));
            // fadeScreen and blackMask are set through Set by name, unlike the fields assigned
            // directly around them.
            Set(gm, "fadeScreen", NewPlayImage("Img_FadeScreen", c));
            Set(gm, "blackMask", Ui("BlackMask", c, false));

            GameObject buttons = Ui("Buttons", c);
            // Both buttons are stored as GameObjects. Quit is made with false as Ui's third
            // argument and labelled with the localized key quit.
            gm.pauseBtn = Ui("Btn_Pause", buttons.transform);
            Add<Button>(gm.pauseBtn);
            gm.quitBtn = Ui("Btn_Quit", buttons.transform, false);
            Add<Button>(gm.quitBtn);
            NewPlayLabel("Text", gm.quitBtn.transform, "quit");

            // Pause panel (looked up by GameMgr as Canvas/Pnl_Pause).
            GameObject pause = Ui("Pnl_Pause", c, false);
            NewPlayLabel("Txt_Title", pause.transform, "pause");
            // Resume and Quit get no listener here, and the panel is not stored in any field.
            NewPlayButton("Btn_Resume", pause.transform, "resume");
            NewPlayButton("Btn_Quit", pause.transform, "quit");

            // First perfect hit: the capsule tutorial with its two windows.
            GameObject capsuleTut = Ui("Pnl_CapsuleTut", c, false);
            gm.pnlCapsuleTut = capsuleTut;
            GameObject window1 = Ui("Window 1", capsuleTut.transform);
            GameObject window2 = Ui("Window 2", capsuleTut.transform);
            Animator anim1 = Add<Animator>(window1), anim2 = Add<Animator>(window2);
            NewPlayLabel("Text", window1.transform, "capsule");
            NewPlayLabel("Text", window2.transform, "tutorial3");
            // The two windows point at each other: window 1's next animator is window 2's, and
            // window 2's next is window 1's, forming a two-step cycle.
            TutorialWindow tut1 = Add<TutorialWindow>(window1);
            Set(tut1, "windowAnim", anim1);
            Set(tut1, "nextWindowAnim", anim2);
            TutorialWindow tut2 = Add<TutorialWindow>(window2);
            Set(tut2, "windowAnim", anim2);
            Set(tut2, "nextWindowAnim", anim1);
            // Btn_Close sits on the tutorial panel itself, not inside either window.
            NewPlayButton("Btn_Close", capsuleTut.transform, "close");

            // Half-time, game over and the recess backdrop.
            GameObject halftime = Ui("HalftimeTransition", c, false);
            // Only the half-time root is stored. Its Continue and FullPower buttons are not kept
            // in any field here.
            NewPlayLabel("Txt_Title", halftime.transform, "halftime");
            NewPlayButton("Btn_Continue", halftime.transform, "play");
            NewPlayButton("Btn_FullPower", halftime.transform, "fullpower");
            gm.halftimeTransition = halftime;
            GameObject gameover = Ui("GameoverTransition", c, false);
            // For game over, both the root and its Animator are stored.
            gm.gameoverTransitionAnim = Add<Animator>(gameover);
            gm.gameoverTransition = gameover;
            gm.recession = Ui("Recession", c, false);

            // Results: the shared part and the win, lose and draw popups under one animated panel.
            GameObject result = Ui("Pnl_Result", c);
            Add<Animator>(result);
            // The shared part and all three popups are children of Pnl_Result, are made with false
            // as Ui's third argument, and are stored through Set by name.
            GameObject shared = Ui("Popup_Shared", result.transform, false);
            NewPlayImage("Img_PlayerLogo", shared.transform);
            NewPlayImage("Img_EnemyLogo", shared.transform);
            foreach (string n in new[] { "Txt_PlayerScore", "Txt_EnemyScore", "Txt_FinalScore", "Txt_GainedCoins", "Txt_YouJustReceived", "Txt_PlayerTeamName", "Txt_EnemyTeamName" })
                NewPlayText(n, shared.transform);
            Set(gm, "resultPopupShared", shared);

            GameObject win = Ui("Popup_Win", result.transform, false);
            NewPlayLabel("Txt_Title", win.transform, "win");
            NewPlayButton("Btn_Double", win.transform, "doublereward");
            NewPlayButton("Btn_Share", win.transform, "share");
            // Win has two button groups, with and without capsule. Both are made with false,
            // stored separately, and each has its own Btn_Back.
            GameObject withCapsule = Ui("Btns_WithCapsule", win.transform, false);
            NewPlayButton("Btn_Next", withCapsule.transform, "next");
            NewPlayButton("Btn_Back", withCapsule.transform, "back");
            GameObject withoutCapsule = Ui("Btns_WithoutCapsule", win.transform, false);
            NewPlayButton("Btn_Back", withoutCapsule.transform, "back");
            // Stars is added to Pnl_Result while its five images are children of Popup_Win. The
            // array is sized 5 and filled in the loop.
            Stars stars = Add<Stars>(result);
            stars.stars = new Image[5];
            for (int i = 0; i < 5; i++) stars.stars[i] = NewPlayImage("Img_Star " + i, win.transform);
            gm.star = stars;
            Set(gm, "resultPopupWin", win);
            Set(gm, "resultPopupWinBtnWithCapsule", withCapsule);
            Set(gm, "resultPopupWinBtnWithoutCapsule", withoutCapsule);

            GameObject lose = Ui("Popup_Lose", result.transform, false);
            NewPlayLabel("Txt_Title", lose.transform, "lose");
            // Lose and draw each offer an ad variant and a coin variant of the same localized key:
            // replay and extratime.
            NewPlayButton("Btn_ReplayAd", lose.transform, "replay");
            NewPlayButton("Btn_ReplayCoins", lose.transform, "replay");
            NewPlayButton("Btn_Back", lose.transform, "back");
            Set(gm, "resultPopupLose", lose);

            GameObject draw = Ui("Popup_Draw", result.transform, false);
            NewPlayLabel("Txt_Title", draw.transform, "draw");
            NewPlayButton("Btn_ContinueAd", draw.transform, "extratime");
            NewPlayButton("Btn_ContinueCoins", draw.transform, "extratime");
            NewPlayButton("Btn_Back", draw.transform, "back");
            Set(gm, "resultPopupDraw", draw);

            // The souvenir capsule after a win.
            Set(gm, "background", NewPlayImage("Img_CapsuleBackground", c));
            // Both the background and the touch text are set by name. The capsule's Animator is
            // disabled right after it is added, and Capsule shares its object.
            Set(gm, "capsuleTouchText", NewPlayLabel("Txt_CapsuleTouch", c, "tapcapsule"));
            GameObject capsule = Ui("SouvenirCapsule", c);
            gm.souvenirCapsule = Add<Animator>(capsule);
            gm.souvenirCapsule.enabled = false;
            Add<Capsule>(capsule);
            // The capsule-open UI and the ad board are stored as their components, not as their
            // root objects.
            gm.capsuleUI = NewPlayCapsuleUI(c);

            // The ad board after a match.
            gm.adBoard = NewPlayAdBoard(c);
        }

        /// <summary>UICapsuleOpen with its 12 loot slots and the featured souvenir (shown after the capsule opens).</summary>
        private static UICapsuleOpen NewPlayCapsuleUI(Transform c)
        {
            GameObject panel = Ui("Pnl_CapsuleOpen", c, false);
            GameObject list = Ui("LootList", panel.transform);
            GameObject selected = Ui("Selected", panel.transform);
            // The focus portrait's frame is a child image, while each slot's frame is the Image on
            // the slot itself.
            Image selectedFrame = NewPlayImage("Frame", selected.transform);
            NewPlayImage("Portrait", selected.transform);
            NewPlayText("Number", selected.transform);
            SouvenirPortrait focus = Add<SouvenirPortrait>(selected);
            focus.isFocus = true;
            focus.frame = selectedFrame;

            UICapsuleOpen ui = Add<UICapsuleOpen>(panel);
            // Twelve slots are appended to ui.lootList. This relies on lootList already being a
            // list once UICapsuleOpen is added, since nothing here creates it.
            for (int i = 0; i < 12; i++)
            {
                GameObject slot = Ui("Slot " + i, list.transform);
                Image frame = Add<Image>(slot);
                NewPlayImage("Portrait", slot.transform);
                NewPlayText("Number", slot.transform);
                SouvenirPortrait portrait = Add<SouvenirPortrait>(slot);
                portrait.frame = frame;
                ui.lootList.Add(portrait);
            }
            ui.selectedSouvenir = focus;
            ui.selectedName = NewPlayText("Txt_SelectedName", panel.transform);
            ui.selectedRarity = NewPlayText("Txt_SelectedRarity", panel.transform);
            ui.selectedPrice = NewPlayText("Txt_SelectedPrice", panel.transform);
            ui.haloAnim = Add<Animator>(Ui("Halo", panel.transform));
            // There are five weights, summing to 100 (50 + 30 + 14 + 5 + 1).
            ui.lootProbability = new[] { 50, 30, 14, 5, 1 };
            // Btn_Lobby gets no listener here.
            NewPlayButton("Btn_Lobby", panel.transform, "next");
            return ui;
        }

        /// <summary>AdBoard with five AdBlockCards (children named as the cards look them up) and the prize panel.</summary>
        private static AdBoard NewPlayAdBoard(Transform c)
        {
            GameObject boardGo = Ui("AdBoard", c);
            GameObject panel = Ui("Pnl_AdBoard", boardGo.transform);
            GameObject acquire = Ui("Pnl_Acquire", boardGo.transform);
            AdBoard board = Add<AdBoard>(boardGo);
            board.adBoardPanel = panel;
            board.acquirePanel = acquire;
            // The array is sized 5 and each slot gets the AdBlockCard of one card. Each card's buy
            // and ad buttons are made with false and carry their own Image, Button and Text child.
            board.adBlockCards = new AdBlockCard[5];
            for (int i = 0; i < 5; i++)
            {
                GameObject card = Ui("Card " + i, panel.transform);
                NewPlayImage("Background", card.transform);
                GameObject frame = Ui("Product Frame", card.transform);
                NewPlayImage("Product Picture", frame.transform);
                NewPlayText("Brand Name", card.transform);
                NewPlayText("Product Name", card.transform);
                GameObject ability = Ui("Cleat Ability", card.transform);
                NewPlayText("Text", ability.transform);
                GameObject buy = Ui("Buy Button", card.transform, false);
                Add<Image>(buy);
                Add<Button>(buy);
                NewPlayText("Text", buy.transform);
                GameObject ad = Ui("Ad Button", card.transform, false);
                Add<Image>(ad);
                Add<Button>(ad);
                // Only the ad button's text is a localized label (free); the buy button's text
                // starts empty.
                NewPlayLabel("Text", ad.transform, "free");
                board.adBlockCards[i] = Add<AdBlockCard>(card);
            }
            NewPlayButton("Btn_Lobby", panel.transform, "back");
            // The prize panel's parts are stored straight on AdBoard. cleatEffect is the Cleat
            // Effect object and productEffect is its Text child.
            board.productImage = NewPlayImage("Img_Product", acquire.transform);
            board.brandName = NewPlayText("Txt_Brand", acquire.transform);
            board.productName = NewPlayText("Txt_Product", acquire.transform);
            GameObject effect = Ui("Cleat Effect", acquire.transform);
            board.productEffect = NewPlayText("Text", effect.transform);
            board.cleatEffect = effect;
            // No script closes the prize panel: the scene's claim button hides it.
            NewPlayButton("Btn_Claim", acquire.transform, "claim").GetComponent<Button>().onClick.AddListener(() => acquire.SetActive(false));
            return board;
        }

        /// <summary>A runner: animator, model parts the scripts reach (ball holder, feet, hair, body), dust and buff effects.</summary>
        private static Player NewPlayRunner(string name, Transform parent, string tag, Vector3 position)
        {
            GameObject go = Obj(name, parent, tag);
            go.transform.localPosition = position;
            // Runners are scaled to 0.4, the same as the loose ball.
            go.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            // Only the ENEMY tag turns the runner 180 degrees about y; players and the dummy are
            // not rotated here.
            if (tag == "ENEMY") go.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            Add<Animator>(go);
            GameObject main = Obj("Main_01", go.transform);
            // Ball_01 and both feet are children of Main_01, with Ball_01 at local (0, 0.3, 1.2).
            // Body, Hair, Smoke and Buff are direct children of the runner.
            GameObject ballHolder = Obj("Ball_01", main.transform);
            ballHolder.transform.localPosition = new Vector3(0f, 0.3f, 1.2f);
            Transform footL = Obj("Foot_L", main.transform).transform;
            Transform footR = Obj("Foot_R", main.transform).transform;
            Add<Renderer>(Obj("Body", go.transform));
            Renderer hair = Add<Renderer>(Obj("Hair", go.transform));
            ParticleSystem smoke = Add<ParticleSystem>(Obj("Smoke", go.transform));
            ParticleSystem buff = Add<ParticleSystem>(Obj("Buff", go.transform));
            Player player = Add<Player>(go);
            player.hairRenderer = hair;
            player.smokeParticle = smoke;
            player.buffParticle = buff;
            // The foot transforms are set by name through Set, while hair, smoke and buff are
            // assigned directly.
            Set(player, "shoesLeftFoot", footL);
            Set(player, "shoesRightFoot", footR);
            return player;
        }

        /// <summary>A target prefab: animated root, four effect renderers under "targetEffects", and for the copy the result label.</summary>
        private static GameObject NewPlayTarget(string name, bool copy)
        {
            GameObject go = Obj(name);
            Add<Animator>(go);
            GameObject effects = Obj("targetEffects", go.transform);
            // Four effect sprites are made under targetEffects, the same child name the null
            // target gets.
            for (int i = 0; i < 4; i++) Add<SpriteRenderer>(Obj("Effect " + i, effects.transform));
            if (copy) NewPlayText("Txt_Result", go.transform);
            // Target is added after every child exists and gets its values before Prefab is
            // called.
            NewPlayTargetValues(Add<Target>(go));
            return Prefab(go);
        }

        /// <summary>
        /// This is shared by the two prefabs and the null target, so all three get perfect 1, good
        /// 2 and width 2.
        /// </summary>
        private static void NewPlayTargetValues(Target t)
        {
            t.perfect = 1f;
            t.good = 2f;
            t.width = 2f;
        }

        /// <summary>
        /// Each part is named from the object's name and its index, for example Birds 0 to Birds 2.
        /// Animated parts get an Animator that starts disabled, and the T component is added last,
        /// after the parts.
        /// </summary>
        private static T NewPlayFlying<T>(string name, Transform parent, int parts, bool animated) where T : FlyingObject
        {
            GameObject go = Obj(name, parent);
            for (int i = 0; i < parts; i++)
            {
                GameObject part = Obj(name + " " + i, go.transform);
                Add<Renderer>(part);
                if (animated) Add<Animator>(part).enabled = false;
            }
            return Add<T>(go);
        }

        private static ParticleSystem NewPlayParticle(string name, Transform parent)
        {
            GameObject go = Obj(name, parent);
            // Here the renderer is added before the ParticleSystem; the coin bursts in
            // NewPlayScene add them the other way round.
            Add<ParticleSystemRenderer>(go);
            return Add<ParticleSystem>(go);
        }

        /// <summary>
        /// Keeper spots stand 0.5 in front of each goal line (-20.5 before -21, -8.5 before -8), at
        /// x -1.2, 0 and 1.2. Goal spots are wider, at x ±1.6 and y 0.6, with the centre spot
        /// higher at y 0.8.
        /// </summary>
        private static void NewPlaySpots(Transform vip)
        {
            NewPlaySpot(vip, "enemySideWaitPos", new Vector3(6f, 0f, -0.5f));
            NewPlaySpot(vip, "playerSideWaitPos", new Vector3(-6f, 0f, -18f));
            NewPlaySpot(vip, "playerStandingPos", new Vector3(0f, 0f, -16f));
            NewPlaySpot(vip, "playerPostPos", new Vector3(0f, 0f, -21f));
            NewPlaySpot(vip, "playerPostWaitPos", new Vector3(0f, 0f, -40f));
            NewPlaySpot(vip, "enemyPostWaitPos", new Vector3(0f, 0f, -8f));
            NewPlaySpot(vip, "playerKeeperLeftPos", new Vector3(-1.2f, 0f, -20.5f));
            NewPlaySpot(vip, "playerKeeperCenterPos", new Vector3(0f, 0f, -20.5f));
            NewPlaySpot(vip, "playerKeeperRightPos", new Vector3(1.2f, 0f, -20.5f));
            NewPlaySpot(vip, "playerGoalLeftPos", new Vector3(-1.6f, 0.6f, -21f));
            NewPlaySpot(vip, "playerGoalCenterPos", new Vector3(0f, 0.8f, -21f));
            NewPlaySpot(vip, "playerGoalRightPos", new Vector3(1.6f, 0.6f, -21f));
            NewPlaySpot(vip, "enemyKeeperLeftPos", new Vector3(-1.2f, 0f, -8.5f));
            NewPlaySpot(vip, "enemyKeeperCenterPos", new Vector3(0f, 0f, -8.5f));
            NewPlaySpot(vip, "enemyKeeperRightPos", new Vector3(1.2f, 0f, -8.5f));
            NewPlaySpot(vip, "enemyGoalLeftPos", new Vector3(-1.6f, 0.6f, -8f));
            NewPlaySpot(vip, "enemyGoalCenterPos", new Vector3(0f, 0.8f, -8f));
            NewPlaySpot(vip, "enemyGoalRightPos", new Vector3(1.6f, 0.6f, -8f));
            NewPlaySpot(vip, "ceremonyHeroPos", new Vector3(0f, 0f, -14f));
            for (int i = 0; i < 4; i++)
                NewPlaySpot(vip, "ceremonyFriends0" + i + "Pos", new Vector3(i < 2 ? -1f : 1f, 0f, -14f + (i % 2 == 0 ? 1f : -1f)));
            for (int i = 0; i < 9; i++)
                NewPlaySpot(vip, "ceremonyExtra0" + i + "Pos", new Vector3(-3f + 0.75f * i, 0f, -12f - (i % 3)));
        }

        private static Transform NewPlaySpot(Transform parent, string name, Vector3 position)
        {
            GameObject go = Obj(name, parent);
            // The position is local, so each spot moves with its parent.
            go.transform.localPosition = position;
            return go.transform;
        }

        private static Text NewPlayText(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(Ui(name, parent));
            // With the default argument the text is empty, not null.
            t.text = text;
            return t;
        }

        /// <summary>
        /// A label whose design-time text is a Gametext key that LocalizedText swaps for the language's
        /// text. A real object (not a placeholder): it holds a Text and no TextMesh, which LocalizedText probes for.
        /// </summary>
        private static Text NewPlayLabel(string name, Transform parent, string key, bool active = true)
        {
            // active is passed on to Ui. The Text is added and given the key before LocalizedText
            // is added to the same object.
            GameObject go = Ui(name, parent, active);
            go.placeholder = false;
            Text t = Add<Text>(go);
            t.text = key;
            Add<LocalizedText>(go);
            return t;
        }

        private static GameObject NewPlayButton(string name, Transform parent, string key)
        {
            GameObject go = Ui(name, parent);
            Add<Image>(go);
            Add<Button>(go);
            // Every button's label is a localized Text child named Text. The returned object is
            // the button itself, which carries its own Image and Button.
            NewPlayLabel("Text", go.transform, key);
            return go;
        }

        private static Image NewPlayImage(string name, Transform parent)
        {
            return Add<Image>(Ui(name, parent));
        }

        /// <summary>A message that GameMgr turns on with its animator's enabled flag, then re-triggers.</summary>
        private static Animator NewPlayMessage(string name, Transform parent)
        {
            GameObject go = Ui(name, parent);
            Add<Text>(go);
            Animator anim = Add<Animator>(go);
            // The animator is disabled right after it is added, and the Text is left empty.
            anim.enabled = false;
            return anim;
        }
    }
}
