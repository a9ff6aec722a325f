/*
 * Runs one match of a tap-timing game between the player's team and an enemy team. Awake and Start
 * load both teams from PlayerData, derive target speeds, widths and hit zones, and build a chain
 * of ten field targets plus a chain of shoot targets. Each frame Update copies fakeState into
 * gameState, treats a change from lastState as entry into a new state, and lets TouchGame judge
 * taps through Call, which hands the result to the WhatTouchDoes coroutine. That coroutine
 * consumes targets, advances enemyNumber or playerNumber, switches between offense and defense,
 * and after the eleventh enemy or player moves play to shootAtk or shootDef. Shot outcomes change
 * the scores, after which GameReset, HalfTime or GameOver is chosen from continueState, the lead
 * and currentFatigue, the energy value that ModifyEnergy changes and EnergyGuage shows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Relies on the SoundMgr, PlayerData and LocalizationData singletons already existing when Awake
/// runs, because it reads from them without null checks.
/// </summary>
public class GameMgr : MonoBehaviour
{
	#region Enums
	// Continue state of the match: first half, last half, extended play
	public enum ContinueState { first, last, extended }

	// Check what type of event that will happen at current target
	public enum GamePhase { none, ordinary, seven, ten, shoot }

	/// <summary>
	/// Only none, offense, defense, shootAtk and shootDef have branches in Update and
	/// WhatTouchDoes; the other values pass through those switches without effect.
	/// </summary>
	public enum GameState { none, 														// 어떠한 상태도 아님
							offense, defense, 											// 공격/수비
							shootAtk, shootDef, 										// 슛 도전/차기
							pass, airPass, groundPass, 									// 연속 터치에서의 중간 단방향 패스
							tap,														// 연속 터치
							gameOver,													// 게임 졌을 때 
							playerCeremony, enemyCeremony								// 경기 종료 후 축하/위로
	}


	// Result of the touch act
	public enum HitResult { perfect, good, pass, miss }

	// Which team a specific event is related to
	public enum WhichTeam { player, enemy, none }



	// Enemy's attitude toward target rearrange
	public enum TeamAttitude { aggressive, defensive, neutral }

	#endregion

	delegate void listener(string type, float x, float y, float dx, float dy);
	event listener begin;
	event listener end;
	#region Flag

	public bool isTutorial;

	[Header("Team Data")]
	[SerializeField]
	string playerTeamName;
	[SerializeField]
	string enemyTeamName;
	[SerializeField]
	Sprite playerTeamLogo;
	[SerializeField]
	Sprite enemyTeamLogo;
	/// <summary>
	/// Filled in Awake from the team resources and used only to tint the scoreboard number boxes.
	/// </summary>
	Color playerTeamColor;
	Color enemyTeamColor;
	/// <summary>
	/// Both come from PlayerData in Awake. The enemy's properties set nearly every difficulty,
	/// reward and scenery value, while the player's properties only supply the energy recovered on
	/// success and the amount changed on a miss.
	/// </summary>
	Team_Properties playerTeamProperties;
	Team_Properties enemyTeamProperties;
	[SerializeField]
	Texture2D[] groundTextures;
	[SerializeField]
	Material groundMat;

	[Header("System")]
	public GameState fakeState;                                 // referring
	public GameState initialState;
	/// <summary>
	/// lastState holds the previous frame's gameState. Update compares the two, and a mismatch
	/// marks the first frame of a state, where one-time setup such as phase messages and camera
	/// changes runs.
	/// </summary>
	GameState lastState, gameState;                             // to be changed
	public GamePhase gamePhase;
	[SerializeField]
	ContinueState continueState;



	// Single target point, which is when no castable target exists
	public Target nullTarget;


	// Track the order of player/enemy
	[Range(1, 10)]
	public int playerNumber, enemyNumber;

	/// <summary>
	/// Raised by one for each capsule dropped in GrabReward and by the star count on a win, then
	/// handed to the capsule-opening animation.
	/// </summary>
	public int capsuleObtained;
	int capsuleSaved;


	// Fatigue gauge value
	public float maxFatigue, currentFatigue;

	// Goals the player/enemy have made
	public int playerTeamScore, enemyTeamScore;

	// Number of chances player currently has
	// Chance will be added only if the player has the opportunity
	public int chanceLeft;
	/// <summary>
	/// Flags for where the extra chances came from; ChanceDecrease clears the sponsor flag first,
	/// then the cleat flag.
	/// </summary>
	bool isCleatChance, isSponsorChance;


	// Number of attemps player has made in total
	public int shootAttempt;                                    // used elsewhere


	// How many time a player has missed the target consecutively
	int consecutiveMiss;

	// Number of perfect hits
	public int numOfPerfect;

	// Simple check for whether the game is paused or not
	public bool isPaused;
	/// <summary>
	/// True while a souvenir popup is open. It blocks touch judging in Update, keeps
	/// OnApplicationPause from opening the pause panel, and makes Escape close the popup instead.
	/// </summary>
	public bool isOnOtherWindow;


	// Sportscoin
	bool isSportsCoinAvailable;

	/// <summary>
	/// Allows one comeback refill per half when a success reward arrives at empty energy;
	/// ModifyEnergy clears it and HalfTime sets it again.
	/// </summary>
	bool isComebackAvailable = true;
	/// <summary>
	/// 1 normally, 1.5 after the halftime ad; multiplies the coin reward computed in GameOver.
	/// </summary>
	float rewardMultiplier = 1f;
	/// <summary>
	/// Allows one extra reset in the last half when energy runs out with the scores level; cleared
	/// once used, after which GameReset shows the revenge text.
	/// </summary>
	bool isRevengeAvailable = true;
	bool isRevengeTextVisible = true;

	#endregion

	#region Object

	// Capsule Open Animation
	public UICapsuleOpen capsuleUI;




	// Center circle of midfield
	public CenterLine centerCircle;




	// Referee behind the enemy player
	public Referee[] referees;

	// Team of FlyingObjects (balloon, airship, drone, etc.)
	public FlyingObject[] flyingObjects;

	public FlyingObject specialBalloon1, specialBalloon2, whiteDrone, threeBirds;
	public Clouds clouds;

	// Track which referee to be called for action
	int refereeIdx;

	// Set true if the player is allowed to move his runner back and forth
	bool isTouchable;
	/// <summary>
	/// TouchGame runs only while this is true; it is not set in this class.
	/// </summary>
	public bool isControllable;

	// Fixed it at 1.0 so that can share it with objects (e.g. VFXs)
	public float defaultTimeScale = 1f;

	#endregion

	#region Result (Separated from PlayerMgr)

	[SerializeField]
	private int gameScore;
	[SerializeField]
	private int gameCoin;
	#endregion

	#region Multi Target

	/// <summary>
	/// isMultiTarget is true while hits follow each other with the next target already in range;
	/// multiTargetNum counts hits in that run and, at three or more when the run ends,
	/// WhatTouchDoes swaps in afterMultiTarget music.
	/// </summary>
	bool isMultiTarget;
	/// <summary>
	/// sportsCoinId is the souvenir id in the range 120 to 141 whose country matches the enemy
	/// team, chosen in Start and granted at the fifteenth counted perfect.
	/// </summary>
	int multiTargetNum, sportsCoinId;
	[SerializeField]
	List<int> souvenirPouch = new List<int>();

	#endregion


	#region Time

	/// <summary>
	/// Time sentinels. timeSaved is the time at which the shootAtk camera setup fires, and a huge
	/// value means nothing is pending; floatSaved is the target-to-node distance recorded at that
	/// moment, used as the divisor of the zoom ratio.
	/// </summary>
	float timeSaved = 99999f, floatSaved = float.MaxValue;

	bool isGameOver = false;
	bool canFinishGame = false;
	/// <summary>
	/// True after a draw; AdRewardReplay uses it to continue with DrawRestart rather than reloading
	/// the scene.
	/// </summary>
	bool isContinue;

	[SerializeField]
	private int rewardCoin;

	public Transform shadows;
	public GameObject shadowPrefab;
	/// <summary>
	/// ballShadow is relinked to whichever object holds the ball by BallCatch and KeeperBallCatch;
	/// enemyKeeperShadow has its isKeeper flag set on shootAtk entry and cleared on offense,
	/// defense and shootDef entry.
	/// </summary>
	Shadow ballShadow;
	Shadow enemyKeeperShadow;

	PlayerData pd;
	AudienceMgr audMgr;

	[Header("Reward")]
	// Gaining conditions
	[SerializeField]
	float costRate;
	[SerializeField]
	float rewardRate;
	[SerializeField]
	float perfectRate;
	[SerializeField]
	Image background;

	[SerializeField]
	Text capsuleTouchText;

	#endregion
	/// <summary>
	/// Perfect hits counted by OnPerfectHit after the capsule tutorial has been seen; 15 grants the
	/// sports coin and 30 the team treasure, unlike numOfPerfect, which counts every perfect.
	/// </summary>
	public int perfectCount;
	public Animator sportsCoinIndicatorAnim;
	public Animator sportsCoinAcquireAnim;
	public Animator secretAcquireAnim;

	public Image sportsCoinImage;
	public Text sportsCoinPriceText;
	public Text perfectNumberText;


	#region Target Move

	[Header("Time")]
	public bool isTimeFlowing;
	public float totalPlayTime;
	private float remainingPlayTime;

	/// <summary>
	/// Written by other code and copied into the timeLeft label every Update.
	/// </summary>
	public string timeText;
	public float savedTimeScale;

	#endregion

	#region Player/Node Move

	[Header("Node Control")]
	public Node node;
	/// <summary>
	/// The z range in which PlayerRandomMove picks destinations; nodeBotPosition is also the z
	/// where a replacement runner ends up after a miss.
	/// </summary>
	public float nodeBotPosition;
	public float nodeTopPosition;

	[Tooltip("Time that node takes to move to Random point, and range of that time")]
	public float nodeMoveTimePivot, nodeMoveTimeRange;

	[Tooltip("Time taking until node completely disappears or appears")]
	public float nodeToggleTime;

	bool isNodeVisible;

	#endregion

	#region Target Control

	[Header("Target Control")]
	public GameObject targetPrefab, copyTargetPrefab;
	/// <summary>
	/// aceTarget is targets[6] (number 7) and specialTarget is targets[9] (number 10). activeTarget
	/// is the next target to be judged, and copyTarget is a fake copy that shows the hit feedback.
	/// </summary>
	public Target aceTarget, specialTarget, activeTarget, copyTarget;

	/// <summary>
	/// denseProb is a percentage: TargetRearrange rolls 1 to 100 and uses the dense spacing when
	/// the roll is at most this value, so 30 means a 30% chance per gap.
	/// </summary>
	public int denseProb;
	public float denseDistancePivot, denseDistanceRange;
	public float farDistancePivot, farDistanceRange;

	// Threshold distance until which player can touch the target
	public float targetThresholdDistance;

	// Track all targets list of data, for computational purpose, operations on target
	public List<Target> targets = new List<Target>();
	/// <summary>
	/// The eight field targets other than the ace and special that have not been cleared yet.
	/// Clearing one removes the head of the list, and GameReset rebuilds it.
	/// </summary>
	public List<Target> ordinaryTargets = new List<Target>();


	/// <summary>
	/// Each list gets four localized phrases in Start, and WhatTouchDoes picks one with
	/// Random.Range(0, 4), so each list needs exactly four or more entries.
	/// </summary>
	List<string> perfectResult = new List<string>();
	List<string> goodResult = new List<string>();
	List<string> missResult = new List<string>();

	public TeamAttitude teamAttitude;

	public Animator targetResultAnim;
	public Text targetResultTxt, targetResultImage;

	#endregion

	#region Shoot Targets

	[Header("Shoot Targets")]
	public int numOfShootTarget, currentShootTarget;
	public List<Target> shootTargets = new List<Target>();

	/// <summary>
	/// Shoot targets cleared in the current attempt; set to -1 when the attempt ends, so a late
	/// good hit can no longer reach numOfShootTarget.
	/// </summary>
	int shootCount;
	bool shootOver;

	[Range(0f, 100f)]
	public float shootPerfect, shootGood;
	public float shootVelocity;
	public float shootTargetDistancePivot, shootTargetDistanceRange;
	public float shootTargetWidthPivot, shootTargetWidthRange;

	#endregion

	#region Player Animation Related

	// Find object's poaition for certain event
	Vector2 origin = new Vector2();

	// Player Team
	[Header("Player Team")]
	public Player[] players = new Player[11];

	// Enemy Team
	[Header("Enemy Team")]
	public Player[] enemies = new Player[11];

	// Player's(and enemy's) movement control variables
	[Header("Player Animation Related")]
	public float playerMoveTimePivot, playerMoveTimeRange;

	// Player affected by Target, especially during Offense(All tagged Target)
	public Player activePlayer, activeEnemy, dyingPlayer;
	public Player playerKeeper, enemyKeeper;
	/// <summary>
	/// Reaction animation codes. Each family adds its own base (0, 10, 20, 40, 50, 60) to the
	/// random pick, and the do-while loops reroll until the code differs from previousAnim, so the
	/// same reaction never plays twice in a row.
	/// </summary>
	int previousAnim, currentAnim;

	// Record at shoot, used for success rate calculation on shoot off to cover for time management
	public List<GameMgr.HitResult> resultList = new List<HitResult>();
	public List<HitResult> resultListForShoot = new List<HitResult>();



	// Check if the shoot was successful at shoot-attempt phase
	public bool isShootSuccess = true;

	#endregion
	public Chickens chickens;

	#region Particles
	[Header("Particles")]
	public List<ParticleSystem> coinBursts;
	public ParticleSystem capsuleDrop;
	public ParticleSystem goalSmoke, goalConfetti;
	public ParticleSystem explosion;
	public ParticleSystem pushAura;
	public ParticleSystem bounceExp;
	public Material[] coinMats, capsuleMats;

	#endregion
	#region Uniform/ColorBlind

	[Header("Uniform")]
	public Material playerArmMat;
	public Material playerBodyMat, playerLegMat, playerShoeMat, playerSkinmat;
	public Material playerKeeperArmMat, playerKeepeBodyMat;

	public Material enemyArmMat;
	public Material enemyBodyMat, enemyLegMat, enemyShoeMat, enemySkinMat;
	public Material enemyKeeperArmMat, enemyKeeperBodyMat;



	#endregion
	#region Touchscreen Interface

	[Header("Touchscreen Interface")]
	public HitResult whatItHit;

	#endregion


	#region Camera Information
	[Header("Camera Information")]
	public CamMgr gameCam;

	public BackgroundMover mover;
	public float cameraDetectionPivot;
	public float zoomInPivot;
	public float shootZoomInPivot;
	public float fastCameraSpeed, slowCameraSpeed, runningSpeed;

	bool targetInTheBox;
	public bool isTargetInArea;
	public Target firstTargetInArea;

	float lastShootTargetPos;

	#endregion
	#region Difficulty
	#region Normal

	[Header("Difficulty level for normal player")]
	// Percentage of perfect/overall hit
	[Range(0f, 100f)]
	public float normalPerfect;
	[Range(0f, 100f)]
	public float normalGood;

	// Movement speed of the target & width of it
	public float normalVelocity;
	public float normalWidth;

	// Used for calculation of hit threshold
	// (normalPerfect + normalGood)
	float normalTotal;
	#endregion


	#region No.7
	[Header("Difficulty level for No. 7")]
	// Percentage of perfect/overall hit
	[Range(0f, 100f)]
	public float sevenPerfect;
	[Range(0f, 100f)]
	public float sevenGood;
	public float sevenVelocity;
	public float sevenWidth;

	float sevenTotal;
	#endregion


	#region No.10
	[Header("Difficulty level for No. 10")]
	// Percentage of perfect/overall hit
	[Range(0f, 100f)]
	public float tenPerfect;
	[Range(0f, 100f)]
	public float tenGood;
	public float tenVelocity;
	public float tenWidth;

	float tenTotal;
	#endregion


	#region Enemy Ace/Special

	[Header("Enemy Ace/Special properties")]
	public float namedTimeDelay;
	[Range(0f, 100f)]
	public float acePerfect, aceGood;
	public float aceVelocity, aceWidth;
	[Range(0f, 100f)]
	public float specialPerfect, specialGood;
	public float specialVelocity, specialWidth;
	#endregion

	#endregion
	#region Animation Related

	[Header("Animation Related")]
	public Transform VIPositions;
	public GameObject playerGoalPost;
	public GameObject enemyGoalPost;
	public GameObject vacantBall;
	private Ball vacantBallScript;
	public Player dummyPlayer;
	public bool enemiesMoving;

	// Dictionary for important positions, especially for Ceremony
	public Dictionary<string, Vector3> importantPositions = new Dictionary<string, Vector3>();

	/// <summary>
	/// The enemyNumber at which the last referee appeared, so two referees never appear for the
	/// same enemy.
	/// </summary>
	int enemyRefereeAppearNum;

	#endregion


	#region UI

	[Header("UI")]
	[SerializeField]
	Image fadeScreen;
	[SerializeField]
	GameObject blackMask;

	#region Go/Block/Goal Message

	/// <summary>
	/// Set true on start and reset; cleared by the first PlayerAndNodeMove.
	/// </summary>
	bool newGame;
	public Text goalText, blockedText, missedText;

	#endregion
	public AdBoard adBoard;
	#region Etc UI

	public GameObject pnlPause, pnlCapsuleTut;
	#endregion
	#region Scoreboard
	public GameObject scoreboard;
	Image scoreboardPlayerLogo, scoreboardEnemyLogo;
	Image scoreboardPlayerBox, scoreboardEnemyBox;
	public Image scoreboardPlayerBoxCover, scoreboardEnemyBoxCover;

	public Image playerSkull, enemySkull;

	public Image scoreboardPlayerFace, scoreboardEnemyFace;
	#endregion

	// Energy Guage
	public Image fatigueLeft;
	public Text fatigueText;
	public Text timeLeft;
	public Text playerScore, enemyScore;
	public Text playerRunnerNum, enemyRunnerNum;
	public Text chanceBonusText;

	public GameObject pauseBtn, quitBtn;

	#region Target React
	public Animator reactAnim;
	public Image reactImageTop, reactImageBot;

	#endregion

	#region Result Popups
	[SerializeField]
	GameObject resultPopupWin, resultPopupDraw, resultPopupLose, resultPopupShared;
	[SerializeField]
	GameObject resultPopupWinBtnWithCapsule, resultPopupWinBtnWithoutCapsule;
	Text resultPopupPlayerScore, resultPopupEnemyScore;
	Image resultPopupPlayerLogo, resultPopupEnemyLogo;
	Text resultPopupTotalPoints, resultPopupRewards;
	Text resultYouJustReceived;
	Text resultPopupPlayerTeamName, resultPopupEnemyTeamName;

	Animator resultPopupAnim;
	public Animator scoreboardAnim, energyBarAnim;
	public Animator whiteOut, transitionWipe, gameoverTransitionAnim;

	public Animator souvenirCapsule;

	public Animator goalMessage, phaseMessage;

	#endregion

	public GameObject gameoverTransition, halftimeTransition;
	public GameObject recession;
	#region Souvenir
	public ParticleSystem coinFlair, capsuleFlair;
	public ParticleSystem confettiParticle;
	public SpriteRenderer capsuleWhiteout;
	public Stars star;

	ObjMgr objMgr;

	public Text coinInThisGame, capsuleInThisGame;
	public Image coinImage, capsuleImage;

	#endregion

	#region Fatigue

	[Header("Fatigue")]
	public float fatigueDOT;
	/// <summary>
	/// Both come from the player's team in Awake. The reward is scaled by GetSuccessReward, and the
	/// miss amount is added in TouchGame together with the shot and shoe terms.
	/// </summary>
	public int fatigueSuccessReward;
	public int fatigueMissPenalty;

	#endregion

	#endregion

	/// <summary>
	/// Set when the halftime ad was watched; WatchHalftimeAd then shows another rewarded video
	/// instead of the ad board, and the reward callbacks clear it again.
	/// </summary>
	bool watchingAdAtFinish;

	// Facebook sharing
	const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
	const string FACEBOOK_URL = "http://www.facebook.com/dialog/feed";

	// Use this for initialization
	void Awake ()
	{
		// Set first so that any leftover scale from a previous scene (pause, slow motion or popup)
		// is undone before anything else runs.
		Time.timeScale = defaultTimeScale;

		// Initialize currentShootTarget
		currentShootTarget = 0;

		// Initialize objcect manager
		objMgr = SoundMgr.GetInstance.objMgr;

		// Both timers start at their sentinel values so the shootAtk timer check in Update cannot
		// fire before shootAtk sets it.
		timeSaved = 99999f; floatSaved = float.MaxValue;

		newGame = true;

		// Define node's state
		node.GetComponent<Node>().nodeState = Node.NodeState.beforeStart;

		// Found by name, which overrides any reference set in the inspector; the scene needs a
		// Canvas with a Pnl_Pause child.
		pnlPause = GameObject.Find("Canvas").transform.Find("Pnl_Pause").gameObject;

		// The ball shadow starts on the loose ball and is relinked by BallCatch and
		// KeeperBallCatch as possession changes.
		ballShadow = Instantiate(shadowPrefab).GetComponent<Shadow>();
		ballShadow.transform.SetParent(shadows);
		ballShadow.linkedObject = vacantBall;
		ballShadow.isBall = true;
		ballShadow.GetComponent<Renderer>().sharedMaterial = ballShadow.ballTexture;


		// Import Ball Script from object
		vacantBallScript = vacantBall.GetComponent<Ball>();

		// Script of GameMgr take charge of it
		gameCam.cameraPivot = zoomInPivot;

		// GameMgr gives information of detection range to camera script
		gameCam.detectionPivot = cameraDetectionPivot;

		// Zoom in at the player
		gameCam.fakeState = CamMgr.CameraState.start;

		// Let enemies move at intro time
		enemiesMoving = true;

		// firstTargetInArea must start as nullTarget, because Update only records a new target in
		// the camera area when it still equals the sentinel.
		firstTargetInArea = nullTarget;

		#region Initialize

		// Initialize Target control variables
		isTouchable = false;						// Player cannot touch at intro time
		isTimeFlowing = false;						// Freeze target at intro time
		// Freezes energy drain display and the countdown during the intro; isTimeFlowing is turned
		// on by other code once play starts.
		remainingPlayTime = totalPlayTime;

		// Initialize enemy control variables
		gamePhase = GamePhase.ordinary;				// Disable special target and target counter until all normal target is buried

		targetInTheBox = false;

		// Reset shoot-attempt phase variable
		shootCount = 0;
		shootOver = false;

		// Both sides start with runner 1; index into the player arrays with number - 1.
		playerNumber = enemyNumber = 1;

		// The scoreboard and result popup children are found by exact name, so renaming them in
		// the scene breaks these lookups.
		scoreboardPlayerLogo = scoreboard.transform.Find("Img_PlayerLogo").GetComponent<Image>();
		scoreboardEnemyLogo = scoreboard.transform.Find("Img_EnemyLogo").GetComponent<Image>();

		scoreboardPlayerBox = scoreboard.transform.Find("Img_PlayerNumberBox").GetComponent<Image>();
		scoreboardEnemyBox = scoreboard.transform.Find("Img_EnemyNumberBox").GetComponent<Image>();

		resultPopupPlayerLogo = resultPopupShared.transform.Find("Img_PlayerLogo").GetComponent<Image>();
		resultPopupEnemyLogo = resultPopupShared.transform.Find("Img_EnemyLogo").GetComponent<Image>();
		resultPopupPlayerScore = resultPopupShared.transform.Find("Txt_PlayerScore").GetComponent<Text>();
		resultPopupEnemyScore = resultPopupShared.transform.Find("Txt_EnemyScore").GetComponent<Text>();
		resultPopupTotalPoints = resultPopupShared.transform.Find("Txt_FinalScore").GetComponent<Text>();
		resultPopupRewards = resultPopupShared.transform.Find("Txt_GainedCoins").GetComponent<Text>();
		resultYouJustReceived = resultPopupShared.transform.Find("Txt_YouJustReceived").GetComponent<Text>();
		resultPopupPlayerTeamName = resultPopupShared.transform.Find("Txt_PlayerTeamName").GetComponent<Text>();
		resultPopupEnemyTeamName = resultPopupShared.transform.Find("Txt_EnemyTeamName").GetComponent<Text>();

		resultPopupAnim = resultPopupShared.transform.GetComponentInParent<Animator>();

		// Format VIPs
		for (int i = 0; i < VIPositions.childCount; i++)
		{
			// Dictionary.Add throws on a repeated key, so every child of VIPositions needs a
			// unique name.
			importantPositions.Add(VIPositions.GetChild(i).name, VIPositions.GetChild(i).position);
		}
        #endregion
        pd = PlayerData.GetInstance;
		audMgr = GetComponent<AudienceMgr>();

		// true returns the player's team properties, false the enemy's; everything below reads
		// from these two.
		playerTeamProperties = pd.PlayersTeamInfo(true);
		enemyTeamProperties = pd.PlayersTeamInfo(false);

		playerTeamName = playerTeamProperties.nickName;
		enemyTeamName = enemyTeamProperties.nickName;

		// Load team logo on scoreboard
		playerTeamLogo = objMgr.GetTeamResources(playerTeamProperties.id).logo;
		playerTeamColor = objMgr.GetTeamResources(playerTeamProperties.id).teamColor;
		enemyTeamLogo = objMgr.GetTeamResources(enemyTeamProperties.id).logo;
		enemyTeamColor = objMgr.GetTeamResources(enemyTeamProperties.id).teamColor;

		// The ball skin is the enemy's, here and for every runner in Start.
		vacantBallScript.SetBall(enemyTeamProperties.ballIndex);

		scoreboardPlayerLogo.sprite = playerTeamLogo;
		scoreboardEnemyLogo.sprite = enemyTeamLogo;

		scoreboardPlayerBox.GetComponent<CanvasRenderer>().SetColor(playerTeamColor);
		scoreboardEnemyBox.GetComponent<CanvasRenderer>().SetColor(enemyTeamColor);

		scoreboardPlayerFace.sprite = objMgr.GetTeamResources(playerTeamProperties.id).face;
		scoreboardEnemyFace.sprite = objMgr.GetTeamResources(enemyTeamProperties.id).face;

		resultPopupPlayerLogo.sprite = playerTeamLogo;
		resultPopupEnemyLogo.sprite = enemyTeamLogo;

		resultPopupPlayerTeamName.text = playerTeamName.ToUpper();
		resultPopupEnemyTeamName.text = enemyTeamName.ToUpper();

		// Set team properties info
		normalVelocity = enemyTeamProperties.targetVelocity;
		normalWidth = enemyTeamProperties.targetWidth;

		aceVelocity = normalVelocity + 5;
		aceWidth = normalWidth * 0.9f;

		specialVelocity = normalVelocity + 6;
		specialWidth = normalWidth * 0.8f;

		denseProb = enemyTeamProperties.probability;
		runningSpeed = enemyTeamProperties.groundSpeed;
		// The background mover runs at twice the running speed during the intro and is eased down
		// to runningSpeed in MoveOnStart.
		mover.velocity = runningSpeed * 2;

		numOfShootTarget = enemyTeamProperties.shootTargetNum;
		shootVelocity = enemyTeamProperties.shootTargetVelocity;
		shootTargetDistancePivot = enemyTeamProperties.shootTargetDistancePivot;
		shootTargetDistanceRange = enemyTeamProperties.shootTargetDistanceRange;
		// Shoot targets share the normal width as their base, varied by the enemy's width range in
		// Start.
		shootTargetWidthPivot = normalWidth;
		shootTargetWidthRange = enemyTeamProperties.shootTargetWidthRange;

		fatigueDOT = enemyTeamProperties.energyPerSecond;
		// The energy bar rests dimmed and EnergyGuageColorTween brightens it briefly when energy
		// changes.
		fatigueLeft.canvasRenderer.SetColor(new Color32(255, 255, 255, 60));
		fatigueText.canvasRenderer.SetAlpha(.5f);

		// Caps how many flying objects SetAirObjects keeps on screen at once.
		FlyingObject.objectLimit = enemyTeamProperties.airObjectNum;

		costRate = enemyTeamProperties.costRate;
		rewardRate = enemyTeamProperties.rewardRate;
		perfectRate = 1;

		// Get energy recovery amount
		fatigueSuccessReward = playerTeamProperties.targetSuccessRecover;
		fatigueMissPenalty = playerTeamProperties.targetFailReduction;

		// Define hit condition
		normalGood = 2f;
		aceGood = 3f;
		specialGood = 4f;
		normalPerfect = acePerfect = specialPerfect = perfectRate;

		normalTotal = normalGood + normalPerfect;

		// Load ground
		groundMat.mainTexture = groundTextures[Random.Range(0, 3)];

        // Unscaled time keeps the hit reaction animating during the 0.3 slow motion and while time
        // is stopped for popups.
        reactAnim.updateMode = AnimatorUpdateMode.UnscaledTime;

        background.canvasRenderer.SetAlpha(0f);
        capsuleTouchText.canvasRenderer.SetAlpha(0f);

        // Flying-object slots 3 and 5 hold either the team's two textured balloons or the drone
        // and birds, so the array needs at least six entries.
        if (enemyTeamProperties.specialBalloon == true)
        {
            flyingObjects[3] = specialBalloon1;
            flyingObjects[5] = specialBalloon2;

            specialBalloon1.GetComponent<Renderer>().material.mainTexture = objMgr.specialBalloonsTex1[enemyTeamProperties.id];
            specialBalloon2.GetComponent<Renderer>().material.mainTexture = objMgr.specialBalloonsTex2[enemyTeamProperties.id];
        }

        else
        {
            flyingObjects[3] = whiteDrone;
            flyingObjects[5] = threeBirds;
        }
    }

	void Start ()
	{
        // pd.adWatchIndex and pd.gameStartIndex are counters kept by PlayerData; this class only
        // adjusts them.
        pd.adWatchIndex -= 1;
		// Initialize every Target
		Target tempTarget = null;
		// Indices 0 to 5 and 7 to 8 become ordinary targets, 6 becomes the ace (number 7) and 9
		// the special (number 10); the named targets start with a velocity-scaled value instead of
		// 0.
		for (int i = 0; i < 10; i++)
		{
			tempTarget = Instantiate(targetPrefab).GetComponent<Target>();


			// Initialize Target as normal
			if (i < 6 || (i > 6 && i < 9))
			{
				tempTarget.Initialize(normalPerfect, normalGood, normalWidth, normalVelocity, 0f);
				ordinaryTargets.Add(tempTarget);
			}

			// Initialize Target as Ace(7th) and Special(10th) for split time control mechanism
			else
			{
				if (i == 6)
				{
					tempTarget.Initialize(acePerfect, aceGood, aceWidth, aceVelocity, aceVelocity * namedTimeDelay);
					aceTarget = tempTarget;
				}

				else
				{
					tempTarget.Initialize(specialPerfect, specialGood, specialWidth, specialVelocity, specialVelocity * namedTimeDelay);
					specialTarget = tempTarget;
				}
			}

			// number is 1-based and matches enemyNumber, which Call and TargetRearrange rely on.
			tempTarget.name = "Target " + (i + 1);
			tempTarget.number = i + 1;

			targets.Add(tempTarget);
		}

		// Input 'nextTarget' for each Target
		for (int i = 0; i < 9; i++)
		{
			targets[i].nextTarget = targets[i + 1];
		}

		targets[9].nextTarget = nullTarget;
		activeTarget = targets[0];

		// Initialize shootTargets
		float tempOffset = shootVelocity * 1f;
		float tempWidth = 0f;

        goalConfetti.Stop();

		for (int i = 0; i < numOfShootTarget; i++)
		{
			tempTarget = Instantiate(targetPrefab).GetComponent<Target>();
			tempWidth = shootTargetWidthPivot + Random.Range(-shootTargetWidthRange, shootTargetWidthRange);

			// Only the last shoot target has a perfect zone; the others get a perfect share of 0,
			// so Call rates any hit on them as good, except at exactly zero distance.
			if (i == (numOfShootTarget - 1))
			{
				tempTarget.Initialize(shootPerfect, shootGood, tempWidth, shootVelocity, tempOffset);
			}

			else
			{
				tempTarget.Initialize(0, shootPerfect + shootGood, tempWidth, shootVelocity, tempOffset);
			}

			// Spacing grows with shootVelocity, so faster shoot targets stay the same time apart.
			tempOffset += shootTargetDistancePivot * shootVelocity + Random.Range(-shootTargetDistanceRange * shootVelocity, shootTargetDistanceRange * shootVelocity);

			tempTarget.name = string.Format("Shoot Target {0}", i + 1);
			tempTarget.isShootTarget = true;

			targets.Add(tempTarget);
			shootTargets.Add(tempTarget);
		}

		// The shoot chain is separate from the field chain and also ends at nullTarget.
		for (int i = 0; i < numOfShootTarget; i++)
		{
			if (i == (numOfShootTarget - 1))
			{
				shootTargets[i].nextTarget = nullTarget;
			}

			else
			{
				shootTargets[i].nextTarget = shootTargets[i + 1];
			}
		}

		// Find all target member of Target group
		Transform playerTeam = GameObject.FindWithTag("PLAYERBUNDLE").transform;
		Transform enemyTeam = GameObject.FindWithTag("ENEMYBUNDLE").transform;

		for (int i = 0; i < 11; i++)
		{
			players[i] = playerTeam.GetChild(i).GetComponent<Player>();
            // A negative equippedShoes means no shoes; the runner animator is then enabled
            // directly, where ChangeShoes is called otherwise.
            if (pd.currentData.equippedShoes >= 0)
            {
                players[i].ChangeShoes(pd.GetShoesInfo(pd.currentData.equippedShoes).address);
            }
            else
            {
                players[i].runnerAnim.enabled = true;
            }
            enemies[i] = enemyTeam.GetChild(i).GetComponent<Player>();

			players[i].number = i + 1;
			enemies[i].number = i + 1;

			players[i].ball.SetActive(false);
			enemies[i].ball.SetActive(false);
			// Enemies 1 to 10 are paired with targets 1 to 10; the enemy keeper has no target.
			if (i != 10)
			{
				enemies[i].linkedTarget = targets[i];
			}
		}

        // Extra chances come only from equipped shoes; with no shoes chanceLeft keeps its
        // inspector value.
        if (pd.currentData.equippedShoes >= 0)
        {
            dummyPlayer.ChangeShoes(pd.GetShoesInfo(pd.currentData.equippedShoes).address);
            chanceLeft = pd.GetShoesInfo(pd.currentData.equippedShoes).chance;
            if (chanceLeft > 0)
            {
                isCleatChance = true;
            }
        }
        else
        {
            dummyPlayer.runnerAnim.enabled = true;
        }


        dummyPlayer.ball.SetActive(false);

        activePlayer = players[0];

        activeEnemy = enemies[0];

		playerKeeper = players[10];
		enemyKeeper = enemies[10];

		// Enemy and player will be moving since we use iTween, they will be free of movement by intro
		activeEnemy.RunControl(true, false);
		playerKeeper.AnimPlayer("keeperidle");
		enemyKeeper.AnimPlayer("keeperidle");

		ScoreboardUpdate(true, WhichTeam.none);

        #region init of copyTarget, goingIntoOT, playerBall
        copyTarget = Instantiate(copyTargetPrefab).GetComponent<Target>();
		copyTarget.isFake = true;
		copyTarget.Initialize(normalPerfect, normalGood, normalWidth, normalVelocity, 0f);

        #endregion

        // pd.isOffense picks the opening side; the second half starts with the opposite one in
        // OnClickHalfTimeContinue.
        initialState = pd.isOffense ? GameState.offense : GameState.defense;

		if (initialState.Equals(GameState.offense))
		{
			BallCatch(WhichTeam.player);
            Invoke("PlayerAndNodeMove", 3f);
		}

		else if (initialState.Equals(GameState.defense))
		{
			BallCatch(WhichTeam.enemy);
            Invoke("PlayerAndNodeMove", 3f);
		}

		// The opening layout is shifted by twice the normal velocity, passed as TargetRearrange's
		// starting offset.
		TargetRearrange(initialState, normalVelocity * 2);
		PlayersRocationInitialize();

        // The lead runner starts behind the node's start position at z -17; MoveOnStart walks it
        // forward.
        players[0].runnerTf.position = new Vector3(0, 0, -17f);

		Player.positions = importantPositions;

		PostMove(WhichTeam.none, false);
		StartCoroutine(EnergyGuage());

		for (int i = 0; i < 10; i++)
		{
			enemies[i].transform.position = new Vector3(Random.Range(-2.5f, 2.5f), 0, 0);
		}

		enemies[10].transform.position = importantPositions["enemySideWaitPos"];

		// The default track goes on channel 0 and the enemy's own track on channel 1.
		SoundMgr.GetInstance.SwapBGM(objMgr.defaultBGM, 0);
		SoundMgr.GetInstance.PlaySFX(objMgr.matchBegin);
		SoundMgr.GetInstance.SwapBGM(objMgr.bgms[enemyTeamProperties.bgmIndex], 1);

		for (int i = 0; i < 11; i++)
		{
			iTween.Init(players[i].runner);
			iTween.Init(enemies[i].runner);
		}

		iTween.Init(vacantBall);
		iTween.Init(node.gameObject);
		iTween.Init(mover.gameObject);

		audMgr.InitialSetting(pd.playerClubNum, pd.enemyClubNum);

		for (int i = 0; i < players.Length; i++)
		{
			Shadow temp = Instantiate(shadowPrefab).GetComponent<Shadow>();
			temp.transform.SetParent(shadows);
			temp.linkedObject = players[i].runner;
			temp.isCenter = false;

			// All eleven runners use the equipped shoes' cleat particle.
			players[i].SetCleatParticle(pd.GetShoesInfo(pd.currentData.equippedShoes).particleIndex);
		}

		for (int i = 0; i < enemies.Length; i++)
		{
			Shadow temp = Instantiate(shadowPrefab).GetComponent<Shadow>();
			temp.transform.SetParent(shadows);
			temp.linkedObject = enemies[i].runner;
			temp.isCenter = false;

			if (i == 10)
			{
				enemyKeeperShadow = temp;
			}
		}

		Shadow playerShadow = Instantiate(shadowPrefab).GetComponent<Shadow>();
		playerShadow.transform.SetParent(shadows);
		playerShadow.linkedObject = dummyPlayer.runner;
		playerShadow.isCenter = false;

		foreach (Player player in players)
		{
			player.SetBall(enemyTeamProperties.ballIndex);
		}

		foreach (Player player in enemies)
		{
			player.SetBall(enemyTeamProperties.ballIndex);
		}

		dummyPlayer.SetBall(enemyTeamProperties.ballIndex);

		coinInThisGame.canvasRenderer.SetAlpha(0f);
		capsuleInThisGame.canvasRenderer.SetAlpha(0f);
		coinImage.canvasRenderer.SetAlpha(0f);
		capsuleImage.canvasRenderer.SetAlpha(0f);

		// Shuffles the three referees. Each pass copies a random element to the front and removes
		// its old copy one place later. From [0,1,2], a pick of 2 gives [2,0,1,2], then removing
		// index 3 gives [2,0,1].
		Referee[] temp1 = new Referee[3];
		List<int> temp2 = Enumerable.Range(0, 3).ToList();

		for (int i = 0; i < 3; i++)
		{
			int randomTemp = Random.Range(0, 3);

			temp2.Insert(0, temp2[randomTemp]);
			temp2.RemoveAt(randomTemp + 1);
		}

		for (int i = 0; i < 3; i++)
		{
			temp1[i] = referees[temp2[i]];
		}

		referees = temp1;

		// The opening side shifts the starting energy: +0.1 of the pool on offense, -0.15 on
		// defense.
		float pos = (pd.isOffense == true) ? 0.1f : -0.15f;

		// maxFatigue is truncated to a whole number. With a pool of 1.2 it becomes 1200.
		maxFatigue = (int)(1000f * pd.GetEnergyPool(true));
		// currentFatigue is set to 1 first because ModifyEnergy ignores ordinary changes at zero.
		// The next call then lands on maxFatigue times (pool + shift): 1200 times (0.5 + 0.1)
		// gives 720.
		currentFatigue = 1f;
		ModifyEnergy(maxFatigue * (pd.GetEnergyPool(false) + pos) - 1f);

		scoreboardPlayerBoxCover.canvasRenderer.SetAlpha(0f);
		scoreboardEnemyBoxCover.canvasRenderer.SetAlpha(0f);

		playerSkull.canvasRenderer.SetAlpha(0f);
		enemySkull.canvasRenderer.SetAlpha(0f);

		fadeScreen.canvasRenderer.SetAlpha(0f);

		FlyingObject.objectsOnField = 0;
		StartCoroutine(SetAirObjects());
		perfectResult.Add(LocalizationData.GetInstance.gametextTable["goat"]);
		perfectResult.Add(LocalizationData.GetInstance.gametextTable["perfect"]);
		perfectResult.Add(LocalizationData.GetInstance.gametextTable["savage"]);
		perfectResult.Add(LocalizationData.GetInstance.gametextTable["v"]);

		goodResult.Add(LocalizationData.GetInstance.gametextTable["finesse"]);
		goodResult.Add(LocalizationData.GetInstance.gametextTable["lit"]);
		goodResult.Add(LocalizationData.GetInstance.gametextTable["respek"]);
		goodResult.Add(LocalizationData.GetInstance.gametextTable["snatched"]);

		missResult.Add(LocalizationData.GetInstance.gametextTable["dad"]);
		missResult.Add(LocalizationData.GetInstance.gametextTable["missed"]);
		missResult.Add(LocalizationData.GetInstance.gametextTable["salty"]);
		missResult.Add(LocalizationData.GetInstance.gametextTable["trash"]);

        pd.gameStartIndex += 1;
		// The cloud colour is an HTML colour string; if parsing fails, TryParseHtmlString leaves
		// the out colour at its default.
		if (enemyTeamProperties.doesCloudExists == false)
		{
			clouds.SetActive(false);
		}

		else
		{
			Color temp3;
			ColorUtility.TryParseHtmlString(enemyTeamProperties.cloudColor, out temp3);
			clouds.SetColor(temp3);
		}

		#region My Sports Coin Setting
		// Scans souvenir ids 120 to 141 for the one whose country matches the enemy team; if
		// several match, the last one wins.
		for (int i = 120; i < 142; i++)
		{
			if (pd.GetSouvenirInfo(i).countryIdx == enemyTeamProperties.id)
			{
				sportsCoinImage.sprite = objMgr.souvenirs[i];
				sportsCoinPriceText.text = pd.GetSouvenirInfo(i).sellPrice.ToString();
				sportsCoinId = i;
			}
		}
		#endregion
	}

	/// <summary>
	/// Restarts play for a new possession after a shot or a halftime or draw decision. It plays the
	/// wipe, restores UI, revives all runners, rebuilds the ordinary list and re-initializes
	/// targets, then gives the ball to the side named by state and lays out targets and runners
	/// again.
	/// </summary>
	private IEnumerator GameReset(GameState state)
    {
		transitionWipe.SetTrigger("Wipe");

		pauseBtn.SetActive(true);
		quitBtn.SetActive(false);
		// The 0.34 second wait lets the wipe cover the screen before the scene is rearranged
		// behind it.
		yield return new WaitForSeconds(0.34f);


		goalConfetti.Stop();

		SoundMgr.GetInstance.FadeBGM(2, 0);
        SoundMgr.GetInstance.FadeBGM(3, 0);
        centerCircle.ResetPosition();

        recession.SetActive(false);
        fadeScreen.canvasRenderer.SetAlpha(0f);

        gameoverTransition.SetActive(false);
        halftimeTransition.SetActive(false);

		enemyRefereeAppearNum = 0; capsuleSaved = 0;

        scoreboardAnim.SetTrigger("Appear");
        energyBarAnim.SetTrigger("Appear");
        // In the last half, the bonus text shows remaining cleat chances, or the revenge label
        // once revenge is spent; other halves clear it.
        if (continueState.Equals(ContinueState.last))
        {
            var sb = new StringBuilder();
            if (isCleatChance == true && chanceLeft > 1)
            {
                chanceBonusText.text = sb.AppendFormat("{0} +{1}", LocalizationData.GetInstance.gametextTable["extracleatchance"], chanceLeft).ToString();
            }
            else if (isRevengeAvailable == false)
            {
                chanceBonusText.text = LocalizationData.GetInstance.gametextTable["revenge"];
            }
            else
            {
                chanceBonusText.text = string.Empty;
            }
        }
        else
        {
            chanceBonusText.text = string.Empty;
        }

        blackMask.SetActive(false);
        isTimeFlowing = false;
        // shootState counts shoot targets hit in order for the shoot zoom and must start each
        // possession at 0.
        PlayerPrefs.SetInt("shootState", 0);
        
        PostMove(WhichTeam.none, false);

        iTween.Stop(activePlayer.runner);

        for (int i = 0; i < players.Length; i++)
		{
			players[i].SetActive(true); enemies[i].SetActive(true);
			players[i].Revive(); enemies[i].Revive();
		}

        // Waits one frame after reviving, then clears any pending Revive trigger on the ten
        // outfield runners of each side and puts the enemies in wait; the last index (keeper) is
        // skipped.
        yield return null;

        for (int i = 0; i < players.Length - 1; i++)
        {
            players[i].runnerAnim.ResetTrigger("Revive");
            enemies[i].runnerAnim.ResetTrigger("Revive");

            enemies[i].playerPhase = Player.PlayerPhase.wait;
        }

        players[players.Length - 1].runnerTf.position = importantPositions["playerSideWaitPos"];

        ScreenFade(true);

        mover.Initialize();
        mover.moveByVelocity = true;
        mover.SetVelocity(runningSpeed);

        newGame = true;

        node.GetComponent<Node>().nodeState = Node.NodeState.beforeStart;

        node.transform.position = new Vector3(0, 0, -16f);

        resultList.Clear();
        resultListForShoot.Clear();

        fakeState = GameState.none;
        mover.velocity = runningSpeed * 2f;

        enemiesMoving = true;

        firstTargetInArea = nullTarget;
        isTouchable = false;

        gamePhase = GamePhase.ordinary;

        gameCam.fakeState = CamMgr.CameraState.startOver;
        gameCam.overState = state;

        targetInTheBox = false;

        shootCount = 0;
        shootOver = false;

        playerNumber = enemyNumber = 1;

        // Cleared and refilled in index order so the head of the list is target 1 again, as the
        // clearing code in WhatTouchDoes expects.
        ordinaryTargets.Clear();

        for (int i = 0; i < 10; i++)
        {
            switch (i)
            {
                // Case of special targets
                case 6: case 9:
                    if (i == 6)
                    {
                        // The named targets get their velocity-scaled value again, the ordinary
                        // ones 0, matching the values used in Start.
                        targets[i].Initialize(aceVelocity * namedTimeDelay);
                        aceTarget = targets[i];
                            
                    }
                    else
                    {
                        targets[i].Initialize(specialVelocity * namedTimeDelay);
                        specialTarget = targets[i];
                    }
                    break;

                // Case of ordinary targets
                default:
                    targets[i].Initialize(0f);
                    ordinaryTargets.Add(targets[i]);
                    break;
            }
        }

        activeTarget = targets[0];
        copyTarget.CopyTarget(activeTarget);

        // Shoot targets keep their objects but get new random widths and spacing, computed as in
        // Start.
        float targetOffset = shootVelocity * 1f;
        float shootWidth = 0;

        for (int i = 0; i < numOfShootTarget; i++)
        {
            shootWidth = shootTargetWidthPivot + Random.Range(-shootTargetWidthRange, shootTargetWidthRange);

            if (i == (numOfShootTarget - 1))
            {
                shootTargets[i].Initialize(shootPerfect, shootGood, shootWidth, shootVelocity, targetOffset);
            }

            else
            {
                shootTargets[i].Initialize(0, shootPerfect + shootGood, shootWidth, shootVelocity, targetOffset);
            }

            targetOffset += shootTargetDistancePivot * shootVelocity + Random.Range(-shootTargetDistanceRange * shootVelocity, shootTargetDistanceRange * shootVelocity);
        }

        // gamePhase was just set to ordinary, so this parks the ace and special and starts the
        // ordinary targets.
        PhaseCheck();

        for (int i = 0; i < 11; i++)
        {
            players[i].ball.SetActive(false);
            enemies[i].ball.SetActive(false);
        }

        activePlayer = players[0];
        activeEnemy = enemies[0];

        playerKeeper.Revive();
        enemyKeeper.Revive();
        // The enemy keeper stays hidden until PostMove brings it out for a shot.
        enemyKeeper.SetActive(false);

        ScoreboardUpdate(true, WhichTeam.none);

        // Offense gives the player the ball, defense gives it to the enemy; any other state leaves
        // possession unchanged.
        if (state.Equals(GameState.offense))
        {
            BallCatch(WhichTeam.player);
            Invoke("PlayerAndNodeMove", 3f);
        }

        else if (state.Equals(GameState.defense))
        {
            BallCatch(WhichTeam.enemy);
            Invoke("PlayerAndNodeMove", 3f);
        }

        for (int i = 0; i < 10; i++)
        {
            enemies[i].transform.position = new Vector3(Random.Range(-2.5f, 2.5f), 0, 0);
        }

        enemies[10].transform.position = importantPositions["enemySideWaitPos"];

        TargetRearrange(state, normalVelocity * 2);
        PlayersRocationInitialize();

        // One frame passes before the music changes so the reset layout is in place first.
        yield return null;

        SoundMgr.GetInstance.SwapBGM(objMgr.defaultBGM, 0);
        SoundMgr.GetInstance.PlaySFX(objMgr.matchBegin);

        if (!SoundMgr.GetInstance.isClipPlaying(objMgr.bgms[enemyTeamProperties.bgmIndex]))
        {
            SoundMgr.GetInstance.SwapBGM(objMgr.bgms[enemyTeamProperties.bgmIndex], 1);
        }

        // Before a defensive restart after the player has scored at least twice, a third music
        // layer is added on channel 4: the scored1Point clip for odd scores (3, 5, ...) and
        // scored2Points for even ones (2, 4, ...).
        if (state.Equals(GameState.defense) && playerTeamScore % 2 == 1 && playerTeamScore > 1)
        {
            SoundMgr.GetInstance.SwapBGM(objMgr.scored1Point, 4);
            SoundMgr.GetInstance.FadeBGM(4, 8f);
        }

        else if (state.Equals(GameState.defense) && playerTeamScore % 2 == 0 && playerTeamScore > 1)
        {
            SoundMgr.GetInstance.SwapBGM(objMgr.scored2Points, 4);
            SoundMgr.GetInstance.FadeBGM(4, 8f);
        }
    }

	/// <summary>
	/// Places the ten outfield players in a loose triangle behind the start line, then starts them
	/// running and begins the intro movement.
	/// </summary>
	void PlayersRocationInitialize()
	{
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j <= i; j++)
			{
				// Row i holds i + 1 players at index i(i+1)/2 + j, so rows take indices 0; 1-2;
				// 3-5; 6-9. Each row sits about 0.9 further back and shifts left about 0.5 per
				// row, with players about 1 apart across the row.
				players[i * (i + 1) / 2 + j].transform.position = new Vector3(Random.Range(-0.4f, -0.6f) * i + Random.Range(0.9f, 1.1f) * j, 0, -17f - Random.Range(0.8f, 1f) * i);
			}
		}

		for (int i = 0; i < 10; i++)
		{
			players[i].RunControl(true, false);
		}

		StartCoroutine(MoveOnStart());
	}

	/// <summary>
	/// The intro timeline: the lead runner advances for 2 s while the others drift back, then it
	/// eases back as the ground speed ramps to runningSpeed, the node appears at 3 s, and random
	/// movement starts at 3.5 s.
	/// </summary>
	IEnumerator MoveOnStart()
	{
		iTween.MoveBy(players[0].runner, iTween.Hash("z", 2f, "time", 2f, "easetype", iTween.EaseType.easeOutQuad));
		players[0].RunControl(true, true);

		for (int i = 1; i < 10; i++)
		{
			iTween.MoveAdd(players[i].runner, iTween.Hash("x", Random.Range(-1.5f, 1.5f), "z", -8f + Random.Range(-1.5f, 1.5f), "time", 5f, "easetype", iTween.EaseType.easeInQuad));
		}

		yield return new WaitForSeconds(2f);

		iTween.MoveAdd(players[0].runner, iTween.Hash("z", -1f, "time", 1f, "easetype", iTween.EaseType.easeInQuad));
		players[0].SetAnimSpeed(1f, 2f);
		mover.EaseVelocity(1f, runningSpeed, LeanTweenType.easeInQuad);

		yield return new WaitForSeconds(1f);

		StartCoroutine(node.NodeAppear());

		players[0].RunControl(true, false);

		yield return new WaitForSeconds(.5f);

		// Starts the random back-and-forth movement that repeats through iTween oncomplete until
		// something stops it.
		PlayerAndNodeMove();

		playerKeeper.AnimPlayer("keeperidle");
		enemyKeeper.AnimPlayer("keeperidle");
	}

	/// <summary>
	/// Shapes the node for a reveal progress frac from 0 to 1: width grows to 1.95, height shrinks
	/// from 0.3 to 0.05 and alpha follows frac. At frac 0.5 the scale is 0.975 by 0.175; only
	/// exactly 1 switches the node to normal.
	/// </summary>
	void NodeModify(float frac)
	{
		node.transform.GetChild(0).localScale = new Vector3(1.95f * frac, 0.3f - 0.25f * frac, node.transform.GetChild(0).localScale.z);

		Color temp = node.GetComponent<Node>().nodeMat.color;
		temp.a = frac;

		node.GetComponent<Node>().nodeMat.SetColor("_Color", temp);

		if (frac == 1f)
		{
			node.GetComponent<Node>().nodeState = Node.NodeState.normal;
		}
	}

    /// <summary>
    /// Like NodeModify, but the height stays at 0.1 for the whole reveal.
    /// </summary>
    public void NodeModifyDef(float frac)
    {
        node.transform.GetChild(0).localScale = new Vector3(1.95f * frac, 0.1f, node.transform.GetChild(0).localScale.z);

        Color temp = node.GetComponent<Node>().nodeMat.color;
        temp.a = frac;

        node.GetComponent<Node>().nodeMat.SetColor("_Color", temp);

        if (frac == 1f)
        {
            node.GetComponent<Node>().nodeState = Node.NodeState.normal;
        }
    }

    // Update is called once per frame

    void Update ()
	{
        // Copying the state here makes every branch below see one consistent state for the whole
        // frame.
        gameState = fakeState;
        timeLeft.text = timeText;
		playerScore.text = playerTeamScore.ToString();
		enemyScore.text = enemyTeamScore.ToString();

		// Decide whether a user can touch a target, regarding to distance; never while a souvenir
		// popup or the capsule tutorial is open, so the tap that closes it is not judged
		if (activeTarget.isActiveAndEnabled && !isOnOtherWindow && !pnlCapsuleTut.activeSelf)
		{
			// The distance is signed, so a target that has already passed the node stays touchable
			// until TouchGame's timeout rates it a miss.
			if (activeTarget.transform.position.z - node.transform.position.z <= targetThresholdDistance)
			{
				isTouchable = true;
			}

			else
			{
				isTouchable = false;
			}
		}

		else
		{
			isTouchable = false;
		}

		TimeControl();
		CameraControl();

        try
        {

            // Runs before the states are checked; any exception here is swallowed so the rest of
            // the frame still runs.
            mover.activePlayer = activePlayer.transform;
            mover.activeEnemy = activeEnemy.transform;

        } catch { }

        // Set node to follow player
        if (!(gameState.Equals(GameState.playerCeremony) || gameState.Equals(GameState.shootDef)))
        {

            // The node trails the active runner by 0.15 along z, except during the player ceremony
            // and during shootDef, where it is pinned at -15.
            if (node.isFollowing == true)
            {
                node.transform.position = new Vector3(0, 0, activePlayer.runnerTf.position.z - 0.15f);
            }
        }

        else if (gameState.Equals(GameState.shootDef))
        {

            node.transform.position = new Vector3(0, 0, -15f);
        }

        /* Common Switch state script regardless of game variations */
        switch (gameState)
		{
			case GameState.none:
				break;

			case GameState.offense:
            

				// Set variables for Camera
				if (activeTarget.transform.position.z <= cameraDetectionPivot)
				{
					// Only the first frame a target enters the camera area picks the zoom;
					// firstTargetInArea stays set until the active target leaves the area.
					if (firstTargetInArea.Equals(nullTarget))
					{
						firstTargetInArea = activeTarget;

						// If the next target lies less than two velocity units beyond this one, a
						// lighter zoom is used so both stay in view.
						if ((activeTarget.nextTarget.transform.position.z - activeTarget.transform.position.z) < (2 * activeTarget.velocity))
						{
							gameCam.fakeState = CamMgr.CameraState.runningLessZoom;
						}

						else
						{
							gameCam.fakeState = CamMgr.CameraState.runningZoom;
						}
						isTargetInArea = true;
					}
				}

				else
				{
					firstTargetInArea = nullTarget;
					isTargetInArea = false;
				}

				if (isTargetInArea && activeTarget.isActiveAndEnabled)
				{
					// Zoom progress runs from 0 at the detection pivot to 1 at the zoom-in pivot.
					// With pivot 10, zoom-in 2 and a target at 6, the ratio is 4 / 8 = 0.5;
					// negative ratios are skipped.
					float ratio = (cameraDetectionPivot - firstTargetInArea.transform.position.z) / (cameraDetectionPivot - zoomInPivot);

					if (ratio >= 0)
					{
						gameCam.Interpolate(ratio);
					}
				}

				// Check phase during Offense
				if (!(lastState.Equals(gameState)))
				{
					// First frame of offense: the phase banner plays and PhaseCheck restarts the
					// targets for the current gamePhase.
					PhaseChange(GameState.offense);

					vacantBall.transform.Find("WildFire").gameObject.SetActive(false);
					enemyKeeperShadow.isKeeper = false;

					PhaseCheck();
				}

				if (isControllable && !isPaused)
				{
					TouchGame();
                }
				break;

			case GameState.defense:
				if (activeTarget.transform.position.z <= cameraDetectionPivot)
				{
					if (firstTargetInArea.Equals(nullTarget))
					{
						firstTargetInArea = activeTarget;
						gameCam.fakeState = CamMgr.CameraState.runningZoom;
						isTargetInArea = true;
					}
				}

				else
				{
					firstTargetInArea = nullTarget;
					isTargetInArea = false;
				}

				if (isTargetInArea && activeTarget.isActiveAndEnabled)
				{
					float ratio = (cameraDetectionPivot - firstTargetInArea.transform.position.z) / (cameraDetectionPivot - zoomInPivot);

					if (ratio >= 0)
					{
						gameCam.Interpolate(ratio);
					}
				}

				// Check phase during Defense
				if (!(lastState.Equals(gameState)))
				{
					PhaseChange(GameState.defense);
					vacantBall.transform.Find("WildFire").gameObject.SetActive(false);
					enemyKeeperShadow.isKeeper = false;

					PhaseCheck();
				}

				if (isControllable && !isPaused)
				{
					TouchGame();
                }
				break;

			case GameState.shootAtk:
				if (!(lastState.Equals(gameState)))
				{
					// One-time setup for the shot: the shoot chain becomes active, the runner
					// claps and strolls to a random spot, and scoreboard, energy bar and time flow
					// are hidden or stopped.
					currentShootTarget = 0;

					playerKeeper.runnerAnim.ResetTrigger("Revive");
					enemyKeeper.runnerAnim.ResetTrigger("Revive");

					PhaseChange(GameState.shootAtk);

					SoundMgr.GetInstance.PlaySFX(objMgr.goalChance);
                    SoundMgr.GetInstance.SwapBGM(objMgr.afterMultiTarget, 3);
					shootCount = 0;
					activeTarget = shootTargets[0]; firstTargetInArea = nullTarget;

					gameCam.fakeState = CamMgr.CameraState.ordinary;

					// The shoot-ready camera waits 1.5 s so the runner's stroll can begin first.
					timeSaved = Time.time + 1.5f;

					activePlayer.AnimPlayer("ceremonyclaprun");

					activePlayer.RunControl(false, false);

					NodeAndPlayerStop();

					iTween.MoveTo(activePlayer.runner,
					          iTween.Hash("position", new Vector3(Random.Range(-1.5f, 1.5f), 0, -17f),
					          "time", 3f,
					          "easetype", iTween.EaseType.easeInOutQuad));

					enemyKeeperShadow.isKeeper = true;
					scoreboardAnim.SetTrigger("Disappear");

					isTimeFlowing = false;

					energyBarAnim.SetTrigger("Disappear");

					isShootSuccess = true;
				}

				if (Time.time >= timeSaved)
				{
					// Resets the timer to its sentinel so this block runs once, and records the
					// starting gap so the zoom below can be expressed as a fraction of it.
					timeSaved = float.MaxValue;

					activePlayer.RunControl(true, false);
					PlayerPrefs.SetInt("shootState", 0);
					floatSaved = activeTarget.transform.position.z - node.transform.position.z;

					gameCam.fakeState = CamMgr.CameraState.shootReady;
				}

				if (PlayerPrefs.GetInt("shootState") == 0 && gameCam.fakeState.Equals(CamMgr.CameraState.shootReady) && isShootSuccess)
				{
					// Zooms in up to 0.7 as the first shoot target closes. With a starting gap of
					// 10 and a current gap of 4, the value is 0.7 times 0.6, or 0.42.
					gameCam.Interpolate(0.7f * (1f - (activeTarget.transform.position.z - node.transform.position.z) / floatSaved));
				}

				if (isControllable && !isPaused)
				{
					TouchGame();
                }

				break;

			case GameState.shootDef:
				if (!(lastState.Equals(gameState)))
				{
					playerKeeper.runnerAnim.ResetTrigger("Revive");
					enemyKeeper.runnerAnim.ResetTrigger("Revive");

					// The player keeper becomes the active runner, so later keeper animations and
					// touches go through activePlayer.
					activePlayer = playerKeeper;

                    isTimeFlowing = false;
                    firstTargetInArea = nullTarget;

					// Turns the shooting enemy around and runs it toward -3.5 while the ground
					// eases to a stop, then the EnemyShoot coroutine takes over.
					enemies[enemyNumber - 1].runnerTf.eulerAngles = new Vector3(0, 180f, 0);
					enemies[enemyNumber - 1].AnimPlayer("ceremonyclaprun");

					enemies[enemyNumber - 1].RunControl(true, false);
                    mover.SetVelocity(-2f);

                    iTween.MoveTo(enemies[enemyNumber - 1].runner, iTween.Hash("position", new Vector3(enemies[enemyNumber - 1].runnerTf.position.x, 0, -3.5f), "time", .5f, "easetype", iTween.EaseType.linear));
					mover.EaseVelocity(1f, 0f, LeanTweenType.linear);

					enemies[enemyNumber - 1].SetAnimSpeed(0.5f, 0.5f);
					enemyKeeperShadow.isKeeper = false;

					scoreboardAnim.SetTrigger("Disappear");
					energyBarAnim.SetTrigger("Disappear");

					StartCoroutine(EnemyShoot());
				}
				break;
		}

		// Escape is also the Android back button: it closes an open souvenir popup, pauses play,
		// or unpauses when already paused.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!isPaused)
			{
				if (isOnOtherWindow)
				{
					CloseCoinWindow();
					CloseSecretWindow();
				}
				else
				{
					OnApplicationPause(true);
				}
			}
			else
			{
				OnClickUnpause();
			}
		}

        lastState = gameState;
	}
	/// <summary>
	/// Target of Invoke and of iTween oncomplete by name, so renaming it breaks those calls.
	/// </summary>
	void PlayerAndNodeMove()
	{
		if (newGame)
		{
			newGame = false;
		}

		PlayerRandomMove();
	}

	/// <summary>
	/// Sends the active runner to a random point within x -2 to 2 and the node's z range, and names
	/// itself as the oncomplete callback so the movement repeats until iTween.Stop is called on the
	/// runner.
	/// </summary>
	void PlayerRandomMove()
	{
		// iTween.Stop() for player
		iTween.Stop(activePlayer.runner);

		Vector3 randomSpread = new Vector3(
												Random.Range(-2f, 2f),
												0,
												Random.Range(nodeBotPosition, nodeTopPosition)
											);

		// With pivot 1.5 and range 0.5, each leg takes between 1 and 2 seconds.
		float moveTime = playerMoveTimePivot + Random.Range(-playerMoveTimeRange, playerMoveTimeRange);

		// Move to a random point, then repeat on completion
		iTween.MoveTo(activePlayer.runner, iTween.Hash("position", randomSpread,
															  "time", moveTime,
															  "easetype", iTween.EaseType.easeInOutQuad,
															  "oncomplete", "PlayerRandomMove",
															  "oncompletetarget", this.gameObject));

		// The runner leans 15 degrees toward the destination when it moves more than 0.7 sideways,
		// and faces straight ahead otherwise.
		if (randomSpread.x >= activePlayer.runnerTf.position.x)
		{
			if (randomSpread.x - activePlayer.runnerTf.position.x < 0.7f)
			{
				iTween.RotateTo(activePlayer.runner, iTween.Hash("rotation", new Vector3(0f, 0f, 0f),
												  "time", 0.3f,
												  "easetype", iTween.EaseType.easeInOutQuad));
			}

			else
			{
				iTween.RotateTo(activePlayer.runner, iTween.Hash("rotation", new Vector3(0f, 15f, 0f),
												  "time", 0.3f,
												  "easetype", iTween.EaseType.easeInOutQuad));
			}
		}
		else
		{
			if (activePlayer.runnerTf.position.x - randomSpread.x < 0.7f)
			{
				iTween.RotateTo(activePlayer.runner, iTween.Hash("rotation", new Vector3(0f, 0f, 0f),
												  "time", 0.3f,
												  "easetype", iTween.EaseType.easeInOutQuad));

			}

			else
			{
				iTween.RotateTo(activePlayer.runner, iTween.Hash("rotation", new Vector3(0f, -15f, 0f),
												  "time", 0.3f,
												  "easetype", iTween.EaseType.easeInOutQuad));
			}
		}
	}

    /// <summary>
    /// Only the runner's tween is stopped; this also ends the PlayerRandomMove loop.
    /// </summary>
    void NodeAndPlayerStop()
	{
		iTween.Stop(activePlayer.runner);
	}

	/// <summary>
	/// Judges one tap per frame, or rates a target that passed the node as a miss, then updates
	/// energy and music and hands the result to WhatTouchDoes. Field play, the player's shot and
	/// the keeper's defence each have their own branch.
	/// </summary>
	void TouchGame()
    {

        // Touching time, this method is for checking perfect hit only
        int tempVal = -1; // temp for camera state check

        if (!gameState.Equals(GameState.shootAtk) && !gameState.Equals(GameState.shootDef))
        {
            if (isTouchable)
            {
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        // The absolute distance is used, so early and late taps score alike; only
                        // the tempVal for good keeps the side.
                        float distance = Mathf.Abs(activeTarget.transform.position.z - node.transform.position.z);
                        Call(distance);
                        resultList.Add(whatItHit);

                        activeTarget.approachSource.Stop();

                        // The fake target copies the real one before the real one is consumed, so
                        // the feedback appears where the target was.
                        copyTarget.CopyTarget(activeTarget);



                        switch (whatItHit)
                        {
                            case HitResult.perfect:
                                consecutiveMiss = 0;
                                SoundMgr.GetInstance.FadeBGM(objMgr.threeMisses, 0f);
                                numOfPerfect++;
                                tempVal = 1;
                                // A perfect restores the full success reward, a good half of it.
                                ModifyEnergy(GetSuccessReward());

                                break;

                            case HitResult.good:
                                consecutiveMiss = 0;
                                SoundMgr.GetInstance.FadeBGM(objMgr.threeMisses, 0f);

                                ModifyEnergy(GetSuccessReward() * .5f);

                                if (node.transform.position.z < activeTarget.transform.position.z)
                                {
                                    tempVal = 2;
                                }

                                else
                                {
                                    tempVal = 0;
                                }

                                break;

                            case HitResult.miss:
                                consecutiveMiss++;
                                if (consecutiveMiss > 2)
                                {
                                    SoundMgr.GetInstance.SwapBGM(objMgr.threeMisses, 3);
                                }
                                SoundMgr.GetInstance.FadeBGM(4, 0f);
                                // The miss amount combines the team's value, a term that grows
                                // with shots taken and the shoe restore. With a value of -40, two
                                // shots, 0.5 energy per second and no restore, the change is -40 -
                                // 60 = -100.
                                ModifyEnergy(fatigueMissPenalty - shootAttempt * 60 * enemyTeamProperties.energyPerSecond + pd.GetShoeRestore());
                                tempVal = -1;

                                break;
                        }

                        copyTarget.CopyTargetAppear(tempVal, activeTarget, activePlayer.runnerTf.position.x);
                        copyTarget.transform.SetParent(mover.transform);

                        StartCoroutine(WhatTouchDoes());
                    }
                }

                // Timeout: once the node is more than half the target's width past it, the target
                // counts as missed even without a tap.
                if ((node.transform.position.z - activeTarget.transform.position.z) > (activeTarget.GetComponent<Target>().width) / 2)
                {
                    whatItHit = HitResult.miss;
                    resultList.Add(whatItHit);

                    activeTarget.approachSource.Stop();

                    copyTarget.CopyTarget(activeTarget);



                    switch (whatItHit)
                    {
                        case HitResult.perfect:
                            consecutiveMiss = 0;
                            SoundMgr.GetInstance.FadeBGM(objMgr.threeMisses, 0f);
                            numOfPerfect++;
                            ModifyEnergy(GetSuccessReward());
                            tempVal = 1;
                            break;

                        case HitResult.good:
                            consecutiveMiss = 0;
                            SoundMgr.GetInstance.FadeBGM(objMgr.threeMisses, 0f);
                            ModifyEnergy(GetSuccessReward());

                            if (node.transform.position.z < activeTarget.transform.position.z)
                            {
                                tempVal = 2;
                            }

                            else
                            {
                                tempVal = 0;
                            }
                            break;

                        case HitResult.miss:
                            consecutiveMiss++;
                            if (consecutiveMiss > 2)
                            {
                                SoundMgr.GetInstance.SwapBGM(objMgr.threeMisses, 3);
                            }
                            SoundMgr.GetInstance.FadeBGM(4, 0f);
                            ModifyEnergy(fatigueMissPenalty - shootAttempt * 60 * enemyTeamProperties.energyPerSecond + pd.GetShoeRestore());
                            tempVal = -1;

                            break;
                    }

                    copyTarget.CopyTargetAppear(tempVal, activeTarget, activePlayer.runnerTf.position.x);
                    copyTarget.transform.SetParent(mover.transform);

                    StartCoroutine(WhatTouchDoes());
                }
            }
        }

        else if (gameState.Equals(GameState.shootAtk))
        {
            if (isTouchable)
            {
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        float distance = Mathf.Abs(activeTarget.transform.position.z - node.transform.position.z);
                        Call(distance);
                        resultListForShoot.Add(whatItHit);

                        activeTarget.approachSource.Stop();

                        copyTarget.CopyTarget(activeTarget);
                        // Each shot tap costs GetShootCost times the enemy's energy rate, plus the
                        // shoe restore. On the first shot with rate 0.5 that is -50 times 0.5 =
                        // -25.
                        ModifyEnergy(GetShootCost() * enemyTeamProperties.energyPerSecond + pd.GetShoeRestore());



                        switch (whatItHit)
                        {
                            case HitResult.perfect:
                                SoundMgr.GetInstance.PlaySFX(objMgr.perfect);
                                numOfPerfect++;
                                // Counts shoot targets hit, which sets the goal chance if a later
                                // target is missed.
                                currentShootTarget++;
                                tempVal = 1;

                                break;

                            case HitResult.good:
                                if (node.transform.position.z < activeTarget.transform.position.z)
                                {
                                    tempVal = 2;
                                }

                                else
                                {
                                    tempVal = 0;
                                }

                                currentShootTarget++;

                                break;

                            case HitResult.miss:
                                SoundMgr.GetInstance.FadeBGM(4, 0f);
                                tempVal = -1;

                                break;
                        }

                        copyTarget.CopyTargetAppear(tempVal, activeTarget, 0f);
                        copyTarget.transform.SetParent(mover.transform);
                        StartCoroutine(WhatTouchDoes());
                    }
                }

                if ((node.transform.position.z - activeTarget.transform.position.z) > (activeTarget.width) / 2)
                {
                    // A shoot target that passes untouched still costs the shot energy.
                    ModifyEnergy(GetShootCost() * enemyTeamProperties.energyPerSecond + pd.GetShoeRestore());

                    whatItHit = HitResult.miss;
                    resultListForShoot.Add(whatItHit);

                    activeTarget.approachSource.Stop();

                    copyTarget.CopyTarget(activeTarget);

                    switch (whatItHit)
                    {
                        case HitResult.perfect:
                            numOfPerfect++;
                            tempVal = 1;
                            break;

                        case HitResult.good:
                            if (node.transform.position.z < activeTarget.transform.position.z)
                            {
                                tempVal = 2;
                            }

                            else
                            {
                                tempVal = 0;
                            }

                            break;

                        case HitResult.miss:
                            SoundMgr.GetInstance.FadeBGM(4, 0f);
                            tempVal = -1;

                            break;
                    }

                    copyTarget.CopyTargetAppear(tempVal, activeTarget, 0);
                    copyTarget.transform.SetParent(mover.transform);
                    StartCoroutine(WhatTouchDoes());
                }
            }
        }

        else if (gameState.Equals(GameState.shootDef))
        {
            // The keeper's defence uses the same judging but changes no energy.
            if (isTouchable)
            {
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        float distance = Mathf.Abs(activeTarget.transform.position.z - node.transform.position.z);
                        Call(distance);
                        resultListForShoot.Add(whatItHit);

                        copyTarget.CopyTarget(activeTarget);

                        switch (whatItHit)
                        {
                            case HitResult.perfect:
                                SoundMgr.GetInstance.PlaySFX(objMgr.perfect);
                                numOfPerfect++;
                                tempVal = 1;

                                break;

                            case HitResult.good:
                                if (node.transform.position.z < activeTarget.transform.position.z)
                                {
                                    tempVal = 2;
                                }

                                else
                                {
                                    tempVal = 0;
                                }

                                break;
                            case HitResult.miss:
                                SoundMgr.GetInstance.FadeBGM(4, 0f);
                                tempVal = -1;

                                break;
                        }

                        copyTarget.CopyTargetAppear(tempVal, activeTarget, 0f);
                        copyTarget.transform.SetParent(mover.transform);

                        StartCoroutine(WhatTouchDoes());
                    }
                }

                if ((node.transform.position.z - activeTarget.transform.position.z) > (activeTarget.width) / 2)
                {
                    whatItHit = HitResult.miss;
                    resultListForShoot.Add(whatItHit);

                    copyTarget.CopyTarget(activeTarget);

                    switch (whatItHit)
                    {
                        case HitResult.perfect:
                            numOfPerfect++;
                            tempVal = 1;

                            break;

                        case HitResult.good:
                            if (node.transform.position.z < activeTarget.transform.position.z)
                            {
                                tempVal = 2;
                            }

                            else
                            {
                                tempVal = 0;
                            }

                            break;

                        case HitResult.miss:
                            tempVal = -1;

                            break;
                    }

                    copyTarget.CopyTargetAppear(tempVal, activeTarget, 0);
                    copyTarget.transform.SetParent(mover.transform);

                    StartCoroutine(WhatTouchDoes());
                }
            }
        }
    }

    /// <summary>
    /// Starts or parks target groups for gamePhase: ordinary runs the eight ordinary targets, seven
    /// only the ace, ten only the special, shoot only the shoot chain, and none resets everything.
    /// The velocity multiples passed to Initialize park targets away from play.
    /// </summary>
    void PhaseCheck()
	{
		// Initialize every kinds of targets regarding to its GamePhase
		switch (gamePhase)
		{
			case GamePhase.none:
				
					for (int i = 0; i < targets.Count; i++)
					{
						targets[i].Initialize();
					}

					for (int i = 0; i < shootTargets.Count; i++)
					{
						shootTargets[i].Initialize();
					}
				
				break;

			case GamePhase.ordinary:
				// The named targets are re-initialized with three times their velocity, keeping
				// them out of play until their phase starts.
				aceTarget.Initialize(aceVelocity * 3f);
				specialTarget.Initialize(specialVelocity * 3f);
				for (int i = 0; i < ordinaryTargets.Count; i++)
				{
					ordinaryTargets[i].started = true;
				}
				break;

			case GamePhase.seven:
				for (int i = 0; i < ordinaryTargets.Count; i++)
				{
					ordinaryTargets[i].started = false;
					// The ordinary targets stop and are re-initialized with ten times the normal
					// velocity while the ace runs alone.
					ordinaryTargets[i].Initialize(normalVelocity * 10);
				}

				specialTarget.Initialize(specialVelocity * 3f);

				aceTarget.started = true;
				break;

			case GamePhase.ten:
				for (int i = 0; i < ordinaryTargets.Count; i++)
				{
					ordinaryTargets[i].started = false;
				}

				aceTarget.Initialize();

				specialTarget.started = true;
				break;

			case GamePhase.shoot:
				for (int i = 0; i < ordinaryTargets.Count; i++)
				{
					ordinaryTargets[i].Initialize();
				}

				aceTarget.Initialize();
				specialTarget.Initialize();


				for (int i = 0; i < shootTargets.Count; i++)
				{
					shootTargets[i].started = true;
				}


				break;
		}
	}

	/// <summary>
	/// Moves the ball to the named side's active runner, or to the loose ball for none. It stops
	/// any tween on the loose ball first and relinks the ball shadow; isPlayerLostBall is not read.
	/// </summary>
	public void BallCatch(WhichTeam team, bool isPlayerLostBall = true)
	{
		iTween.Stop(vacantBall);

		switch (team)
		{
			case WhichTeam.player:
				activePlayer.ball.SetActive(true);
				activeEnemy.ball.SetActive(false);
				vacantBall.SetActive(false);

				ballShadow.linkedObject = activePlayer.ball;
				break;

			case WhichTeam.enemy:
				activePlayer.ball.SetActive(false);
				activeEnemy.ball.SetActive(true);
				vacantBall.SetActive(false);

				ballShadow.linkedObject = activeEnemy.ball;
				break;

			case WhichTeam.none:
				activePlayer.ball.SetActive(false);
				activeEnemy.ball.SetActive(false);
				vacantBall.SetActive(true);

				ballShadow.linkedObject = vacantBall;
				break;
		}
	}

	/// <summary>
	/// Gives the ball to a keeper or frees it; the player and enemy cases only turn that keeper's
	/// ball on and leave the other side's balls as they were.
	/// </summary>
	public void KeeperBallCatch(WhichTeam team)
	{
		switch (team)
		{
			case WhichTeam.player:
				playerKeeper.ball.SetActive(true);
				vacantBall.SetActive(false);
				ballShadow.linkedObject = playerKeeper.ball;
				break;

			case WhichTeam.enemy:
				enemyKeeper.ball.SetActive(true);
				vacantBall.SetActive(false);
				ballShadow.linkedObject = enemyKeeper.ball;
				break;

			case WhichTeam.none:
				playerKeeper.ball.SetActive(false); enemyKeeper.ball.SetActive(false);
				vacantBall.SetActive(true);
				ballShadow.linkedObject = vacantBall;
				break;
		}
	}

	void TimeControl()
	{
	}

	/// <summary>
	/// Turns a tap distance into whatItHit. Outside the shoot phase the zones come from the enemy
	/// runner's difficulty (number 7 ace, 10 special, else normal): perfect within perfect-share
	/// times half-width, good within half-width. In the shoot phase the active target's own values
	/// are used.
	/// </summary>
	public void Call(float distance)
	{
		if (!gamePhase.Equals(GamePhase.shoot))
		{
			float perfectThreshold = 0;
			float goodThreshold = 0;

			// enemyNumber equals the active target's number, so the case picks the zones matching
			// the target in play.
			switch (enemyNumber)
			{
				case 10:
					perfectThreshold = specialPerfect / (specialPerfect + specialGood) * specialWidth / 2;
					goodThreshold = specialWidth / 2;

					break;

				case 7:
					perfectThreshold = acePerfect / (acePerfect + aceGood) * aceWidth / 2;
					goodThreshold = aceWidth / 2;

					break;

				default:
					// With normalPerfect 1, normalTotal 3 and width 1.2, perfect is within 0.2 and
					// good within 0.6; 0.45 is good, 0.7 a miss.
					perfectThreshold = normalPerfect / normalTotal * normalWidth / 2;
					goodThreshold = normalWidth / 2;
					break;
			}

			if (distance <= perfectThreshold)
			{
				whatItHit = HitResult.perfect;
			}

			else if (distance <= goodThreshold)
			{
				whatItHit = HitResult.good;
			}

			else
			{
				whatItHit = HitResult.miss;
			}
		}

		else
		{
			// Shoot targets other than the last have a perfect share of 0, so only the last can
			// yield perfect at a non-zero distance.
			if (distance <= activeTarget.perfect / activeTarget.total * activeTarget.width / 2)
			{
				whatItHit = HitResult.perfect;
			}

			else if (distance <= activeTarget.width / 2)
			{
				whatItHit = HitResult.good;
			}

			else
			{
				whatItHit = HitResult.miss;
			}
		}

	}

	/// <summary>
	/// Plays the outcome of a judgment for the current state and advances the match. Field hits
	/// consume the target and move to the next enemy, field misses hand the ball to the next runner
	/// and switch sides, shot results score and choose the next reset, halftime or game over. It is
	/// started once per judgment and relies on gameState and whatItHit still holding the values
	/// from that judgment.
	/// </summary>
	IEnumerator WhatTouchDoes()
	{
		int rand = 0;
		switch (gameState)
		{
			case GameState.none:
				break;
			case GameState.offense:
				switch (whatItHit)
				{
					case HitResult.perfect:
						{
							GreenOut();

							SetClouds();

							Handheld.Vibrate();
							StartCoroutine(ReactColorChange(true));
							audMgr.SetTeamState(true, 2);
							audMgr.SetTeamState(false, 0);
							// Time slows to 0.3 so the reaction plays in slow motion; the
							// WaitForSeconds below run on scaled time, so 0.2 s lasts about 0.67 s
							// of real time.
							targetResultImage.text = perfectResult[Random.Range(0, 4)];

							Time.timeScale = defaultTimeScale * 0.3f;

							NodeAndPlayerStop();
							node.isFollowing = false;

							StartCoroutine(node.NodeBlinking(Color.white));

							mover.Add(node.transform);

							int temp = -1;

							// A next target still outside the area means this is a single hit;
							// otherwise the hit is part of a run and the 20-based reactions play.
							if (activeTarget.nextTarget.whereAmI.Equals(Target.WhereAmI.outArea))
							{
								// When runner and enemy are within 0.5 sideways the close-range
								// reactions (the chicken dodge or the air jump) are used,
								// otherwise the charge reactions.
								if (Mathf.Abs(activePlayer.transform.position.x - enemies[enemyNumber - 1].transform.position.x) < 0.5f)
								{
									do
									{
										rand = Random.Range(0, 2);
										currentAnim = rand;
									} while (currentAnim == previousAnim);

									previousAnim = currentAnim;

									switch (rand)
									{
										case 0:
											{
												StartCoroutine(activePlayer.PlayerDefense(true, true, 0, whatItHit));
												StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 5, whatItHit));
												chickens.GoChickenGo(enemies[enemyNumber - 1].runnerTf.position);

												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.perfect);
												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodChicken);
												temp = 0;

												gameCam.fakeState = CamMgr.CameraState.touchZoomEgg;

											}
											break;

										case 1:
											{
												// The air-jump reaction is not used for runners 7
												// and 10; they fall back to the chicken dodge.
												if (playerNumber == 7 || playerNumber == 10)
												{
													StartCoroutine(activePlayer.PlayerDefense(true, true, 0, whatItHit));
													StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 5, whatItHit));
													chickens.GoChickenGo(enemies[enemyNumber - 1].runnerTf.position);

													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.perfect);
													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodChicken);
													temp = 0;

													gameCam.fakeState = CamMgr.CameraState.touchZoomEgg;
												}

												else
												{
													StartCoroutine(activePlayer.PlayerDefense(true, true, 3, whatItHit));
													StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 8, whatItHit));

													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.airFly);
													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.airFly2);
													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.perfect);
													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodJump, .75f + 1.4f);
													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.crowdShout,.75f + 2.05f);

													gameCam.fakeState = CamMgr.CameraState.touchZoom1;
												}

											}
											break;
									}
								}

								else
								{
									do
									{
										rand = Random.Range(0, 3);
										currentAnim = rand + 10;
									} while (currentAnim == previousAnim);

									previousAnim = currentAnim;

									StartCoroutine(activePlayer.PlayerDefense(true, true, 1, whatItHit));
									StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, rand, whatItHit));

									switch (rand)
									{
										case 0:
											{
												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.perfect);
												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodChargeFrontroll);

												gameCam.fakeState = CamMgr.CameraState.touchZoom1;
											}
											break;

										case 1:
											{
												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.perfect);
												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodCharge);

												gameCam.fakeState = CamMgr.CameraState.touchZoom1;

											}
											break;

										case 2:
											{
												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.perfect);
												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodCharge);

												gameCam.fakeState = CamMgr.CameraState.touchZoom1;
											}
											break;
									}
								}
							}

							else
							{
								do
								{
									rand = Random.Range(0, 3);
									currentAnim = rand + 20;
								} while (currentAnim == previousAnim);

								previousAnim = currentAnim;

								switch (rand)
								{
									case 0:
										{
											StartCoroutine(activePlayer.PlayerDefense(true, false, 0, whatItHit));
											StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 6, whatItHit));
											SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.perfect);
											SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodJump);

											gameCam.fakeState = CamMgr.CameraState.missLessZoom;
										}
										break;

									case 1:
										{
											StartCoroutine(activePlayer.PlayerDefense(true, false, 1, whatItHit));
											StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 6, whatItHit));
											SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.perfect);
											SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodSomersault);

											gameCam.fakeState = CamMgr.CameraState.missLessZoom;
										}
										break;

									case 2:
										{
											StartCoroutine(activePlayer.PlayerDefense(true, false, 2, whatItHit));
											StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 7, whatItHit));

											SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.perfect);
											SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodSpin);

											gameCam.fakeState = CamMgr.CameraState.missLessZoom;
										}
										break;
								}
							}

							activeTarget.Initialize();
							activeTarget.whereAmI = Target.WhereAmI.outArea;

							// Removes the head, which matches the cleared target because ordinary
							// targets are cleared in number order and the list is kept in that
							// order.
							if (ordinaryTargets.Contains(activeTarget))
							{
								ordinaryTargets.RemoveAt(0);
							}

							// enemyNumber now names the next enemy and target; the scoreboard
							// counts down after a short fade.
							enemyNumber += 1;
							ScoreboardUpdate(false, WhichTeam.enemy);

							activeTarget = activeTarget.nextTarget;

							// move is true when the new active target is not yet in the area,
							// meaning the run of hits ended and the runner may resume random
							// movement.
							bool move = activeTarget.whereAmI.Equals(Target.WhereAmI.outArea);

							if (move && temp == 0)
							{
								gameCam.fakeState = CamMgr.CameraState.touchZoomEgg;
							}

							else
							{
								gameCam.fakeState = CamMgr.CameraState.touchZoom1;
							}



							// Script that control BGM
							if (move == false && isMultiTarget == false)
							{
								isMultiTarget = true;
								multiTargetNum = 1;
								SoundMgr.GetInstance.PlaySFX(objMgr.enterMultitarget);
							}

							else if (move == false && isMultiTarget == true)
							{
								multiTargetNum += 1;
							}

							else if (move && isMultiTarget == true)
							{
								multiTargetNum += 1;
								if (multiTargetNum >= 3)
								{
                                    SoundMgr.GetInstance.SwapBGM(objMgr.afterMultiTarget, 2, 2.6f);
								}

								isMultiTarget = false;
							}

							yield return new WaitForSeconds(0.2f);

							Time.timeScale = defaultTimeScale;

							// Together with the slowed 0.2 s, the reaction plays for about 3
							// seconds before play resumes.
							yield return new WaitForSeconds(2.3f);

							if (move)
							{
								PlayerAndNodeMove();
							}

							// Check player number, activate ace or special target in this step
							CheckPlayerNumber();

							// Phase changes happen after the reaction. Enemy 7 brings the ace,
							// enemy 10 the special, and enemy 8 relays out the remaining ordinary
							// targets (8 and 9) that were pushed far away after target 6.
							if (enemyNumber == 7)
							{
								gamePhase = GamePhase.seven;
								PhaseCheck();
							}

							else if (enemyNumber == 10)
							{
								gamePhase = GamePhase.ten;
								PhaseCheck();
							}

							else
							{
								gamePhase = GamePhase.ordinary;

								if (enemyNumber == 8)
								{
									TargetRearrange(GameState.offense, normalVelocity * 2.5f);
									PhaseCheck();
								}
							}

							// The center circle moves when the ace phase starts; with false
							// passed, the meaning belongs to CenterLine.
							if (enemyNumber == 7)
							{
								centerCircle.SetPosition(false);
							}
						}
						break;

					case HitResult.good:
						{
							SetClouds();

							StartCoroutine(ReactColorChange(true));
							audMgr.SetTeamState(true, 1);
							audMgr.SetTeamState(false, 0);
							targetResultImage.text = goodResult[Random.Range(0, 4)];

							node.isFollowing = false;
							StartCoroutine(node.NodeBlinking(Color.white));

							Time.timeScale = defaultTimeScale * 0.3f;

							NodeAndPlayerStop();

							mover.Add(node.transform);

							int temp = -1;

							if (activeTarget.nextTarget.whereAmI.Equals(Target.WhereAmI.outArea))
							{
								if (Mathf.Abs(activePlayer.transform.position.x - enemies[enemyNumber - 1].transform.position.x) < 0.5f)
								{
									do
									{
										rand = Random.Range(0, 2);
										currentAnim = rand;
									} while (currentAnim == previousAnim);

									previousAnim = currentAnim;

									switch (rand)
									{
										case 0:
											{
												StartCoroutine(activePlayer.PlayerDefense(true, true, 0, whatItHit));
												StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 5, whatItHit));
												chickens.GoChickenGo(enemies[enemyNumber - 1].runnerTf.position);

												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodChicken);
												temp = 0;

											}
											break;

										case 1:
											{
												if (playerNumber == 7 || playerNumber == 10)
												{
													StartCoroutine(activePlayer.PlayerDefense(true, true, 0, whatItHit));
													StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 5, whatItHit));
                                                    chickens.GoChickenGo(enemies[enemyNumber - 1].runnerTf.position);

													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodChicken);
													temp = 0;

													gameCam.fakeState = CamMgr.CameraState.touchZoomEgg;
												}

												else
												{
													StartCoroutine(activePlayer.PlayerDefense(true, true, 3, whatItHit));
													StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 8, whatItHit));

													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.airFly);
													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.airFly2);
													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodJump, .75f + 1.4f);
													SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.crowdShout, .75f + 2.05f);

													gameCam.fakeState = CamMgr.CameraState.touchZoom1;
												}
											}
											break;
									}

								}

								else
								{
									do
									{
										rand = Random.Range(0, 3);
										currentAnim = rand + 10;
									} while (currentAnim == previousAnim);

									previousAnim = currentAnim;

									StartCoroutine(activePlayer.PlayerDefense(true, true, 1, whatItHit));
									StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, rand, whatItHit));

									switch (rand)
									{
										case 0:
											{
												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodChargeFrontroll);
											}
											break;

										case 1:
											{
												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodCharge);
											}
											break;

										case 2:
											{
												SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodCharge);
											}
											break;
									}

								}
							}

							else
							{
								do
								{
									rand = Random.Range(0, 3);
									currentAnim = rand + 20;
								} while (currentAnim == previousAnim);

								previousAnim = currentAnim;

								switch (rand)
								{
									case 0:
										{
											StartCoroutine(activePlayer.PlayerDefense(true, false, 0, whatItHit));
											StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 6, whatItHit));
											SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodJump);
										}
										break;

									case 1:
										{
											StartCoroutine(activePlayer.PlayerDefense(true, false, 1, whatItHit));
											StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 6, whatItHit));
											SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodSomersault);
										}
										break;

									case 2:
										{
											StartCoroutine(activePlayer.PlayerDefense(true, false, 2, whatItHit));
											StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(false, 7, whatItHit));
											SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodSpin);
										}
										break;
								}
							}

							activeTarget.Initialize();

							if (ordinaryTargets.Contains(activeTarget))
							{
								ordinaryTargets.RemoveAt(0);
							}


							enemyNumber += 1;
							ScoreboardUpdate(false, WhichTeam.enemy);

							activeTarget = activeTarget.nextTarget;

							bool move = activeTarget.whereAmI.Equals(Target.WhereAmI.outArea);

							if (move && temp == 0)
							{
								gameCam.fakeState = CamMgr.CameraState.touchZoomEgg;
							}

							else
							{
								gameCam.fakeState = CamMgr.CameraState.touchZoom1;
							}

							// Script that control BGM
							if (move == false && isMultiTarget == false)
							{
								isMultiTarget = true;
                                multiTargetNum = 1;
                                SoundMgr.GetInstance.PlaySFX(objMgr.enterMultitarget);
							}

							else if (move == false && isMultiTarget == true)
							{
								multiTargetNum += 1;
							}

							else if (move && isMultiTarget == true)
							{
								multiTargetNum += 1;
								if (multiTargetNum >= 3)
								{
									SoundMgr.GetInstance.SwapBGM(objMgr.afterMultiTarget, 2, 2.6f);
								}

								isMultiTarget = false;
							}

							yield return new WaitForSeconds(0.2f);

							Time.timeScale = defaultTimeScale;

							yield return new WaitForSeconds(2.3f);

							if (move)
							{
								PlayerAndNodeMove();
							}

							// Check player number, activate ace or special in this step
							CheckPlayerNumber();

							if (enemyNumber == 7)
							{
								gamePhase = GamePhase.seven;
								PhaseCheck();
							}

							else if (enemyNumber == 10)
							{
								gamePhase = GamePhase.ten;
								PhaseCheck();
							}

							else
							{
								gamePhase = GamePhase.ordinary;

								if (enemyNumber == 8)
								{
									// The good branch relays with 1.5 times the normal velocity
									// where the perfect branch uses 2.5, so a good hit brings
									// targets 8 and 9 in closer.
									TargetRearrange(GameState.offense, normalVelocity * 1.5f);
									PhaseCheck();
								}
							}

							if (enemyNumber == 7)
							{
								centerCircle.SetPosition(false);
							}
						}
						break;

					case HitResult.miss:
						{
							SetClouds();

							SoundMgr.GetInstance.PlaySFX(objMgr.missGiggles[Random.Range(0, objMgr.missGiggles.Length)]);
							StartCoroutine(ReactColorChange(false));

							WhiteOut();

							audMgr.SetTeamState(true, 0);
							audMgr.SetTeamState(false, 2);
							targetResultImage.text = missResult[Random.Range(0, 4)];

							// A miss resets every ordinary target and parks the named ones; the
							// layout is rebuilt below for defense.
							for (int i = 0; i < ordinaryTargets.Count; i++)
							{
								ordinaryTargets[i].Initialize();
							}

							if (SoundMgr.GetInstance.isClipPlaying(objMgr.afterMultiTarget))
							{
								SoundMgr.GetInstance.FadeBGM(objMgr.afterMultiTarget, 0f);
							}

							aceTarget.Initialize(aceVelocity * 3f);
							specialTarget.Initialize(specialVelocity * 3f);

							CheckPlayerNumber();
							NodeAndPlayerStop();

							node.isFollowing = false;

							StartCoroutine(node.NodeBlinking(Color.red));
                            		

							mover.Add(node.transform);

							do
							{
								rand = Random.Range(0, 2);
								currentAnim = rand + 40;
							} while (currentAnim == previousAnim);

							previousAnim = currentAnim;

							switch (rand)
							{
								case 0:
									{
										StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(true, 0, whatItHit));
										StartCoroutine(activePlayer.PlayerDefense(false, false, 0, whatItHit));
										SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.missTackled);
									}
									break;

								case 1:
									{
										StartCoroutine(enemies[enemyNumber - 1].EnemyAttack(true, 1, whatItHit));
										StartCoroutine(activePlayer.PlayerDefense(false, false, 1, whatItHit));
										SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.missBumped);
									}
									break;
							}


							mover.SetVelocity(0f);

							// Enemies still to come stop; the current enemy keeps the ball for the
							// defense phase.
							for (int i = 0; i < enemies.Length; i++)
							{
								if (enemies[i].number > enemyNumber)
								{
									StartCoroutine(enemies[i].StopOnMiss());
								}
							}

							isMultiTarget = false;

							// The reaction runs for 0.4 s before the ball changes hands.
							yield return new WaitForSeconds(.4f);


							float enemyPos = enemies[enemyNumber - 1].transform.position.z;
							dyingPlayer = activePlayer;

							// playerNumber is 1-based, so this index is the next runner in line.
							activePlayer = players[playerNumber];

							// Index 10 is the keeper. Any other runner takes over in the field;
							// reaching the keeper sets up the enemy shot instead.
							if (playerNumber != players.Length - 1)
							{
								activePlayer.runnerAnim.SetBool("IsRunning", true);
								// Worked example: with the enemy at z -8 and nodeBotPosition -14,
								// the new runner starts at -14 - 5 = -19. The mover then shifts
								// its children 5 along z, so the runner ends at -14 and the enemy
								// at -3.
								activePlayer.transform.position = new Vector3(activePlayer.transform.position.x, activePlayer.transform.position.y, nodeBotPosition - (-3 - enemyPos));
								gameCam.fakeState = CamMgr.CameraState.slowOrdinary;

								mover.Add(dyingPlayer.transform);
								mover.Add(activePlayer.transform);
								mover.Add(enemies[enemyNumber - 1].transform);

								mover.moveByVelocity = false;

								iTween.MoveBy(mover.gameObject, iTween.Hash("z", (-3f - enemyPos), "speed", slowCameraSpeed, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "Initialize"));
								mover.SetVelocity(runningSpeed);

								// Waits for the shift to finish; its duration is distance over
								// slowCameraSpeed, the same figure passed to iTween as speed.
								yield return new WaitForSeconds((-3f - enemyPos) / slowCameraSpeed);
								yield return null;

								mover.Add(dyingPlayer.transform);

								StartCoroutine(node.NodeAppear());

								for (int i = 0; i < enemies.Length; i++)
								{
									if (enemies[i].number >= enemyNumber)
									{
										enemies[i].isRunning = true;
									}
								}
							}

							else
							{
								gameCam.fakeState = CamMgr.CameraState.enemyShoot;

								mover.Add(dyingPlayer.transform);
								mover.Add(enemies[enemyNumber - 1].runnerTf);

								mover.moveByVelocity = false;

								iTween.MoveBy(mover.gameObject, iTween.Hash("z", (-3f - enemyPos), "speed", slowCameraSpeed, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "Initialize"));
								mover.SetVelocity(-runningSpeed * 2);

				

								// With no runners left before the keeper, the ground reverses and
								// every enemy but the shooter is hidden for the shot on goal.
								enemiesMoving = false;

								yield return new WaitForSeconds((-3f - enemyPos) / slowCameraSpeed);
								yield return null;

								mover.Remove(enemies[enemyNumber - 1].runnerTf);

								enemiesMoving = false;

								mover.Add(dyingPlayer.transform);

								for (int i = 0; i < enemies.Length; i++)
								{
									if (enemies[i].number != enemyNumber)
									{
										enemies[i].SetActive(false);
									}
								}
							}

							// Lays out the defense targets, then again after the phase is set for
							// enemies 7, 8 and 10, so the layout matches the new phase.
							TargetRearrange(GameState.defense);

							if (enemyNumber == 7)
							{
								gamePhase = GamePhase.seven;
								TargetRearrange(GameState.defense);
								PhaseCheck();
							}

							else if (enemyNumber == 10)
							{
								gamePhase = GamePhase.ten;
								TargetRearrange(GameState.defense);
								PhaseCheck();
							}

							else
							{
								gamePhase = GamePhase.ordinary;

								if (enemyNumber == 8)
								{
									TargetRearrange(GameState.defense);
									PhaseCheck();
								}
							}

							fakeState = GameState.defense;

							TargetRearrange(GameState.defense);

							// Enemies still to come, other than the ace, the special and the
							// keeper, are repositioned for the new phase.
							for (int i = 0; i < enemies.Length; i++)
							{
								if (enemies[i].number > enemyNumber && enemies[i].number != 7 && enemies[i].number < 10 && enemies[i] != enemyKeeper)
								{
									enemies[i].Relocate();
								}
							}

							// The player side loses a runner; reaching 11 below triggers the
							// keeper's defence.
							playerNumber += 1;
							ScoreboardUpdate(false, WhichTeam.player);
						}
						break;
				}

				// After the tenth enemy is passed enemyNumber reaches 11 and the shot on goal
				// starts; after the tenth runner is lost playerNumber reaches 11 and the enemy
				// shoots.
				if (enemyNumber == (enemies.Length))
				{
					fakeState = GameState.shootAtk;
					gamePhase = GamePhase.shoot;
					PhaseCheck();
				}

				else if (playerNumber == (players.Length))
				{
					fakeState = GameState.shootDef;
					gamePhase = GamePhase.none;
					PhaseCheck();
				}

				// From enemy 3 onward, each newly reached enemy has a 40% chance to bring in the
				// next referee, if none is on the field and fewer than three have appeared.
				if (enemyNumber > 2 && enemyNumber != enemyRefereeAppearNum && refereeIdx < 3 && !Referee.isRefreeOnField && Random.value < .4f)
				{
					referees[refereeIdx].SetPosition();
					refereeIdx += 1;
					enemyRefereeAppearNum = enemyNumber;
				}

				break;
			case GameState.defense:
				switch (whatItHit)
				{
					case HitResult.perfect:
						{
							GreenOut();

							SetClouds();
							// In defense a hit wins the ball back, so the node fades out and play
							// turns to offense once the reaction ends.
							StartCoroutine(node.NodeDisappear());

							Handheld.Vibrate();
							StartCoroutine(ReactColorChange(true));
							audMgr.SetTeamState(true, 2);
							audMgr.SetTeamState(false, 0);
							targetResultImage.text = perfectResult[Random.Range(0, 4)];

							Time.timeScale = defaultTimeScale * 0.3f;

							NodeAndPlayerStop();
							node.isFollowing = false;

							StartCoroutine(node.NodeBlinking(Color.white));

							mover.Add(node.transform);

							do
							{
								rand = Random.Range(0, 2);
								currentAnim = rand + 50;
							} while (currentAnim == previousAnim);

							previousAnim = currentAnim;

							switch (rand)
							{
								case 0:
									{
										StartCoroutine(activePlayer.PlayerAttack(true, 0, whatItHit));
										StartCoroutine(enemies[enemyNumber - 1].EnemyDefense(false, 0, whatItHit));
										SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.perfect);
										SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodTackle);

										gameCam.fakeState = CamMgr.CameraState.touchZoom1;
									}
									break;

								case 1:
									{
										StartCoroutine(activePlayer.PlayerAttack(true, 1, whatItHit));
										StartCoroutine(enemies[enemyNumber - 1].EnemyDefense(false, 1, whatItHit));
										SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.perfect);
										SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodBump);

										gameCam.fakeState = CamMgr.CameraState.touchZoom1;
									}
									break;
							}

							activeTarget.Initialize();

							if (ordinaryTargets.Contains(activeTarget))
							{
								ordinaryTargets.RemoveAt(0);
							}

							enemyNumber += 1;
							ScoreboardUpdate(false, WhichTeam.enemy);

							activeTarget = activeTarget.nextTarget;

							bool move = activeTarget.whereAmI.Equals(Target.WhereAmI.outArea);

							yield return new WaitForSeconds(0.2f);

							Time.timeScale = defaultTimeScale;

							yield return new WaitForSeconds(2.3f);

							// Targets are laid out for offense before the runner starts moving,
							// since fakeState only becomes offense at the end of this branch.
							TargetRearrange(GameState.offense);
							PlayerAndNodeMove();

							// Check player number, activate ace or special in this step
							CheckPlayerNumber();

							if (enemyNumber == 7)
							{
								gamePhase = GamePhase.seven;
								PhaseCheck();
							}

							else if (enemyNumber == 10)
							{
								gamePhase = GamePhase.ten;
								PhaseCheck();
							}

							else
							{
								gamePhase = GamePhase.ordinary;

								if (enemyNumber == 8)
								{
									TargetRearrange(GameState.offense);
									PhaseCheck();
								}
							}

							for (int i = 0; i < enemies.Length; i++)
							{
								if (enemies[i].number > enemyNumber && enemies[i].number != 7 && enemies[i].number < 10 && enemies[i] != enemyKeeper)
								{
									enemies[i].Relocate();
								}
							}

							// Set last, so Update shows the offense banner only after the layout
							// and relocation are done.
							fakeState = GameState.offense;

							if (enemyNumber == 7)
							{
								centerCircle.SetPosition(false);
							}

						}
						break;

					case HitResult.good:
						{
							SetClouds();
							StartCoroutine(node.NodeDisappear());

							StartCoroutine(ReactColorChange(true));
							audMgr.SetTeamState(true, 1);
							audMgr.SetTeamState(false, 0);
							targetResultImage.text = goodResult[Random.Range(0, 4)];

							node.isFollowing = false;
							StartCoroutine(node.NodeBlinking(Color.white));

							Time.timeScale = defaultTimeScale * 0.3f;

							NodeAndPlayerStop();

							mover.Add(node.transform);

							do
							{
								rand = Random.Range(0, 2);
								currentAnim = rand + 50;
							} while (currentAnim == previousAnim);

							previousAnim = currentAnim;

							switch (rand)
							{
								case 0:
									{
										StartCoroutine(activePlayer.PlayerAttack(true, 0, whatItHit));
										StartCoroutine(enemies[enemyNumber - 1].EnemyDefense(false, 0, whatItHit));
										SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodTackle);

										gameCam.fakeState = CamMgr.CameraState.touchZoom1;
									}
									break;

								case 1:
									{
										StartCoroutine(activePlayer.PlayerAttack(true, 1, whatItHit));
										StartCoroutine(enemies[enemyNumber - 1].EnemyDefense(false, 1, whatItHit));
										SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.goodBump);
									}
									break;
							}

							activeTarget.Initialize();

							if (ordinaryTargets.Contains(activeTarget))
							{
								ordinaryTargets.RemoveAt(0);
							}

							enemyNumber += 1;
							ScoreboardUpdate(false, WhichTeam.enemy);

							activeTarget = activeTarget.nextTarget;

							bool move = activeTarget.whereAmI.Equals(Target.WhereAmI.outArea);

							yield return new WaitForSeconds(0.2f);

							Time.timeScale = defaultTimeScale;

							yield return new WaitForSeconds(2.3f);

							TargetRearrange(GameState.offense);
							PlayerAndNodeMove();

							// Check player number, activate ace or special in this step
							CheckPlayerNumber();

							if (enemyNumber == 7)
							{
								gamePhase = GamePhase.seven;
								PhaseCheck();
							}

							else if (enemyNumber == 10)
							{
								gamePhase = GamePhase.ten;
								PhaseCheck();
							}

							else
							{
								gamePhase = GamePhase.ordinary;

								if (enemyNumber == 8)
								{
									TargetRearrange(GameState.offense);
									PhaseCheck();
								}
							}

							for (int i = 0; i < enemies.Length; i++)
							{
								if (enemies[i].number > enemyNumber && enemies[i].number != 7 && enemies[i].number < 10 && enemies[i] != enemyKeeper)
								{
									enemies[i].Relocate();
								}
							}


							fakeState = GameState.offense;

							if (enemyNumber == 7)
							{
								centerCircle.SetPosition(false);
							}
						}
						break;

					case HitResult.miss:
						{
							SetClouds();

							// Same miss flow as in offense, but here the node is also tweened to
							// playerStandingPos and restarts random movement through its
							// oncomplete callback.
							SoundMgr.GetInstance.PlaySFX(objMgr.missGiggles[Random.Range(0, objMgr.missGiggles.Length)]);
							StartCoroutine(ReactColorChange(false));
							audMgr.SetTeamState(true, 0);
							audMgr.SetTeamState(false, 1);
							targetResultImage.text = missResult[Random.Range(0, 4)];

							for (int i = 0; i < ordinaryTargets.Count; i++)
							{
								ordinaryTargets[i].Initialize();
							}

							aceTarget.Initialize(aceVelocity * 3f);
							specialTarget.Initialize(specialVelocity * 3f);

							CheckPlayerNumber();
							NodeAndPlayerStop();

							node.isFollowing = false;
							StartCoroutine(node.NodeBlinking(Color.red));

							mover.Add(node.transform);

							do
							{
								rand = Random.Range(0, 2);
								currentAnim = rand + 60;
							} while (currentAnim == previousAnim);

							previousAnim = currentAnim;

							switch (rand)
							{
								case 0:
									{
										StartCoroutine(enemies[enemyNumber - 1].EnemyDefense(true, 0, whatItHit));
										StartCoroutine(activePlayer.PlayerAttack(false, 1, whatItHit));
										SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.missBump);
									}
									break;

								case 1:
									{
										StartCoroutine(enemies[enemyNumber - 1].EnemyDefense(true, 1, whatItHit));
										StartCoroutine(activePlayer.PlayerAttack(false, 0, whatItHit));
										SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.missTackle);
									}
									break;
							}


							mover.SetVelocity(0f);

							for (int i = 0; i < enemies.Length; i++)
							{
								if (enemies[i].number > enemyNumber)
								{
									StartCoroutine(enemies[i].StopOnMiss());
								}
							}

							yield return new WaitForSeconds(.4f);

							float enemyPos = enemies[enemyNumber - 1].transform.position.z;
							dyingPlayer = activePlayer;

							activePlayer = players[playerNumber];



							if (playerNumber != players.Length - 1)
							{
								activePlayer.runnerAnim.SetBool("IsRunning", true); activePlayer.transform.position = new Vector3(activePlayer.transform.position.x, activePlayer.transform.position.y, nodeBotPosition - (-3 - enemyPos));

								gameCam.fakeState = CamMgr.CameraState.slowOrdinary;

								mover.Add(dyingPlayer.transform);
								mover.Add(activePlayer.transform);
								mover.Add(enemies[enemyNumber - 1].transform);

								mover.moveByVelocity = false;

								iTween.MoveBy(mover.gameObject, iTween.Hash("z", (-3f - enemyPos), "speed", slowCameraSpeed, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "Initialize"));
								iTween.MoveTo(node.gameObject, iTween.Hash("position", importantPositions["playerStandingPos"], "time", (-3f - enemyPos) / slowCameraSpeed, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "PlayerAndNodeMove", "oncompletetarget", this.gameObject));
								mover.SetVelocity(runningSpeed);

								yield return new WaitForSeconds((-3f - enemyPos) / slowCameraSpeed);
								yield return null;

								mover.Add(dyingPlayer.transform);

								StartCoroutine(node.NodeAppear());

								for (int i = 0; i < enemies.Length; i++)
								{
									if (enemies[i].number >= enemyNumber)
									{
										enemies[i].isRunning = true;
									}
								}
							}

							else
							{
								gameCam.fakeState = CamMgr.CameraState.enemyShoot;

								mover.Add(dyingPlayer.transform);
								mover.Add(enemies[enemyNumber - 1].runnerTf);

								mover.moveByVelocity = false;

								iTween.MoveBy(mover.gameObject, iTween.Hash("z", (-3f - enemyPos), "speed", slowCameraSpeed, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "Initialize"));
								mover.SetVelocity(-runningSpeed * 2);
	


								enemiesMoving = false;

								yield return new WaitForSeconds((-3f - enemyPos) / slowCameraSpeed);
								yield return null;

								mover.Remove(enemies[enemyNumber - 1].runnerTf);

								enemiesMoving = false;

								mover.Add(dyingPlayer.transform);

								for (int i = 0; i < enemies.Length; i++)
								{
									if (enemies[i].number != enemyNumber)
									{
										enemies[i].SetActive(false);
									}
								}
							}

							TargetRearrange(GameState.defense);

							if (enemyNumber == 7)
							{
								gamePhase = GamePhase.seven;
								TargetRearrange(GameState.defense);
								PhaseCheck();
							}

							else if (enemyNumber == 10)
							{
								gamePhase = GamePhase.ten;
								TargetRearrange(GameState.defense);
								PhaseCheck();
							}

							else
							{
								gamePhase = GamePhase.ordinary;

								if (enemyNumber == 8)
								{
									TargetRearrange(GameState.defense);
									PhaseCheck();
								}
							}

							// Repeats the defense layout and phase start once more after the phase
							// checks above.
							TargetRearrange(GameState.defense);
							PhaseCheck();

							for (int i = 0; i < enemies.Length; i++)
							{
								if (enemies[i].number > enemyNumber && enemies[i].number != 7 && enemies[i].number < 10 && enemies[i] != enemyKeeper)
								{
									enemies[i].Relocate();
								}
							}

							playerNumber += 1;
							ScoreboardUpdate(false, WhichTeam.player);
						}
						break;
				}

				if (enemyNumber == (enemies.Length))
				{
					fakeState = GameState.shootAtk;
					gamePhase = GamePhase.shoot;
					PhaseCheck();
				}

				else if (playerNumber == (players.Length))
				{
					fakeState = GameState.shootDef;
					gamePhase = GamePhase.none;
					PhaseCheck();
				}

				if (enemyNumber > 2 && enemyNumber != enemyRefereeAppearNum && refereeIdx < 3 && !Referee.isRefreeOnField && Random.value < .4f)
				{
					referees[refereeIdx].SetPosition();
					refereeIdx += 1;
					enemyRefereeAppearNum = enemyNumber;
				}

				break;

			case GameState.shootAtk:
				// Crowd mood is set for the attack before the outcome-specific branch runs.
				audMgr.SetTeamState(true, 2);
				audMgr.SetTeamState(false, 0);
                switch (whatItHit)
				{
					case HitResult.perfect:
						{
							shootAttempt += 1;
							Handheld.Vibrate();

							StartCoroutine(node.NodeAlphaTween());
							StartCoroutine(ReactColorChange(true));

							// shootState counts shoot targets hit in order; a hit on the expected
							// target raises it and zooms in. With 4 targets the zoom goes 0.8 +
							// 0.05 per hit: 0.85 after the first, 1.0 after the fourth.
							if (PlayerPrefs.GetInt("shootState") == shootTargets.IndexOf(activeTarget))
							{
								PlayerPrefs.SetInt("shootState", PlayerPrefs.GetInt("shootState") + 1);
								gameCam.ZoomBeforeShoot((1f - 0.05f * numOfShootTarget) + 0.05f * PlayerPrefs.GetInt("shootState"));
							}

							for (int i = 0; i < enemies.Length - 1; i++)
							{
								enemies[i].SetActive(false);
							}

							activePlayer.SetAnimSpeed(1f);
							mover.SetVelocity(runningSpeed);

							// A perfect on the last shoot target scores at once; shootCount -1 and
							// the reset shoot targets end the attempt.
							shootCount = -1;
							shootOver = true;

							for (int i = 0; i < shootTargets.Count; i++)
							{
								shootTargets[i].Initialize();
							}

							NodeAndPlayerStop();
							mover.moveByVelocity = false;

							SoundMgr.GetInstance.PlaySFX(objMgr.perfect);
							SoundMgr.GetInstance.PlaySFX(objMgr.goalSuccess);

							PostMove(WhichTeam.enemy, true);

							isTimeFlowing = false;

							// The goal ceremony waits for the shooting animation to finish.
							yield return StartCoroutine(activePlayer.PlayerShoot(true, true));
							yield return new WaitForSeconds(0.8f);

                            foreach (var player in players)
                            {
                                player.buffParticle.Stop();
                            }

							Ceremony(WhichTeam.player);
							GoalMessage(0);

							playerTeamScore += 1;
							ScoreboardUpdate(true, WhichTeam.player);
							yield return new WaitForSeconds(1f);
							yield return new WaitForSeconds(0.3f);

							ScreenFade(false);
							yield return new WaitForSeconds(0.7f);

							// What follows a goal. First half: a lead of 5 or more goes to
							// halftime with no refill, empty energy to halftime with half refill,
							// otherwise a reset. Last half: a lead of 5 ends the match; empty
							// energy spends a chance, or the revenge reset when tied, or ends the
							// match. Extended: either condition ends the match.
							if (continueState.Equals(ContinueState.first))
							{
								if (playerTeamScore - enemyTeamScore >= 5)
								{
									StartCoroutine(HalfTime(0));
								}

								else if (currentFatigue == 0)
								{
									StartCoroutine(HalfTime());
								}

								else
								{
									StartCoroutine(GameReset(GameState.defense));
								}
							}

							else if (continueState.Equals(ContinueState.last))
							{
								if (playerTeamScore - enemyTeamScore >= 5)
								{
									StartCoroutine(GameOver());
								}

								else if (currentFatigue == 0)
								{
									if (chanceLeft > 0)
									{
										ChanceDecrease();
										StartCoroutine(GameReset(GameState.defense));
									}

									else if (isRevengeAvailable && (playerTeamScore == enemyTeamScore))
									{
										isRevengeAvailable = false;
										StartCoroutine(GameReset(GameState.defense));
									}

									else
									{
										StartCoroutine(GameOver());
									}
								}

								else
								{
									StartCoroutine(GameReset(GameState.defense));
								}
							}

							else
							{
								if (playerTeamScore - enemyTeamScore >= 5)
								{
									StartCoroutine(GameOver());
								}

								else if (currentFatigue == 0)
								{
									StartCoroutine(GameOver());
								}

								else
								{
									StartCoroutine(GameReset(GameState.defense));
								}
							}
						}
						break;

					case HitResult.good:
						{
							StartCoroutine(node.NodeAlphaTween());
							StartCoroutine(ReactColorChange(true));

							if (PlayerPrefs.GetInt("shootState") == shootTargets.IndexOf(activeTarget))
							{
								PlayerPrefs.SetInt("shootState", PlayerPrefs.GetInt("shootState") + 1);
								gameCam.ZoomBeforeShoot((1f - 0.05f * numOfShootTarget) + 0.05f * PlayerPrefs.GetInt("shootState"));
							}

							activeTarget.Initialize();

							// A good only counts a shoot target as cleared; the shot is taken when
							// every target has been cleared.
							shootCount += 1;
							activeTarget = activeTarget.nextTarget;

							SoundMgr.GetInstance.PlaySFX(objMgr.touchGood);

							if (shootCount != numOfShootTarget)
							{
								Handheld.Vibrate();
							}

							else
							{
								Handheld.Vibrate();

								shootAttempt += 1;
								gamePhase = GamePhase.none;

								for (int i = 0; i < enemies.Length - 1; i++)
								{
									enemies[i].SetActive(false);
								}

								activePlayer.SetAnimSpeed(1f);
								mover.SetVelocity(runningSpeed);

								SoundMgr.GetInstance.PlaySFX(objMgr.touchGood);
								SoundMgr.GetInstance.PlaySFX(objMgr.goalSuccess);

								shootCount = -1;
								shootOver = true;

								for (int i = 0; i < shootTargets.Count; i++)
								{
									shootTargets[i].Initialize();
								}

								NodeAndPlayerStop();
								mover.moveByVelocity = false;

								PostMove(WhichTeam.enemy, true);

								isTimeFlowing = false;

								yield return StartCoroutine(activePlayer.PlayerShoot(true, false));
								yield return new WaitForSeconds(0.8f);

                                foreach (var player in players)
                                {
                                    player.buffParticle.Stop();
                                }

                                // The goal counts only if this attempt recorded no miss.
                                if (resultListForShoot.Contains(HitResult.miss))
								{
									GoalMessage(1);
								}
								else
								{
									GoalMessage(0);
									playerTeamScore += 1;
									ScoreboardUpdate(true, WhichTeam.player);
								}

								Ceremony(WhichTeam.player);
								yield return new WaitForSeconds(1f);
								yield return new WaitForSeconds(0.3f);

								ScreenFade(false);
								yield return new WaitForSeconds(0.7f);

								if (continueState.Equals(ContinueState.first))
								{
									if (playerTeamScore - enemyTeamScore >= 5)
									{
										StartCoroutine(HalfTime(0));
									}

									else if (currentFatigue == 0)
									{
										StartCoroutine(HalfTime());
									}

									else
									{
										StartCoroutine(GameReset(GameState.defense));
									}
								}

								else if (continueState.Equals(ContinueState.last))
								{
									if (playerTeamScore - enemyTeamScore >= 5)
									{
										StartCoroutine(GameOver());
									}

									else if (currentFatigue == 0)
									{
										if (chanceLeft > 0)
										{
											ChanceDecrease();
											StartCoroutine(GameReset(GameState.defense));
										}

										else if (isRevengeAvailable && (playerTeamScore == enemyTeamScore))
										{
											isRevengeAvailable = false;
											StartCoroutine(GameReset(GameState.defense));
										}

										else
										{
											StartCoroutine(GameOver());
										}
									}

									else
									{
										StartCoroutine(GameReset(GameState.defense));
									}
								}

								else
								{
									if (playerTeamScore - enemyTeamScore >= 5)
									{
										StartCoroutine(GameOver());
									}

									else if (currentFatigue == 0)
									{
										StartCoroutine(GameOver());
									}

									else
									{
										StartCoroutine(GameReset(GameState.defense));
									}
								}
							}
						}

						break;

					case HitResult.miss:
						{
							SoundMgr.GetInstance.PlaySFX(objMgr.missGiggles[Random.Range(0, objMgr.missGiggles.Length)]);

							if (SoundMgr.GetInstance.isClipPlaying(objMgr.afterMultiTarget))
							{
								SoundMgr.GetInstance.FadeBGM(objMgr.afterMultiTarget, 0f);
							}

							isShootSuccess = false;

							StartCoroutine(ReactColorChange(false));

							isTimeFlowing = false;

							audMgr.SetTeamState(true, 0);
							audMgr.SetTeamState(false, 2);

							activePlayer.SetAnimSpeed(1f);
							mover.SetVelocity(runningSpeed);

							for (int i = 0; i < shootTargets.Count; i++)
							{
								shootTargets[i].Initialize();
							}

							Handheld.Vibrate();
							gamePhase = GamePhase.none;

							for (int i = 0; i < enemies.Length - 1; i++)
							{
								enemies[i].SetActive(false);
							}

							activePlayer.SetAnimSpeed(1f);
							shootCount = -1;
							shootOver = true;

							for (int i = 0; i < shootTargets.Count; i++)
							{
								shootTargets[i].Initialize();
							}

							NodeAndPlayerStop();
							mover.moveByVelocity = false;

							PostMove(WhichTeam.enemy, true);

							isTimeFlowing = false;

							// A miss can still score with chance (hits / targets) squared: 2 of 4
							// hit gives 0.25, 3 of 4 gives 0.5625, none gives 0.
							float prob = Mathf.Pow(((float)currentShootTarget / numOfShootTarget), 2);
							float rnd = Random.value;

                            foreach (var player in players)
                            {
                                player.buffParticle.Stop();
                            }


                            if (rnd < prob)
							{
								SoundMgr.GetInstance.PlaySFX(objMgr.goalSuccess);
								yield return StartCoroutine(activePlayer.PlayerShoot(true, false));
								yield return new WaitForSeconds(0.8f);

								GoalMessage(0);
								playerTeamScore += 1;
								ScoreboardUpdate(true, WhichTeam.player);
								Ceremony(WhichTeam.player);
							}

							else
							{
								yield return StartCoroutine(activePlayer.PlayerShoot(false, false));
								SoundMgr.GetInstance.PlaySFX(objMgr.missDisappointed);
								yield return new WaitForSeconds(0.8f);
								GoalMessage(1);
							}




							yield return new WaitForSeconds(1f);
							yield return new WaitForSeconds(0.3f);

							ScreenFade(false);
							yield return new WaitForSeconds(0.7f);

							if (continueState.Equals(ContinueState.first))
							{
								if (playerTeamScore - enemyTeamScore >= 5)
								{
									StartCoroutine(HalfTime(0));
								}

								else if (currentFatigue == 0)
								{
									StartCoroutine(HalfTime());
								}

								else
								{
									StartCoroutine(GameReset(GameState.defense));
								}
							}

							else if (continueState.Equals(ContinueState.last))
							{
								if (playerTeamScore - enemyTeamScore >= 5)
								{
									StartCoroutine(GameOver());
								}

								else if (currentFatigue == 0)
								{
									if (chanceLeft > 0)
									{
										ChanceDecrease();
										StartCoroutine(GameReset(GameState.defense));
									}

									else if (isRevengeAvailable && (playerTeamScore == enemyTeamScore))
									{
										isRevengeAvailable = false;
										StartCoroutine(GameReset(GameState.defense));
									}

									else
									{
										StartCoroutine(GameOver());
									}
								}

								else
								{
									StartCoroutine(GameReset(GameState.defense));
								}
							}

							else
							{
								if (playerTeamScore - enemyTeamScore >= 5)
								{
									StartCoroutine(GameOver());
								}

								else if (currentFatigue == 0)
								{
									StartCoroutine(GameOver());
								}

								else
								{
									StartCoroutine(GameReset(GameState.defense));
								}
							}
						}
						break;
				}

				break;

			case GameState.shootDef:
                // The crowd starts on the enemy's side; a good save flips it back below.
                audMgr.SetTeamState(true, 0);
                audMgr.SetTeamState(false, 2);

				switch (whatItHit)
				{
					case HitResult.perfect:
						{
							Handheld.Vibrate();

							StartCoroutine(ReactColorChange(true));

                            audMgr.SetTeamState(true, 2);
                            audMgr.SetTeamState(false, 0);

							SoundMgr.GetInstance.PlaySFX(objMgr.touchGood);

							activeTarget.Initialize();

							shootCount += 1;
							activeTarget = activeTarget.nextTarget;

							// The enemy shoots once the keeper has judged every shoot target;
							// shootCount -1 keeps later judgments from reaching the count again.
							if (shootCount == numOfShootTarget)
							{
								StartCoroutine(node.NodeDisappear());

								gamePhase = GamePhase.none;
								shootCount = -1;

								for (int i = 0; i < shootTargets.Count; i++)
								{
									shootTargets[i].Initialize();
								}

                                isTimeFlowing = false;

                                yield return StartCoroutine(activeEnemy.EnemyShoot(false));

                                yield return new WaitForSeconds(1.5f);

								// A miss anywhere in this shot's list lets the enemy score; a
								// clean list means a block.
								if (resultListForShoot.Contains(HitResult.miss))
								{
									GoalMessage(0);
									enemyTeamScore += 1;
									ScoreboardUpdate(true, WhichTeam.enemy);
								}

								else
								{
									blockedText.gameObject.SetActive(true);
								}

								yield return new WaitForSeconds(3f);

								blockedText.gameObject.SetActive(false);
								yield return new WaitForSeconds(0.3f);

								ScreenFade(false);
								yield return new WaitForSeconds(0.7f);

								// After the enemy's shot the empty-gauge rules differ: the last
								// half ends only with no chances left, extended always ends, and
								// any other half goes to halftime.
								if (currentFatigue == 0)
								{
									if (continueState.Equals(ContinueState.last))
									{
										if (chanceLeft == 0)
										{
											StartCoroutine(GameOver());
										}

										else
										{
											ChanceDecrease();
											StartCoroutine(GameReset(GameState.defense));
										}
									}
									else if (continueState.Equals(ContinueState.extended))
									{
										StartCoroutine(GameOver());
									}
									else
									{
										StartCoroutine(HalfTime());
									}
								}

								else
								{
									StartCoroutine(GameReset(GameState.defense));
								}
							}
						}
						break;

					case HitResult.good:
						{
							StartCoroutine(ReactColorChange(true));

                            audMgr.SetTeamState(true, 2);
                            audMgr.SetTeamState(false, 0);

							SoundMgr.GetInstance.PlaySFX(objMgr.touchGood);

							activeTarget.Initialize();

							shootCount += 1;
							activeTarget = activeTarget.nextTarget;

							if (shootCount == numOfShootTarget)
							{
								Handheld.Vibrate();
								StartCoroutine(node.NodeDisappear());

								gamePhase = GamePhase.none;
								shootCount = -1;

								for (int i = 0; i < shootTargets.Count; i++)
								{
									shootTargets[i].Initialize();
								}

                                isTimeFlowing = false;

                                yield return StartCoroutine(activeEnemy.EnemyShoot(false));

                                yield return new WaitForSeconds(1.5f);

								if (resultListForShoot.Contains(HitResult.miss))
								{
									GoalMessage(0);
									enemyTeamScore += 1;
									ScoreboardUpdate(true, WhichTeam.enemy);
								}

								else
								{
									blockedText.gameObject.SetActive(true);
								}

								yield return new WaitForSeconds(3f);

								blockedText.gameObject.SetActive(false);
								yield return new WaitForSeconds(0.3f);

								ScreenFade(false);
								yield return new WaitForSeconds(0.7f);



								if (currentFatigue == 0)
								{
									if (continueState.Equals(ContinueState.last))
									{
										if (chanceLeft == 0)
										{
											StartCoroutine(GameOver());
										}

										else
										{
											chanceLeft -= 1;

											StartCoroutine(GameReset(GameState.defense));
										}
									}

									else if (continueState.Equals(ContinueState.extended))
									{
										StartCoroutine(GameOver());
									}

									else
									{
										StartCoroutine(HalfTime());
									}
								}

								else
								{
									StartCoroutine(GameReset(GameState.defense));
								}
							}
						}
						break;

					case HitResult.miss:
						{
							// A keeper miss gives the enemy a goal at once, without waiting for
							// the remaining shoot targets.
							StartCoroutine(ReactColorChange(false));

							isTimeFlowing = false;

                            audMgr.SetTeamState(true, 0);
                            audMgr.SetTeamState(false, 2);

                            node.isFollowing = false;
							StartCoroutine(node.NodeBlinking(Color.red));

							mover.Add(node.transform);

							SoundMgr.GetInstance.PlaySFX(objMgr.missDisappointed);

							for (int i = 0; i < shootTargets.Count; i++)
							{
								shootTargets[i].Initialize();
							}

							yield return new WaitForSeconds(.3f);

							StartCoroutine(node.NodeDisappear());

							shootCount = -1;
							gamePhase = GamePhase.none;

							yield return StartCoroutine(activeEnemy.EnemyShoot(true));

							yield return new WaitForSeconds(1.5f);

							GoalMessage(0);
							enemyTeamScore += 1;
							ScoreboardUpdate(true, WhichTeam.enemy);

							yield return new WaitForSeconds(3f);
							yield return new WaitForSeconds(0.3f);

							ScreenFade(false);
							yield return new WaitForSeconds(0.7f);

							if (currentFatigue == 0)
							{
								if (continueState.Equals(ContinueState.last))
								{
									if (chanceLeft == 0)
									{
										StartCoroutine(GameOver());
									}

									else
									{
										ChanceDecrease();

										StartCoroutine(GameReset(GameState.defense));
									}
								}
								else if (continueState.Equals(ContinueState.extended))
								{
									StartCoroutine(GameOver());
								}
								else
								{
									StartCoroutine(HalfTime());
								}
							}

							else
							{
								StartCoroutine(GameReset(GameState.defense));
							}
						}
						break;
				}

				break;
		}
	}

	/// <summary>
	/// Narrows the remaining ordinary targets while runner 7 or 10 is playing: the ace width for 7,
	/// the special width for 10, the normal width otherwise.
	/// </summary>
	void CheckPlayerNumber()
	{
		switch (playerNumber)
		{
			case 7:
				for (int i = 0; i < ordinaryTargets.Count; i++)
				{
					ordinaryTargets[i].AdjustWidth(aceWidth);
				}
				break;

			case 10:
				for (int i = 0; i < ordinaryTargets.Count; i++)
				{
					ordinaryTargets[i].AdjustWidth(specialWidth);
				}
				break;

			default:
				for (int i = 0; i < ordinaryTargets.Count; i++)
				{
					ordinaryTargets[i].AdjustWidth(normalWidth);
				}
				break;
		}
	}

	/// <summary>
	/// Uses a starting offset of 0.
	/// </summary>
	void TargetRearrange(GameState state)
	{
		TargetRearrange(state, 0);
	}

	/// <summary>
	/// Lays out targets for the given side and gamePhase. Ordinary targets get a base value from
	/// the current enemy's z plus a growing offset, the ace or special alone get their own base,
	/// and the shoot phase parks every target.
	/// </summary>
	void TargetRearrange(GameState state, float value)
	{
		float offset = value;

		if (gamePhase.Equals(GamePhase.ordinary))
		{
			if (state.Equals(GameState.offense))
			{
				for (int i = 0; i < ordinaryTargets.Count; i++)
				{
					// Base value: (13 + enemy z) divided by twice the running speed, times normal
					// velocity, minus 15.5, plus the offset. With enemy z -1, running speed 3 and
					// velocity 4, that is 12 / 6 * 4 - 15.5 = -7.5.
					ordinaryTargets[i].Initialize(offset + (13f + enemies[enemyNumber - 1].transform.position.z) / (runningSpeed * 2f) * normalVelocity - 15.5f);

					// Random.Range with integers excludes the upper bound, so the roll is 1 to
					// 100.
					int rand = Random.Range(1, 100 + 1);

					if (rand <= denseProb)
					{
						offset += denseDistancePivot * ordinaryTargets[i].velocity + Random.Range(-denseDistanceRange * ordinaryTargets[i].velocity, denseDistanceRange * ordinaryTargets[i].velocity);
					}

					else
					{
						offset += farDistancePivot * ordinaryTargets[i].velocity + Random.Range(-farDistanceRange * ordinaryTargets[i].velocity, farDistanceRange * ordinaryTargets[i].velocity);
					}


					// After target 6 a gap of 100 times the normal velocity pushes targets 8 and 9
					// out of play until the relayout at enemy 8.
					if (ordinaryTargets[i].number == 6)
					{
						offset += normalVelocity * 100;
					}
				}
			}

			else if (state.Equals(GameState.defense))
			{
				// Defense always uses the far spacing.
				for (int i = 0; i < ordinaryTargets.Count; i++)
				{
					ordinaryTargets[i].Initialize(offset + (13f + enemies[enemyNumber - 1].transform.position.z) / (runningSpeed * 2f) * normalVelocity - 15.5f);
					offset += farDistancePivot * ordinaryTargets[i].velocity + Random.Range(-farDistanceRange * ordinaryTargets[i].velocity, farDistanceRange * ordinaryTargets[i].velocity);

					if (ordinaryTargets[i].number == 6)
					{
						offset += normalVelocity * 100;
					}
				}
			}
		}

		else if (gamePhase.Equals(GamePhase.seven))
		{
			// The ace and special use 2.5 and 3 times the running speed as divisor, changing their
			// base value compared with ordinary targets.
			aceTarget.Initialize((13f + enemies[enemyNumber - 1].transform.position.z) / (runningSpeed * 2.5f) * aceVelocity - 15.5f);
		}

		else if (gamePhase.Equals(GamePhase.ten))
		{
			specialTarget.Initialize((13f + enemies[enemyNumber - 1].transform.position.z) / (runningSpeed * 3f) * specialVelocity - 15.5f);
		}

		else if (gamePhase.Equals(GamePhase.shoot))
		{
			for (int i = 0; i < targets.Count; i++)
			{
				targets[i].Initialize(normalVelocity * 10);
			}
		}
	}

	/// <summary>
	/// Tells the camera when the active target enters or leaves the detection area during offense
	/// and defense; targetInTheBox makes each change fire only once.
	/// </summary>
	void CameraControl()
	{
		if (gameState.Equals(GameState.offense) || gameState.Equals(GameState.defense))
		{
			if (activeTarget.transform.position.z <= cameraDetectionPivot && targetInTheBox == false)
			{
				targetInTheBox = true;

				gameCam.firstTargetInArea = activeTarget;
				gameCam.isTargetInArea = true;
			}

			else if (activeTarget.transform.position.z > cameraDetectionPivot && targetInTheBox == true)
			{
				targetInTheBox = false;
				gameCam.isTargetInArea = false;
			}
		}
	}

	/// <summary>
	/// Places the goal posts and keepers from importantPositions: shooting moves them into play,
	/// otherwise the player's side goes to its wait positions and the enemy's is hidden; none does
	/// both sides.
	/// </summary>
	void PostMove(WhichTeam team, bool isShooting)
	{
		if (team.Equals(WhichTeam.player))
		{
			if (isShooting == true)
			{
				playerGoalPost.transform.position = importantPositions["playerPostPos"];
				playerKeeper.runnerTf.position = importantPositions["playerKeeperCenterPos"];
			}

			else
			{
				playerGoalPost.transform.position = importantPositions["playerPostWaitPos"];
				playerKeeper.runnerTf.position = importantPositions["playerSideWaitPos"];
			}
		}

		else if (team.Equals(WhichTeam.enemy))
		{
			if (isShooting == true)
			{
				enemyGoalPost.SetActive(true);
				enemyKeeper.SetActive(true);

				enemyKeeper.runnerAnim.SetTrigger("Keeper");

				enemyGoalPost.transform.position = importantPositions["enemyPostWaitPos"];
				enemyKeeper.runnerTf.position = importantPositions["enemyKeeperCenterPos"];
			}

			else
			{
				enemyGoalPost.SetActive(false);
				enemyKeeper.SetActive(false);
			}
		}

		else
		{
			PostMove(WhichTeam.enemy, false);
			PostMove(WhichTeam.player, false);
		}
	}

	/// <summary>
	/// Starts the goal celebration: the node fades, the ten outfield players get ceremony roles and
	/// one of four layouts is picked at random. Only a player goal has a ceremony.
	/// </summary>
	void Ceremony(WhichTeam team)
	{
        StartCoroutine(node.NodeDisappear());

		if (team.Equals(WhichTeam.player))
		{

			List<Player> temp = new List<Player>();

			for (int i = 0; i < players.Length - 1; i++)
			{
				players[i].SetActive(true);
				players[i].RunControl(false, false);
				players[i].playerPhase = Player.PlayerPhase.ceremony;

				temp.Add(players[i]);
			}

			// With the scorer among the outfield players, nine teammates remain; layouts 0 and 1
			// index up to temp[8] and need all nine.
			temp.Remove(activePlayer);

			int rand;
			rand = Random.Range(0, 4);

            switch (rand)
			{
				case 0:
					gameCam.fakeState = CamMgr.CameraState.ordinary;

					activePlayer.runnerTf.position = importantPositions["ceremonyHeroPos"];
					activePlayer.AnimPlayer("ceremonytossed");
					activePlayer.runnerTf.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));

					temp[0].runnerTf.position = importantPositions["ceremonyFriends00Pos"];
					temp[1].runnerTf.position = importantPositions["ceremonyFriends01Pos"];
					temp[2].runnerTf.position = importantPositions["ceremonyFriends02Pos"];
					temp[3].runnerTf.position = importantPositions["ceremonyFriends03Pos"];

					for (int i = 0; i < 4; i++)
					{
						temp[i].SetAnimSpeed(0.8f);
						temp[i].AnimPlayer("ceremonytossing");
						temp[i].runnerTf.LookAt(activePlayer.runnerTf);
					}

					temp[4].runnerTf.position = importantPositions["ceremonyExtra00Pos"];
					temp[5].runnerTf.position = importantPositions["ceremonyExtra01Pos"];
					temp[6].runnerTf.position = importantPositions["ceremonyExtra02Pos"];
					temp[7].runnerTf.position = importantPositions["ceremonyExtra03Pos"];
					temp[8].runnerTf.position = importantPositions["ceremonyExtra04Pos"];

					for (int i = 4; i < 9; i++)
					{
						temp[i].AnimPlayer("ceremonyhoorah");
						temp[i].runnerTf.LookAt(activePlayer.runnerTf);
					}
					break;

				case 1:
					gameCam.fakeState = CamMgr.CameraState.ordinary;

					for (int i = 0; i < temp.Count; i++)
					{
						temp[i].runner.SetActive(true);
					}

					activePlayer.runnerTf.position = new Vector3(0, 0, -8f);
					activePlayer.runnerTf.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));

                    
					activePlayer.AnimPlayer("ceremonyclaprun");
					iTween.MoveTo(activePlayer.runner,
					              iTween.Hash("position", importantPositions["ceremonyHeroPos"], "time", 2f, "easetype", iTween.EaseType.linear,
					             "oncomplete", "AnimPlayer", "oncompleteparams", "ceremonyhoorah"));

					temp[0].runnerTf.position = importantPositions["ceremonyExtra00Pos"];
					temp[1].runnerTf.position = importantPositions["ceremonyExtra01Pos"];
					temp[2].runnerTf.position = importantPositions["ceremonyExtra02Pos"];
					temp[3].runnerTf.position = importantPositions["ceremonyExtra03Pos"];
					temp[4].runnerTf.position = importantPositions["ceremonyExtra04Pos"];
					temp[5].runnerTf.position = importantPositions["ceremonyExtra05Pos"];
					temp[6].runnerTf.position = importantPositions["ceremonyExtra06Pos"];
					temp[7].runnerTf.position = importantPositions["ceremonyExtra07Pos"];
					temp[8].runnerTf.position = importantPositions["ceremonyExtra08Pos"];

					for (int i = 0; i < 9; i++)
					{
						temp[i].AnimPlayer("ceremonyhoorah");
						temp[i].runnerTf.rotation = Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0));
					}
					break;

				case 2:
					gameCam.fakeState = CamMgr.CameraState.ceremonyZoom1;

					for (int i = 0; i < temp.Count; i++)
					{
						temp[i].runner.SetActive(false);
					}

					mover.moveByVelocity = true;
					mover.SetVelocity(-runningSpeed * 0.8f);

					activePlayer.runnerTf.position = new Vector3(0, 0, -10);
					activePlayer.runnerTf.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));

                    
					activePlayer.RunControl(true, true);

					iTween.MoveTo(activePlayer.runner,
					              iTween.Hash("position", new Vector3(0, 0, -12), "time", 0.3f, "easetype", iTween.EaseType.linear));

					iTween.MoveTo(activePlayer.runner,
					              iTween.Hash("delay", 0.3f, "position", importantPositions["playerStandingPos"], "time", 1f, "easetype", iTween.EaseType.easeOutQuad, "onstart", "AnimPlayer", "onstartparams", "ceremonybelly"));
					break;

				case 3:
					gameCam.fakeState = CamMgr.CameraState.ceremonyZoom1;

					for (int i = 0; i < temp.Count; i++)
					{
						temp[i].runner.SetActive(false);
					}

					mover.moveByVelocity = true;
					mover.SetVelocity(-runningSpeed * 1.2f);

					activePlayer.runnerTf.position = new Vector3(0, 0, -10);
					activePlayer.runnerTf.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));

                    
					activePlayer.RunControl(true, true);

					iTween.MoveTo(activePlayer.runner,
					              iTween.Hash("position", new Vector3(0, 0, -12), "time", 0.3f, "easetype", iTween.EaseType.linear));

					iTween.MoveTo(activePlayer.runner,
					              iTween.Hash("delay", 0.3f, "position", importantPositions["playerStandingPos"], "time", 1f, "easetype", iTween.EaseType.easeOutQuad, "onstart", "AnimPlayer", "onstartparams", "ceremonykneeskate"));
					break;
			}
		}
	}

	void ScreenFade(bool fadeIn)
	{

	}

	/// <summary>
	/// Sets only the alpha of the fade screen, keeping its colour.
	/// </summary>
	void SetScreenAlpha(float value)
	{
		Color temp = fadeScreen.color;
		temp.a = value;

		fadeScreen.color = temp;
	}

	/// <summary>
	/// Plays the result animation for the last judgment; a perfect also goes through the souvenir
	/// and capsule rules in OnPerfectHit first.
	/// </summary>
	public void ResultImageAnimShot()
	{
		if (whatItHit.Equals(HitResult.perfect))
		{
			OnPerfectHit();
		}
		targetResultAnim.SetTrigger("Result");
	}

	/// <summary>
	/// Refreshes the score labels. A goal update with none resets both runner counts to 10, and a
	/// non-goal update counts down the side that lost a runner.
	/// </summary>
	void ScoreboardUpdate(bool isGoal, WhichTeam whoseUpdate)
	{
		playerScore.text = playerTeamScore.ToString();
		enemyScore.text = enemyTeamScore.ToString();

		if (isGoal)
		{
			switch (whoseUpdate)
			{
				case WhichTeam.player:
					break;

				case WhichTeam.enemy:
					break;

				case WhichTeam.none:
					playerRunnerNum.text = "10";
					enemyRunnerNum.text = "10";
					break;
			}
		}

		else
		{
			switch (whoseUpdate)
			{
				case WhichTeam.player:
					StartCoroutine(RunnerNumberDecrease(whoseUpdate));
					break;

				case WhichTeam.enemy:
					StartCoroutine(RunnerNumberDecrease(whoseUpdate));
					break;
			}

		}
	}

	/// <summary>
	/// Covers the side's runner box with a skull, updates the count after 0.5 s and uncovers it.
	/// The count is the array length minus the current number, so after enemyNumber becomes 4 it
	/// shows 7.
	/// </summary>
	IEnumerator RunnerNumberDecrease(WhichTeam whoDied)
	{
		switch (whoDied)
		{
			case WhichTeam.player:
				scoreboardPlayerBoxCover.CrossFadeAlpha(1f, 0.3f, true);
				playerSkull.CrossFadeAlpha(1f, 0.3f, true);

				yield return new WaitForSeconds(0.5f);
				playerRunnerNum.text = (players.Length - playerNumber).ToString();

				scoreboardPlayerBoxCover.CrossFadeAlpha(0f, 0.3f, true);
				playerSkull.CrossFadeAlpha(0f, 0.3f, true);
				break;

			case WhichTeam.enemy:
				scoreboardEnemyBoxCover.CrossFadeAlpha(1f, 0.3f, true);
				enemySkull.CrossFadeAlpha(1f, 0.3f, true);

				yield return new WaitForSeconds(0.5f);
				enemyRunnerNum.text = (enemies.Length - enemyNumber).ToString();

				scoreboardEnemyBoxCover.CrossFadeAlpha(0f, 0.3f, true);
				enemySkull.CrossFadeAlpha(0f, 0.3f, true);
				break;
		}
	}

    /// <summary>
    /// Spends one chance and clears the flag for its source, sponsor first.
    /// </summary>
    void ChanceDecrease()
    {
        chanceLeft--;
        if (isSponsorChance) isSponsorChance = false;
        else if (isCleatChance) isCleatChance = false;
    }

	/// <summary>
	/// Ends the match: plays the wipe and whistle, then shows the win, lose or draw popup. A win
	/// adds stars, team level, coins, capsules and souvenirs; a loss or draw zeroes the coins.
	/// </summary>
	IEnumerator GameOver()
	{
        pd.gameFinishIndex += 1;
        transitionWipe.SetTrigger("Wipe");
        shootAttempt = 0;
        pauseBtn.SetActive(false);
		yield return new WaitForSeconds(0.34f);

		int result = 0;

		gameoverTransition.SetActive(true);

		SoundMgr.GetInstance.StopAllSounds();
		SoundMgr.GetInstance.PlaySFX(objMgr.timeUp);

		if (playerTeamScore > enemyTeamScore)
		{
			SoundMgr.GetInstance.PlaySFX(objMgr.vuvuzella1);
		}

		else
		{
			SoundMgr.GetInstance.PlaySFX(objMgr.vuvuzella3);
		}

		yield return new WaitForSeconds(2f);

		fadeScreen.CrossFadeAlpha(1f, 1f, true);

		resultPopupPlayerScore.text = playerTeamScore.ToString();
		resultPopupEnemyScore.text = enemyTeamScore.ToString();

		resultPopupWin.SetActive(false);
		resultPopupShared.SetActive(true);
		resultPopupLose.SetActive(false);
		resultPopupDraw.SetActive(false);

        blackMask.SetActive(true);

        if (playerTeamScore > enemyTeamScore)
        {
            resultPopupWin.SetActive(true);

            // Stars equal the goal difference, capped at 5.
            int starNum = Mathf.Clamp(playerTeamScore - enemyTeamScore, 0, 5);

            // Win coins = floor(100 x cost rate x (0.9 + 0.1 x player goals) x multiplier). With
            // cost rate 1.2, 3 goals and the 1.5 ad multiplier: 100 x 1.2 x 1.2 x 1.5 = 216.
            rewardCoin += Mathf.FloorToInt(100 * enemyTeamProperties.costRate * (0.9f + 0.1f * playerTeamScore) * rewardMultiplier);
            capsuleObtained += starNum;

            int preLevel = Mathf.FloorToInt(pd.currentData.teamLevel[pd.playerClubNum]);

            star.SetStarNum(starNum);

            // The stars record is a flat table of 21 entries per player club, indexed by club
            // times 21 plus opponent; only a better result overwrites it.
            if (pd.currentData.starsRecord[pd.playerClubNum * 21 + pd.enemyClubNum] < starNum)
            {
                pd.currentData.starsRecord[pd.playerClubNum * 21 + pd.enemyClubNum] = starNum;
            }

            // Level gain is 0.2 plus 0.05 per star, capped at the team's maxLevel. From 2.9 with 3
            // stars the level becomes 3.25, and the whole number rising from 2 to 3 marks a
            // level-up.
            pd.currentData.teamLevel[pd.playerClubNum] += 0.2f + starNum * 0.05f;
            pd.currentData.teamLevel[pd.playerClubNum] = Mathf.Clamp(pd.currentData.teamLevel[pd.playerClubNum], 0, pd.GetTeamInfo(pd.playerClubNum).maxLevel);

            // Souvenirs go to the collection only if the sports coin was earned this match,
            // including any treasure or secret souvenir.
            if (isSportsCoinAvailable)
            {
                foreach (int souvenir in souvenirPouch)
                {
                    pd.currentData.itemOwningSouvenirs[souvenir]++;
                    pd.newSouvenirList.Add(souvenir);
                }
            }

            int postLevel = Mathf.FloorToInt(pd.currentData.teamLevel[pd.playerClubNum]);

            if (postLevel > preLevel)
            {
                pd.isLeveledUp = true;
            }

            if (capsuleObtained > 0)
            {
                resultPopupWinBtnWithCapsule.SetActive(true);
                resultPopupWinBtnWithoutCapsule.SetActive(false);
            }
            else
            {
                resultPopupWinBtnWithCapsule.SetActive(false);
                resultPopupWinBtnWithoutCapsule.SetActive(true);
            }

			result = 0;

            resultPopupRewards.text = string.Format(LocalizationData.GetInstance.gametextTable["rewardcoins"], rewardCoin);
			resultYouJustReceived.text = LocalizationData.GetInstance.gametextTable["youreceived"];
        }

        else if (enemyTeamScore > playerTeamScore)
        {
			resultPopupLose.SetActive(true);
            isContinue = false;

            rewardCoin = 0;

			result = 1;

			resultPopupRewards.text = LocalizationData.GetInstance.gametextTable["noreward"];
			resultYouJustReceived.text = LocalizationData.GetInstance.gametextTable["forloser"];
        }

        else
        {
			resultPopupDraw.SetActive(true);

			// An extended draw cannot be continued again, so its continue-by-ad button is greyed
			// out.
			if (continueState.Equals(ContinueState.extended))
			{
				resultPopupDraw.transform.Find("Btn_ContinueAd").GetComponent<Button>().interactable = false;
				resultPopupDraw.transform.Find("Btn_ContinueAd").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
			}

			rewardCoin = 0;
			isContinue = true;

			result = 2;

			resultPopupRewards.text = LocalizationData.GetInstance.gametextTable["noreward"];
			resultYouJustReceived.text = LocalizationData.GetInstance.gametextTable["fornow"];
        }

        resultPopupAnim.SetTrigger("ComeDown");

		switch (result)
		{
			case 0:
				SoundMgr.GetInstance.SwapBGM(objMgr.winLoop, 0);
				SoundMgr.GetInstance.PlaySFX(objMgr.victory);
				break;

			case 1:
				SoundMgr.GetInstance.SwapBGM(objMgr.loseLoop, 0);
				SoundMgr.GetInstance.PlaySFX(objMgr.defeated);
				break;

			case 2:
				SoundMgr.GetInstance.SwapBGM(SoundMgr.GetInstance.objMgr.drawLoop, 0);
				SoundMgr.GetInstance.PlaySFX(SoundMgr.GetInstance.objMgr.drawClap);
				break;
		} 
    }

	/// <summary>
	/// Starts halftime: resets shots and the comeback, shows the halftime screen and refills energy
	/// from 0 to ratio times maxFatigue over 0.5 s. The default ratio fills half; 0 leaves the
	/// gauge empty.
	/// </summary>
	IEnumerator HalfTime(float ratio = .5f)
	{
		shootAttempt = 0;
		isComebackAvailable = true;
        transitionWipe.SetTrigger("Wipe");
        playerRunnerNum.text = "10";
		enemyRunnerNum.text = "10";
        pauseBtn.SetActive(false);
		quitBtn.SetActive(true);
		yield return new WaitForSeconds(0.34f);

		halftimeTransition.SetActive(true);

		recession.SetActive(true);
		scoreboardAnim.SetTrigger("Appear");

		SoundMgr.GetInstance.StopSFX();
		yield return null;

		SoundMgr.GetInstance.VolumeBGM(0.5f);
		SoundMgr.GetInstance.PlaySFX(objMgr.timeUp);
		SoundMgr.GetInstance.PlaySFX(objMgr.vuvuzella1);
		yield return new WaitForSeconds(1f);

		energyBarAnim.SetTrigger("Appear");
		yield return new WaitForSeconds(0.5f);

		LeanTween.value(0f, maxFatigue * ratio, 0.5f).setEaseInOutQuad().setOnUpdate((float x) =>
		{
			currentFatigue = Mathf.RoundToInt(x);
			fatigueLeft.fillAmount = currentFatigue / maxFatigue;
			fatigueText.text = Mathf.RoundToInt(currentFatigue).ToString();
		});
	}

    /// <summary>
    /// After an ad at halftime another rewarded video is offered; otherwise the ad board is shown.
    /// </summary>
    public void WatchHalftimeAd()
    {
        if (watchingAdAtFinish)
        {
            pd.adMgr.ShowRewardedVideo(AdMgr.RewardType.halftimeFullpower);
        }

        else
        {
            AdBoardDisplay();
        }
    }

	/// <summary>
	/// Starts the second half with the side opposite the opening one. Watching the ad refills
	/// energy to full, raises coin rewards by half and sets shots to -1, which raises
	/// GetSuccessReward above its base.
	/// </summary>
	public void OnClickHalfTimeContinue(bool isAdWatched)
	{
		continueState = ContinueState.last;

		SoundMgr.GetInstance.StopSFX();
		SoundMgr.GetInstance.VolumeBGM(1f);

		if (isAdWatched)
		{
			watchingAdAtFinish = true;

			// Runs after a 1 s delay, tweening from half to full.
			LeanTween.value(maxFatigue * 0.5f, maxFatigue, 1f).setEaseInOutQuad().setDelay(1f).setOnUpdate((float x) =>
			{
				currentFatigue = Mathf.RoundToInt(x);
				fatigueLeft.fillAmount = currentFatigue / maxFatigue;
				fatigueText.text = Mathf.RoundToInt(currentFatigue).ToString();
			});

			rewardMultiplier = 1.5f;
            shootAttempt = -1;

            foreach (var player in players)
            {
                player.buffParticle.Play();
            }

			if (initialState.Equals(GameState.offense))
			{
				StartCoroutine(GameReset(GameState.defense));
			}
			else
			{
				StartCoroutine(GameReset(GameState.offense));
			}
		}
		else
		{
			if (initialState.Equals(GameState.offense))
			{
				StartCoroutine(GameReset(GameState.defense));
			}
			else
			{
				StartCoroutine(GameReset(GameState.offense));
			}
		}
	}

	public void OnClickBtnSfx()
	{
		SoundMgr.GetInstance.PlaySFX(objMgr.buttonSound);
	}

	/// <summary>
	/// Reward callbacks clear watchingAdAtFinish and set pd.adWatchIndex to 1 before carrying out
	/// their reward.
	/// </summary>
	public void AdRewardHalftimeAd()
	{
		AdBoardDisplay();
        watchingAdAtFinish = false;
        pd.adWatchIndex = 1;
    }

	/// <summary>
	/// After a draw the match continues in extended time; after a loss the scene is reloaded.
	/// </summary>
	public void AdRewardReplay()
	{
		pd.adWatchIndex = 1;
        watchingAdAtFinish = false;

        if (isContinue)
		{
			resultPopupAnim.SetTrigger("GoUp");
			Invoke("DrawRestart", 1f);
		}

		else
		{
			SceneManager.LoadScene("Now Loading");
		}
	}

	public void AdRewardDoubleReward()
	{
        pd.adWatchIndex = 1;
        watchingAdAtFinish = false;
        // Doubles the pending win coins and disables the button so the bonus is taken only once.
        rewardCoin *= 2;
        resultPopupRewards.text = string.Format(LocalizationData.GetInstance.gametextTable["rewardcoins"], rewardCoin);
		resultPopupWin.transform.Find("Btn_Double").GetComponent<Button>().interactable = false;
	}

	/// <summary>
	/// Stops game time and all audio; OnClickUnpause restores defaultTimeScale.
	/// </summary>
	public void OnClickPause()
	{
		pnlPause.SetActive(true);
		AudioListener.pause = true;
		isPaused = true;
		Time.timeScale = 0f;
	}

	public void OnClickUnpause()
	{
		pnlPause.SetActive(false);
		Time.timeScale = defaultTimeScale;
		AudioListener.pause = false;
		isPaused = false;
	}

	// true : process Ad, false : process paying fee
	public void OnClickLosePopupPlayAgain(bool isAdShowing)
	{
        if (isAdShowing)
        {
            pd.adMgr.ShowRewardedVideo(AdMgr.RewardType.loseDrawRestart);
		}

		else
		{
			// Replaying without an ad costs 25 coins.
			pd.ModifyCoin(-25);
			capsuleSaved = 0;

			SceneManager.LoadScene("Now Loading");
		}
	}

	public void OnClickShareBtn()
	{
		SoundMgr.GetInstance.PlaySFX(objMgr.buttonSound);
		pd.GetComponent<NativeShare>().Share();
	}

	public void OnClickWinPopupDoubleRewardBtn()
	{
		pd.adMgr.ShowRewardedVideo(AdMgr.RewardType.victoryDoubleReward);
	}

	/// <summary>
	/// Pays out the coins and saves the record before the ad step.
	/// </summary>
	public void OnClickWinPopupBackBtn()
    {
        pd.ModifyCoin(rewardCoin);
        PlayerData.GetInstance.SetRecord();

        SoundMgr.GetInstance.targetSources.Clear();

        WatchHalftimeAd();
    }

	public void OnClickWinPopupNextBtn()
	{
		SoundMgr.GetInstance.PlaySFX(objMgr.buttonSound);
		SoundMgr.GetInstance.StopSFX(objMgr.vuvuzella1);
		pd.ModifyCoin(rewardCoin);
		pd.SetRecord();
		pd.isWonGameNext = true;

		resultPopupAnim.SetTrigger("GoUp");

		StartCoroutine(OpenCapsule());
	}

	/// <summary>
	/// Runs the capsule-opening sequence: fade in, wait for a touch, open, flash white, then hand
	/// the capsule count to the capsule UI.
	/// </summary>
	IEnumerator OpenCapsule()
	{
		background.CrossFadeAlpha(1f, 0.5f, true);
		yield return new WaitForSeconds(1f);

		souvenirCapsule.enabled = true;
		capsuleTouchText.CrossFadeAlpha(1f, 0.5f, true);
		SoundMgr.GetInstance.SwapBGM(objMgr.onCapsule, 0);

		yield return new WaitForSeconds(1f);

		// Waits until the screen is touched; a mouse click does not count.
		yield return new WaitUntil(() => Input.touchCount > 0);

		capsuleTouchText.CrossFadeAlpha(0f, 0.5f, true);

		souvenirCapsule.SetTrigger("Open");

		yield return new WaitForSeconds(1f);
		capsuleFlair.Play();

		background.CrossFadeAlpha(0f, 0.5f, true);

		LeanTween.alpha(capsuleWhiteout.gameObject, 1f, 0.5f).setDelay(0.7f);
		LeanTween.alpha(capsuleWhiteout.gameObject, 0f, 1f).setDelay(1.5f);

		yield return new WaitForSeconds(0.5f);

		SoundMgr.GetInstance.PlaySFX(objMgr.capsuleOpen);

		yield return new WaitForSeconds(0.7f);

		SoundMgr.GetInstance.PlaySFX(objMgr.capsuleItemPop);
		SoundMgr.GetInstance.SwapBGM(objMgr.onSouvenirScreen, 0);

		capsuleUI.gameObject.SetActive(true);
		confettiParticle.Play();
		fadeScreen.gameObject.SetActive(false);

		yield return null;

		capsuleUI.CapsuleAnimationPlay(capsuleObtained);
	}

    public void AdBoardDisplay()
    {
        adBoard.ShowAdBoardPanel();
    }

	/// <summary>
	/// Time and audio are restored here because pause and popups can leave them stopped when the
	/// lobby loads.
	/// </summary>
	public void GoToLobby()
	{
		SoundMgr.GetInstance.StopAllSounds();

		Time.timeScale = 1f;
		AudioListener.pause = false;

		SoundMgr.GetInstance.targetSources.Clear();

		SceneManager.LoadScene("Lobby");
	}

    // true : win, false : lose
    public void CrowdSound(bool isWin)
	{
		if (isWin)
		{
			SoundMgr.GetInstance.PlaySFX(objMgr.crowdShout);
		}

		else
		{
			SoundMgr.GetInstance.PlaySFX(objMgr.missDisappointed);
		}
	}

	public void CoinSound()
	{
		SoundMgr.GetInstance.PlaySFX(objMgr.itemSellBuy);
	}

	public void OnClickDrawPopupBackBtn()
	{
		SoundMgr.GetInstance.targetSources.Clear();
        WatchHalftimeAd();
    }

	public void OnClickDrawPopupContinueBtn(bool isAdShowing)
	{
		SoundMgr.GetInstance.FadeBGM(objMgr.drawLoop, 0f);

		if (isAdShowing)
		{
            pd.adMgr.ShowRewardedVideo(AdMgr.RewardType.loseDrawRestart);
		}

		else
		{
			// Continuing a draw without an ad costs 15 coins.
			pd.ModifyCoin(-15);
			resultPopupAnim.SetTrigger("GoUp");
			Invoke("DrawRestart", 1f);
		}
	}
	#region Hit Treasures
	public void GoalSmokeParticle(Vector3 pos)
	{
		goalSmoke.transform.position = pos;
		goalSmoke.Play();
	}

	/// <summary>
	/// Turns a hit into loot at tr's position: a perfect drops a capsule, anything else bursts
	/// coins. Coins come from the first coin burst that has stopped; if every burst is playing,
	/// First throws.
	/// </summary>
	public void GrabReward(Transform tr, HitResult result)
	{
		bool isCoin = true;

		if (result.Equals(GameMgr.HitResult.perfect))
		{
			isCoin = false;
		}

		ParticleSystem tempPs;

		if (isCoin == true)
		{
			tempPs = coinBursts.Where(particle => particle.isStopped == true).First();

			Vector3 targetPos = tr.position;
			targetPos.y = 0.3f;
			tempPs.transform.position = targetPos;

			int rewardAmount = 0;
			ParticleSystem.MainModule tempMain = tempPs.main;

			switch (result)
			{
				case HitResult.perfect:
					tempPs.GetComponent<ParticleSystemRenderer>().sharedMaterial = coinMats[0];
					rewardAmount = (int)(Random.Range(10f, 14f) * rewardRate);
					break;
				case HitResult.good:
					tempPs.GetComponent<ParticleSystemRenderer>().sharedMaterial = coinMats[1];
					// With reward rate 5, a good gives 10 to 19 coins after truncation.
					rewardAmount = (int)(Random.Range(2f, 4f) * rewardRate);
					break;
			}

			// The burst grows with the square root of the reward: 10 coins give 10 particles, 40
			// give 20.
			tempPs.GetComponent<CoinBurstParticle>().PlayBurst((int)(Mathf.Sqrt(rewardAmount / 10f) * 10));
			StartCoroutine(CoinAcquire(rewardAmount));
		}

		else
		{
			tempPs = capsuleDrop;

			Vector3 targetPos = tr.position;
			targetPos.y = 0.3f;
			tempPs.GetComponent<ParticleSystemRenderer>().material = capsuleMats[Random.Range(0, 3)];
			tempPs.transform.position = targetPos;

			tempPs.Play();
			capsuleObtained += 1;
			StartCoroutine(CapsuleAcquire());
		}
	}

	/// <summary>
	/// Counts the coin label up over ten steps of 0.05 s. From 40 with 15 more it shows 42, 43 and
	/// so on up to 55, and adds the amount only after the count.
	/// </summary>
	IEnumerator CoinAcquire(int amount)
	{
		coinInThisGame.CrossFadeAlpha(1f, 0.2f, true);
		coinImage.CrossFadeAlpha(1f, 0.2f, true);

		coinFlair.Simulate(0);

		yield return new WaitForSeconds(0.2f);

		int target = rewardCoin + amount;

		coinInThisGame.text = rewardCoin.ToString();
		SoundMgr.GetInstance.PlaySFX(objMgr.itemSellBuy);
		SoundMgr.GetInstance.PlaySFX(objMgr.coinDrop);

		for (int i = 0; i < 10; i++)
		{
			coinInThisGame.text = Mathf.CeilToInt((Mathf.Lerp(rewardCoin, target, (i + 1) / 10f))).ToString();

			yield return new WaitForSeconds(0.05f);
		}

		rewardCoin += amount;

		yield return new WaitForSeconds(0.2f);

		coinInThisGame.CrossFadeAlpha(0f, 0.2f, true);
		coinImage.CrossFadeAlpha(0f, 0.2f, true);
	}

	IEnumerator CapsuleAcquire()
	{
		capsuleInThisGame.CrossFadeAlpha(1f, 0.2f, true);
		capsuleImage.CrossFadeAlpha(1f, 0.2f, true);

		// The coin flair is reused for capsules.
		coinFlair.Simulate(0);

		yield return new WaitForSeconds(0.2f);

		SoundMgr.GetInstance.PlaySFX(objMgr.capsuleDrop);
		capsuleInThisGame.text = capsuleObtained.ToString();

		yield return new WaitForSeconds(.7f);

		capsuleInThisGame.CrossFadeAlpha(0f, 0.2f, true);
		capsuleImage.CrossFadeAlpha(0f, 0.2f, true);
	}
	#endregion
	#region Energy Related

	/// <summary>
	/// Adds amount to the energy, clamped to 0 to maxFatigue, and animates the label, fill and
	/// colour. At zero energy ordinary changes are ignored; only an amount within 1 of the full
	/// success reward gives 70% of it once per half, so with a reward of 100 a perfect brings 70.
	/// </summary>
	public void ModifyEnergy(float amount)
	{
		if (currentFatigue > 0)
		{
			float immutableBefore = currentFatigue;

			currentFatigue += amount;
			currentFatigue = Mathf.Clamp(currentFatigue, 0, maxFatigue);

			LeanTween.value(immutableBefore, currentFatigue, 0.3f).setEaseInOutQuad().setOnUpdate((float x) =>
			{
				fatigueText.text = Mathf.RoundToInt(x).ToString();
			});

			LeanTween.value(fatigueLeft.fillAmount, currentFatigue / maxFatigue, 0.3f).setEaseInOutQuad().setOnUpdate((float x) =>
			{
				fatigueLeft.fillAmount = x;
			});

			if (amount > 0)
			{
				StartCoroutine(EnergyGuageColorTween(new Color32(171, 255, 90, 255)));
			}

			else
			{
				StartCoroutine(EnergyGuageColorTween(new Color32(255, 191, 197, 255)));
			}
		}

		else
		{
			currentFatigue = 0;

            if (isComebackAvailable && Mathf.Abs(amount - GetSuccessReward()) < 1f)
            {
                float immutableBefore = currentFatigue;

                currentFatigue += amount * 0.7f;
                currentFatigue = Mathf.Clamp(currentFatigue, 0, maxFatigue);

                LeanTween.value(immutableBefore, currentFatigue, 0.3f).setEaseInOutQuad().setOnUpdate((float x) =>
                {
                    fatigueText.text = Mathf.RoundToInt(x).ToString();
                });

                LeanTween.value(fatigueLeft.fillAmount, currentFatigue / maxFatigue, 0.3f).setEaseInOutQuad().setOnUpdate((float x) =>
                {
                    fatigueLeft.fillAmount = x;
                });

                StartCoroutine(EnergyGuageColorTween(new Color32(171, 255, 90, 255)));

                isComebackAvailable = false;
            }
		}
	}

	/// <summary>
	/// Brightens the bar and label and tints the bar with the change colour, then fades back to the
	/// dim resting look after 0.5 s.
	/// </summary>
	IEnumerator EnergyGuageColorTween(Color colorTo)
	{
		fatigueText.GetComponent<Animator>().SetTrigger("Expand");

		fatigueLeft.canvasRenderer.SetAlpha(1f);
		fatigueText.canvasRenderer.SetAlpha(1f);

		fatigueLeft.canvasRenderer.SetColor(colorTo);

		yield return new WaitForSeconds(.5f);

		fatigueLeft.CrossFadeAlpha(0.23f, 0.5f, true);
		fatigueText.CrossFadeAlpha(0.5f, 0.5f, true);

		fatigueLeft.CrossFadeColor(new Color32(255, 255, 255, 40), 0.5f, true, true);
	}

	/// <summary>
	/// Refreshes the gauge every 0.1 s for the whole match. While time flows it clamps empty energy
	/// to 0, and in the last half it shows the remaining chances once.
	/// </summary>
	public IEnumerator EnergyGuage()
	{
		while (true)
		{
			if (isTimeFlowing)
			{
                if (currentFatigue <= 0)
                {
                    currentFatigue = 0;

                    if (continueState.Equals(ContinueState.last) && !chanceBonusText.IsActive() && chanceLeft > 0)
                    {
                        chanceBonusText.gameObject.SetActive(true);
                        var sb = new StringBuilder();
                        if (isSponsorChance)
                        {
                            chanceBonusText.text = sb.AppendFormat("{0} +{1}", LocalizationData.GetInstance.gametextTable["extrasponsorchance"], chanceLeft).ToString();
                        }
                        else
                        {
                            chanceBonusText.text = sb.AppendFormat("{0} +{1}", LocalizationData.GetInstance.gametextTable["extracleatchance"], chanceLeft).ToString();
                        }
                    }
                }

				fatigueLeft.fillAmount = currentFatigue / maxFatigue;
			}

			fatigueText.text = Mathf.RoundToInt(currentFatigue).ToString();
			yield return new WaitForSeconds(.1f);
		}
	}
	#endregion

	/// <summary>
	/// Plays the hit reaction in cyan for a hit or pink for a miss.
	/// </summary>
	IEnumerator ReactColorChange(bool isGood)
	{

		reactAnim.SetTrigger("React");

		if (isGood)
		{
			reactImageTop.color = new Color(0, 1f, 1f, 1f);
			reactImageBot.color = new Color(0, 1f, 1f, 1f);
		}

		else
		{
			reactImageTop.color = new Color32(255, 32, 124, 255);
			reactImageBot.color = new Color32(255, 32, 124, 255);
		}

		yield return new WaitForSeconds(.3f);
	}

	/// <summary>
	/// Shows the offense, defense or goal-chance banner; the first show enables the animator, later
	/// ones trigger Change.
	/// </summary>
	void PhaseChange(GameState state)
	{
		if (state.Equals(GameState.offense))
		{
			phaseMessage.GetComponent<Text>().text = LocalizationData.GetInstance.gametextTable["offense"];
			if (!phaseMessage.enabled)
			{
				phaseMessage.enabled = true;
			}

			else
			{
				phaseMessage.SetTrigger("Change");
			}
		}

		else if (state.Equals(GameState.defense))
		{
			phaseMessage.GetComponent<Text>().text =LocalizationData.GetInstance.gametextTable["defense"];
            if (!phaseMessage.enabled)
			{
				phaseMessage.enabled = true;
			}

			else
			{
				phaseMessage.SetTrigger("Change");
			}
		}

		else if (state.Equals(GameState.shootAtk))
		{
			phaseMessage.GetComponent<Text>().text = LocalizationData.GetInstance.gametextTable["goalchance"];
			if (!phaseMessage.enabled)
			{
				phaseMessage.enabled = true;
			}

			else
			{
				phaseMessage.SetTrigger("Change");
			}
		}
	}

	/// <summary>
	/// Shows the goal banner: 0 goal with confetti, 1 a missed shot, 2 an enemy goal.
	/// </summary>
	void GoalMessage(int state)
	{
		if (state == 0)
		{
			goalMessage.GetComponent<Text>().text = LocalizationData.GetInstance.gametextTable["goal"];
			if (!goalMessage.enabled)
			{
				goalMessage.enabled = true;
			}

			else
			{
				goalMessage.SetTrigger("Goal");
			}

			goalConfetti.Simulate(0);
		}

		else if (state == 1)
		{
			goalMessage.GetComponent<Text>().text = LocalizationData.GetInstance.gametextTable["youblewit"];
			if (!goalMessage.enabled)
			{
				goalMessage.enabled = true;
			}

			else
			{
				goalMessage.SetTrigger("Goal");
			}
		}

		else if (state == 2)
		{
			goalMessage.GetComponent<Text>().text = LocalizationData.GetInstance.gametextTable["ouch"];
			if (!goalMessage.enabled)
			{
				goalMessage.enabled = true;
			}

			else
			{
				goalMessage.SetTrigger("Goal");
			}
		}
	}

	/// <summary>
	/// Flashes the screen white on a field miss; GreenOut flashes cyan on a field perfect.
	/// </summary>
	void WhiteOut()
	{
		whiteOut.GetComponent<Image>().color = Color.white;
		whiteOut.SetTrigger("WhiteOut");
	}

	void GreenOut()
	{
		whiteOut.GetComponent<Image>().color = Color.cyan;
		whiteOut.SetTrigger("GreenOut");
	}

	/// <summary>
	/// Continues a drawn match in extended time from full energy, with the enemy attacking.
	/// </summary>
	void DrawRestart()
	{
		currentFatigue = maxFatigue;

		continueState = ContinueState.extended;

		StartCoroutine(GameReset(GameState.defense));
	}

	/// <summary>
	/// Every 1 to 3 seconds during field play, sends a random idle flying object onto the field if
	/// fewer than the limit are already there.
	/// </summary>
	IEnumerator SetAirObjects()
	{
		while (true)
		{
			if (gameState.Equals(GameState.offense) || gameState.Equals(GameState.defense))
			{
				if (FlyingObject.objectsOnField < FlyingObject.objectLimit)
				{
					List<FlyingObject> objList = flyingObjects.Where(obj => obj.isOnField == false).ToList();

					if (objList.Count > 0)
					{
						objList[Random.Range(0, objList.Count)].SetPosition();
					}
				}
			}

			yield return new WaitForSeconds(Random.Range(1f, 3f));
		}
	}

	/// <summary>
	/// 40% chance per field judgment to bring clouds in, if the enemy has clouds and none are on
	/// the field.
	/// </summary>
	void SetClouds()
	{
		if (enemyTeamProperties.doesCloudExists == true && Random.Range(0f, 1f) < 0.4f && clouds.isOnField == false)
		{
			clouds.SetPosition();
		}
	}

	/// <summary>
	/// The enemy's unopposed shot once the player has no runners before the keeper. The enemy
	/// always scores, then the same halftime, chance, revenge and game-over rules apply, with
	/// offense to follow.
	/// </summary>
	IEnumerator EnemyShoot()
	{
		foreach (Player player in players)
		{
			player.buffParticle.Stop();
		}

		yield return new WaitForSeconds(0.5f);

		// The enemy's shot counts toward the player's shots, lowering later rewards.
		shootAttempt += 1;

		activeEnemy.SetAnimSpeed(1f, 0.3f);
		PostMove(WhichTeam.player, true);

		yield return StartCoroutine(activeEnemy.EnemyShoot(true));
		SoundMgr.GetInstance.PlaySFX(objMgr.boo);
		SoundMgr.GetInstance.PlaySFX(objMgr.enemyScore);

		yield return new WaitForSeconds(1.5f);

		enemyTeamScore += 1;
		ScoreboardUpdate(true, WhichTeam.enemy);

		GoalMessage(2);

		yield return new WaitForSeconds(2f);
		yield return new WaitForSeconds(0.3f);

		ScreenFade(false);
		yield return new WaitForSeconds(0.7f);

		if (continueState.Equals(ContinueState.first))
		{
			if (playerTeamScore - enemyTeamScore >= 5)
			{
				StartCoroutine(HalfTime(0));
			}

			else if (currentFatigue == 0)
			{
				StartCoroutine(HalfTime());
			}

			else
			{
				StartCoroutine(GameReset(GameState.offense));
			}
		}

		else if (continueState.Equals(ContinueState.last))
		{
			if (playerTeamScore - enemyTeamScore >= 5)
			{
				StartCoroutine(GameOver());
			}

			else if (currentFatigue == 0)
			{
				if (chanceLeft > 0)
				{
					ChanceDecrease();
					StartCoroutine(GameReset(GameState.offense));
				}

				else if (isRevengeAvailable && (playerTeamScore == enemyTeamScore))
				{
					isRevengeAvailable = false;
					StartCoroutine(GameReset(GameState.offense));
				}

				else
				{
					StartCoroutine(GameOver());
				}
			}

			else
			{
				StartCoroutine(GameReset(GameState.offense));
			}
		}

		else
		{
			if (playerTeamScore - enemyTeamScore >= 5)
			{
				StartCoroutine(GameOver());
			}

			else if (currentFatigue == 0)
			{
				StartCoroutine(GameOver());
			}

			else
			{
				StartCoroutine(GameReset(GameState.offense));
			}
		}
	}

	/// <summary>
	/// Also called by Unity when the app goes to the background; the pause panel opens only during
	/// field play and when no popup is open.
	/// </summary>
	void OnApplicationPause(bool isPaused)
	{
		if (isPaused)
		{
			if (gameState.Equals(GameState.offense) || gameState.Equals(GameState.defense))
			{
				if (isOnOtherWindow == false)
				{
					OnClickPause();
				}
			}
		}
	}

    /// <summary>
    /// Success reward falls by 30% per shot this half. With a base of 100: 100, 70, 49; at -1 after
    /// the ad it is about 143.
    /// </summary>
    public float GetSuccessReward()
    {
        return fatigueSuccessReward * Mathf.Pow(0.7f, shootAttempt);
    }

    /// <summary>
    /// Shot energy cost, before the enemy rate: -50 on the first shot, 10 more per shot, capped at
    /// -100 from the fifth.
    /// </summary>
    public float GetShootCost()
    {
        return -(50f + 10f * Mathf.Clamp(shootAttempt, 0, 5));
    }

    /// <summary>
    /// Counts perfects toward souvenirs once the capsule tutorial has been seen. 15 opens the
    /// sports coin window, 30 the team treasure if available, and any other count has a 5% chance
    /// of a secret souvenir with id 90 to 98.
    /// </summary>
    public void OnPerfectHit()
    {
        if (PlayerPrefs.GetInt("HasSeenCapsuleTut") == 0)
        {
            FirstCapsuleTutorial();
        }
        else
        {
            perfectCount++;

            if (perfectCount < 15)
            {
                perfectNumberText.text = perfectCount + "/15";
                sportsCoinIndicatorAnim.SetTrigger("Acquire");
            }

            else if (perfectCount > 15 && perfectCount < 30 && enemyTeamProperties.isTreasureAvailable)
            {
                perfectNumberText.text = perfectCount + "/30";
                sportsCoinIndicatorAnim.SetTrigger("Acquire");
            }

            if (perfectCount == 15)
            {
                isTouchable = false;
                StartCoroutine(GetSportsCoin());
            }

            else if (perfectCount == 30 && enemyTeamProperties.isTreasureAvailable)
            {
                isTouchable = false;
                StartCoroutine(GetNationalTreasure());
            }

            else
            {
                if (Random.value < 0.05f)
                {
                    isTouchable = false;
                    StartCoroutine(GetSecretSouvenir(Random.Range(90, 99)));
                }
            }
        }

    }

    #region Capsule Tutorial
    /// <summary>
    /// Shows the capsule tutorial on the first counted perfect, freezing time and audio until
    /// CapsuleTutorialClose.
    /// </summary>
    public void FirstCapsuleTutorial()
    {
        if (PlayerPrefs.GetInt("HasSeenCapsuleTut") == 0)
        {
            isTouchable = false;
            pnlCapsuleTut.SetActive(true);
            Time.timeScale = 0;
            AudioListener.pause = true;
        }
    }

    /// <summary>
    /// Stores that the tutorial was seen, so OnPerfectHit counts perfects from then on.
    /// </summary>
    public void CapsuleTutorialClose()
    {
        Time.timeScale = defaultTimeScale;
        PlayerPrefs.SetInt("HasSeenCapsuleTut", 1);
        AudioListener.pause = false;
        isTouchable = true;
        pnlCapsuleTut.SetActive(false);
    }
    #endregion

    /// <summary>
    /// After 1.1 s, freezes time and audio, shows the sports coin window and adds the coin to the
    /// pouch; isOnOtherWindow stays set until CloseCoinWindow.
    /// </summary>
    IEnumerator GetSportsCoin()
	{
		yield return new WaitForSeconds(1.1f);

        AudioListener.pause = true;
		SoundMgr.GetInstance.PlaySFXNotPaused(objMgr.teamSpirit, 0f);
		Time.timeScale = 0;

		sportsCoinAcquireAnim.gameObject.SetActive(true);
		sportsCoinAcquireAnim.SetTrigger("Acquire");

		Souvenir_Properties souvenir = pd.GetSouvenirInfo(sportsCoinId);
        souvenirPouch.Add(sportsCoinId);

		sportsCoinAcquireAnim.transform.Find("Souvenir Price").GetComponent<Text>().text = souvenir.sellPrice.ToString();

        
		isSportsCoinAvailable = true;
        isOnOtherWindow = true;
	}

	/// <summary>
	/// Same window flow as the sports coin, filled with the enemy team's treasure souvenir, which
	/// is added to the pouch.
	/// </summary>
	IEnumerator GetNationalTreasure()
	{
		yield return new WaitForSeconds(1.1f);

        AudioListener.pause = true;
		SoundMgr.GetInstance.PlaySFXNotPaused(objMgr.teamSpirit, 0f);
		Time.timeScale = 0;

		int id = enemyTeamProperties.treasureIndex;
		Souvenir_Properties souvenir = pd.GetSouvenirInfo(id);

		secretAcquireAnim.gameObject.SetActive(true);
		secretAcquireAnim.SetTrigger("Acquire");
		secretAcquireAnim.transform.Find("Coin Image").GetComponent<Image>().sprite = objMgr.souvenirs[id];
		secretAcquireAnim.transform.Find("Souvenir Rarity").GetComponent<Text>().text = souvenir.rarityString;
		secretAcquireAnim.transform.Find("Souvenir Rarity").GetComponent<Text>().color = SouvenirPortrait.RarityColor(souvenir.rarity);
		secretAcquireAnim.transform.Find("Souvenir Description").GetComponent<Text>().text = souvenir.description;
		secretAcquireAnim.transform.Find("Team Spirit").GetComponent<Text>().text = souvenir.name;

		secretAcquireAnim.transform.Find("Souvenir Price").GetComponent<Text>().text = souvenir.sellPrice.ToString();

        isOnOtherWindow = true;
		souvenirPouch.Add(id);
	}

	/// <summary>
	/// Same as the treasure window, for the secret souvenir id picked by OnPerfectHit.
	/// </summary>
	IEnumerator GetSecretSouvenir(int id)
	{
		yield return new WaitForSeconds(1.1f);

        AudioListener.pause = true;
		SoundMgr.GetInstance.PlaySFXNotPaused(objMgr.teamSpirit, 0f);
		Time.timeScale = 0;

		Souvenir_Properties souvenir = pd.GetSouvenirInfo(id);

		secretAcquireAnim.gameObject.SetActive(true);
		secretAcquireAnim.SetTrigger("Acquire");
		secretAcquireAnim.transform.Find("Coin Image").GetComponent<Image>().sprite = objMgr.souvenirs[id];
		secretAcquireAnim.transform.Find("Souvenir Rarity").GetComponent<Text>().text = souvenir.rarityString;
		secretAcquireAnim.transform.Find("Souvenir Rarity").GetComponent<Text>().color = SouvenirPortrait.RarityColor(souvenir.rarity);
		secretAcquireAnim.transform.Find("Souvenir Description").GetComponent<Text>().text = souvenir.description;
		secretAcquireAnim.transform.Find("Team Spirit").GetComponent<Text>().text = souvenir.name;

		secretAcquireAnim.transform.Find("Souvenir Price").GetComponent<Text>().text = souvenir.sellPrice.ToString();

		isOnOtherWindow = true;
		souvenirPouch.Add(id);
	}

	/// <summary>
	/// Resumes time and audio, hides the coin window and allows touches again; Escape also calls
	/// it.
	/// </summary>
	public void CloseCoinWindow()
	{
		Time.timeScale = defaultTimeScale;
		isOnOtherWindow = false;
		AudioListener.pause = false;
		sportsCoinAcquireAnim.SetTrigger("Reset");
		sportsCoinAcquireAnim.gameObject.SetActive(false);
        isTouchable = true;
	}

	/// <summary>
	/// Resumes play after the treasure or secret window; Escape calls it together with
	/// CloseCoinWindow.
	/// </summary>
	public void CloseSecretWindow()
	{
		Time.timeScale = defaultTimeScale;
		isOnOtherWindow = false;
		AudioListener.pause = false;
		secretAcquireAnim.SetTrigger("Reset");
		secretAcquireAnim.gameObject.SetActive(false);
        isTouchable = true;
    }
}
