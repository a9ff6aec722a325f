/*
 * Lets the player spin a coin by swiping. On release it tweens the coin through seven or seven and
 * a half extra turns in the swipe's direction, then plays the result and, after 1.5 seconds,
 * passes the random outcome to PreparationMgr.ReadyForBattle. canSpin gates input and is cleared
 * on release, so each flip accepts only one swipe.
 */
using UnityEngine;

public class CoinFlip : MonoBehaviour 
{
	public bool canSpin = false;
	bool isSwipeGoingRight = true;
	int offdef;
	PreparationMgr mgr;

	void Awake () 
	{
		mgr = FindObjectOfType<PreparationMgr> ();
	}

	void Update () 
	{
		if (canSpin && Input.touchCount > 0) {
			mgr.info.CrossFadeAlpha (0f, 0.5f, false);
			mgr.arrows.SetActive (false);
			if(Input.GetTouch(0).phase.Equals (TouchPhase.Moved))
			{
				mgr.info.CrossFadeAlpha (0f, 0.5f, false);
				mgr.arrows.SetActive (false);
				// Rotation scales with the swipe's fraction of the screen width, so it turns the coin
				// by the same angle on any screen; on a 1600-pixel-wide screen, a 100-pixel swipe
				// turns it 100 degrees.
				float rotateAmount = -Input.GetTouch (0).deltaPosition.x * 288000f / (180f * Screen.width);
				if (Input.GetTouch (0).deltaPosition.x > 0)
				{
					isSwipeGoingRight = true;
				}
				else if (Input.GetTouch (0).deltaPosition.x < 0)
				{
					isSwipeGoingRight = false;
				}
				transform.Rotate (- Vector3.forward, rotateAmount);
			}
			else if(Input.GetTouch(0).phase.Equals(TouchPhase.Ended))
			{
				canSpin = false;
				// The current angle as a fraction of a turn, minus one, is added to the extra
				// turns. For z = 90, a left swipe with offdef 1 gives -0.75 + 7.5 = 6.75 turns, or
				// 2430 degrees. Whole turns for offdef 0 and an extra half turn for 1 separate the
				// two results.
				float finalRotateVal = transform.localRotation.eulerAngles.z/360f - 1;
				offdef = Random.Range (0, 2);
				// A rightward swipe subtracts the turns, so the coin keeps spinning the way it was
				// pushed.
				if (isSwipeGoingRight == false)
				{
					if (offdef == 0) {
						finalRotateVal += 7;
					} else {
						finalRotateVal += 7.5f;
					}
				}
				else if (isSwipeGoingRight == true)
				{
					if (offdef == 0) {
						finalRotateVal -= 7;
					} else {
						finalRotateVal -= 7.5f;
					}
				}
				LeanTween.rotateAround (gameObject, -transform.forward, finalRotateVal * 360f, 3f).setEaseOutQuad ().setOnComplete 
				(() => {
					PopAnim();
					});
				Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.coinSpinStart);
				Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.coinSpin);
			}
		}
	}

	void PopAnim()
	{
		Singleton<SoundMgr>.GetInstance.StopSFX (Singleton<SoundMgr>.GetInstance.objMgr.coinSpin);
		GetComponent<Animator> ().SetTrigger ("Pop");
		// offdef 0 announces offense, matching ReadyForBattle, where 0 sets isOffense.
		if (offdef == 0) {
			mgr.info.text = Singleton<LocalizationData>.GetInstance.gametextTable["offenseexc"];
		} else {
			mgr.info.text = Singleton<LocalizationData>.GetInstance.gametextTable ["defenseexc"];
		}
		mgr.info.CrossFadeAlpha (1f, 0.6f, false);
		Singleton<SoundMgr>.GetInstance.PlaySFX (Singleton<SoundMgr>.GetInstance.objMgr.coinResult);
		Invoke ("StartPlay", 1.5f);
	}

	void StartPlay()
	{
		StartCoroutine (mgr.ReadyForBattle (offdef));
	}
}
