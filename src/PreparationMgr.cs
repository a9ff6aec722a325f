/*
 * Runs the pre-match scene. Awake finds both teams, the referee and the coin UI, and Start dresses
 * the runners, gives each a shadow, pans both cameras and drops the coin before enabling CoinFlip.
 * CoinFlip hides info and arrows and calls ReadyForBattle with its result, which sets offense or
 * defense, sends the teams running apart and loads the loading scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class PreparationMgr : MonoBehaviour 
{
	Transform playerBundle;
	Transform enemyBundle;
	[SerializeField]
	FakePlayer[] players;
	[SerializeField]
	FakePlayer[] enemies;
	FakePlayer referee;

	public Camera subCam;

	ObjMgr objMgr;
	PlayerData pd;

	GameObject coinPnl;
	GameObject coin;
	GameObject holder;
	public GameObject arrows;
	Canvas canvas;
	Image pnlImg;
	public Text info;
	Vector3 cameraInitPos = new Vector3 (0.6f, 2.1f, -10f);
	Vector3 cameraFinalPos = new Vector3 (3.3f, 4f, -10f);
	public GameObject shadowPrefab;

	void Awake () 
	{
		pd = Singleton<PlayerData>.GetInstance;
		playerBundle = GameObject.FindWithTag ("PLAYERBUNDLE").transform;
		enemyBundle = GameObject.FindWithTag ("ENEMYBUNDLE").transform;
		referee = GameObject.Find ("Referee").GetComponent<FakePlayer> ();
		players = playerBundle.GetComponentsInChildren<FakePlayer> ();
		enemies = enemyBundle.GetComponentsInChildren<FakePlayer> ();
		canvas = FindObjectOfType<Canvas>();
		// These paths fix the canvas layout: its first child is the coin panel, whose first child
		// is the holder that animates Down and Up, whose first child is the coin.
		coinPnl = canvas.transform.GetChild (0).gameObject;
		coin = canvas.transform.GetChild (0).GetChild (0).GetChild (0).gameObject;	
		holder = canvas.transform.GetChild (0).GetChild (0).gameObject;
		arrows = coinPnl.transform.Find ("Obj_Arrows").gameObject;	
		info = canvas.transform.GetChild (0).Find ("Txt_FlipInfo").GetComponent<Text> ();
		objMgr = Singleton<SoundMgr>.GetInstance.objMgr;
	}

	IEnumerator Start()
	{
		Singleton<SoundMgr>.GetInstance.SwapBGM (Singleton<SoundMgr>.GetInstance.objMgr.ingame3, 0);
		// Each visit picks one random enemy shoe color and sets it on a shared material.
		objMgr.enemyShoeMat.color = objMgr.enemyShoesColors [Random.Range (0, objMgr.enemyShoesColors.Count)];
		// Indexes enemies by the player count, so there must be at least as many enemies as
		// players.
		for (int i = 0; i < players.Length; i++) {
			players [i].ball.SetActive (false);
			// A negative equippedShoes skips the shoe change and just enables the runner animator.
			if (pd.currentData.equippedShoes >= 0) {
				players [i].ChangeShoes (pd.GetShoesInfo (pd.currentData.equippedShoes).address);
			} else {
				players [i].runnerAnim.enabled = true;
			}
			enemies [i].ball.SetActive (false);
		}
		arrows.SetActive (false);
		pnlImg = coinPnl.GetComponent<Image> ();
		// A zero-length fade hides the panel and text at once so they can fade in later.
		pnlImg.CrossFadeAlpha (0f, 0f, false);
		info.CrossFadeAlpha (0f, 0f, false);
		referee.ball.SetActive (false);
		Camera.main.transform.position = cameraInitPos;
		subCam.transform.localPosition = Vector3.zero;
		LeanTween.move (Camera.main.gameObject, cameraFinalPos, 1.5f).setEaseLinear ();
		LeanTween.move (subCam.gameObject, cameraFinalPos, 1.5f).setEaseLinear ();
		pnlImg.CrossFadeAlpha (0.5f, 1.5f, false);

		for (int i = 0; i < players.Length; i++) {
			var newShadow = Instantiate (shadowPrefab).GetComponent<Shadow>();
			newShadow.linkedObject = players [i].runner;
		}
		for (int i = 0; i < enemies.Length; i++) {
			var newShadow = Instantiate (shadowPrefab).GetComponent<Shadow>();
			newShadow.linkedObject = enemies [i].runner;
		}
		var refereeShadow = Instantiate (shadowPrefab).GetComponent<Shadow>();
		refereeShadow.linkedObject = referee.runner;

		// Waits out the pan, drops the coin holder, plays its sound 0.25 s later, and shows the
		// prompt and arrows after another 0.75 s.
		yield return new WaitForSeconds (1.5f);
		holder.GetComponent<Animator> ().SetTrigger ("Down");
		yield return new WaitForSeconds (0.25f);
		Singleton<SoundMgr>.GetInstance.PlaySFX (Singleton<SoundMgr>.GetInstance.objMgr.tutorialCoinSound);
		yield return new WaitForSeconds (0.75f);
		arrows.SetActive (true);
		info.text = Singleton<LocalizationData>.GetInstance.gametextTable ["initiative"];
		info.CrossFadeAlpha (1f, 0.4f, false);
		coin.GetComponent<CoinFlip> ().enabled = true;
		yield return new WaitForSeconds (0.5f);
		// Input is enabled half a second after the prompt appears, so earlier touches do nothing.
		coin.GetComponent<CoinFlip> ().canSpin = true;
	}

	public IEnumerator ReadyForBattle(int off)
	{
		// Values other than 0 or 1 leave isOffense unchanged.
		switch (off) {
		case 0:
			pd.isOffense = true;
			break;
		case 1:
			pd.isOffense = false;
			break;
		}
		holder.GetComponent<Animator> ().SetTrigger ("Up");
		pnlImg.CrossFadeAlpha (0f, 0.6f, false);
		info.CrossFadeAlpha (0f, 0.6f, false);
		yield return new WaitForSeconds (0.6f);
		for (int i = 0; i < players.Length; i++) {
			// Random durations between 0.2 and 0.4 s stagger the turns: players to 180 degrees,
			// enemies to 0.
			LeanTween.rotateY (players [i].runner, 180f, Random.Range (0.2f, 0.4f)).setEaseLinear ();
			LeanTween.rotateY (enemies [i].runner, 0f, Random.Range (0.2f, 0.4f)).setEaseLinear ();
		}
		yield return new WaitForSeconds (0.7f);
		Singleton<SoundMgr>.GetInstance.PlaySFX (Singleton<SoundMgr>.GetInstance.objMgr.matchBegin);
		for (int i = 0; i < players.Length; i++) {
			players [i].RunControl (true, false);
			enemies [i].RunControl (true, false);
			// Players run 10 units toward negative z and enemies 10 toward positive z over 4
			// seconds, each with up to 0.3 s of random delay.
			LeanTween.moveZ (players[i].runner, players [i].runnerTf.position.z - 10f, 4f).setDelay(Random.Range(0f, 0.3f)).setEaseOutQuad();
			LeanTween.moveZ (enemies [i].runner, enemies [i].runnerTf.position.z + 10f, 4f).setDelay (Random.Range (0f, 0.3f)).setEaseOutQuad ();
		}
		LeanTween.move (Camera.main.gameObject, new Vector3 (7.4f, 7f, - 10f), 1.5f).setEaseLinear ();
		LeanTween.move (subCam.gameObject, new Vector3 (7.4f, 7f, - 10f), 1.5f).setEaseLinear ();
		pnlImg.CrossFadeAlpha (1f, 1.5f, false);
		yield return new WaitForSeconds (1.5f);
		// Stops every running tween before the scene change.
		LeanTween.cancelAll ();
		SceneManager.LoadScene ("Now Loading");
	}
}
