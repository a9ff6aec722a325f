/*
 * Drives one character in a Unity runner-style football scene: per-frame enemy logic plus scripted
 * action sequences for tackles, dribbles, passes, falls and shots. Update lets an enemy switch
 * from wait to charge once its linked target crosses a speed-based z threshold, then steers it
 * toward GameMgr's active player. Update also hides or shows the enemy against the shared
 * renderLineZ line. The coroutines chain Animator triggers from AnimPlayer with iTween moves,
 * particle bursts, timed waits and calls back into GameMgr (BallCatch, GrabReward, the mover,
 * camera state). Most failed actions end in PostDeath, which returns the character to a wait
 * position in the wait phase. Awake must find the GAMEMGR object, and the static positions table
 * must hold its keys before Update, PostDeath or the shot coroutines read it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One component per character, with its role set by its tag. ENEMY runs the chase and visibility
/// logic each frame. PLAYER has no per-frame work. Any tag other than DUMMY or PLAYER is reset when
/// it passes z 0.
/// </summary>
public class Player : MonoBehaviour 
{
	/// <summary>
	/// Public phase that other objects may set. Update reads it at the start of each frame;
	/// realPhase holds that snapshot and lastPhase holds the previous frame's snapshot, so a change
	/// is seen as an edge one frame later.
	/// </summary>
	public PlayerPhase playerPhase = PlayerPhase.wait;
	private PlayerPhase realPhase;
	private PlayerPhase lastPhase;

	/// <summary>
	/// Only wait and charge lead to any action in Update; the other values fall through the switch
	/// without effect.
	/// </summary>
	public enum PlayerPhase
	{
		wait,
		charge,
		defense,
		shoot,
		ceremony
	}

	/// <summary>
	/// Awake overwrites runner, runnerAnim and runnerTf with this object's own GameObject, Animator
	/// and Transform, so values set in the inspector are replaced.
	/// </summary>
	public GameObject runner;
	public Animator runnerAnim;
	public Transform runnerTf;
	public GameObject ball;
	public Target linkedTarget;
	private Vector3 targetPos;

	/// <summary>
	/// Selects speed multipliers in Update: 7 uses 2.5 with aceVelocity, 10 uses 3 with
	/// specialVelocity, and any other value uses 2 with normalVelocity. Number 11 has its own
	/// visibility rule and is skipped by StopOnMiss.
	/// </summary>
	public int number;
	// Dash Particle Effect
	public GameObject dashParticle;
	public ParticleSystem smokeParticle;
	public ParticleSystem buffParticle;

	/// <summary>
	/// Set true in Update on the first charge frame and cleared by the action coroutines. While it
	/// is false, a charging enemy does not move.
	/// </summary>
	public bool isRunning = false;
	public bool isExtraordinary = false;

	private float timeSaved;

	/// <summary>
	/// Static, so one value is shared by every instance. ENEMY characters (other than number 11)
	/// with z above it are hidden. PlayerDefense far motion 3 lowers it to -4 for the pass and sets
	/// it back to -1 at the end.
	/// </summary>
	public static float renderLineZ = -1;

	/// <summary>
	/// Found once in Awake by the GAMEMGR tag; almost every method reads shared scene state through
	/// it.
	/// </summary>
	private GameMgr gameMgr;
	
	[Header("Hair")] 
	public Renderer hairRenderer;

	/// <summary>
	/// Bones that receive the shoe copies in ChangeShoes; each is expected to hold at most one shoe
	/// child.
	/// </summary>
	[SerializeField] private Transform shoesLeftFoot;
	[SerializeField] private Transform shoesRightFoot;
	/// <summary>
	/// Tracks the last state passed to ToggleVisibility, so renderers are switched only on a change
	/// and not on every frame.
	/// </summary>
	[SerializeField] private bool isVisible = true;

	private bool shoot;


	/// <summary>
	/// Runs before Start and before any Update, so gameMgr and the ball are ready when Update first
	/// runs.
	/// </summary>
	private void Awake()
	{
		runner = gameObject;
		runnerAnim = GetComponent<Animator>();
		runnerTf = GetComponent<Transform>();
		// transform.Find returns null when a child is missing, so a model without Main_01/Ball_01
		// makes this line throw and leaves the rest of Awake undone.
		ball = transform.Find("Main_01").Find("Ball_01").gameObject;
		// FindWithTag returns null when no object has the tag, and GetComponent then throws.
		gameMgr = GameObject.FindWithTag("GAMEMGR").GetComponent<GameMgr>();
		isRunning = false;
		targetPos = new Vector3();
	}

	/// <summary>
	/// Static table of named spots read by Update, PostDeath and both shot coroutines. This class
	/// never assigns it. A missing key throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<string, Vector3> positions;

	/// <summary>
	/// Cached once in Start and never refreshed. Children added later, such as shoes from
	/// ChangeShoes, are not in the array. Update treats renderers[0].enabled as the current
	/// visibility.
	/// </summary>
	private Renderer[] renderers;
	
	private void Start()
	{
		renderers = GetComponentsInChildren<Renderer>();
	}

	/// <summary>
	/// Sets enabled on every cached renderer at once; an empty array leaves nothing to switch.
	/// </summary>
	private void ToggleVisibility(bool visible)
	{
		if (visible == true)
		{
			foreach (var renderer in renderers)
			{
				renderer.enabled = true;
			}
		}
		else
		{
			foreach (var renderer in renderers)
			{
				renderer.enabled = false;
			}
		}
	}


	private void Update()
	{
		// Snapshot taken before anything in this frame can change playerPhase. Both the
		// charge-edge test and the lastPhase store at the end use it.
		realPhase = playerPhase;
		
		// Applies to any tag other than DUMMY or PLAYER, not just ENEMY. Once z passes 0, the
		// character is placed at a random x in [-2, 2] with z 0 and set to wait. During shootDef
		// it is moved to the enemy keeper centre spot instead.
		if (!tag.Equals("DUMMY") && !tag.Equals("PLAYER"))
		{
			if (runnerTf.position.z > 0)
			{
				runnerTf.position = new Vector3(Random.Range(-2f, 2f), 0, 0);
				isRunning = false;
				playerPhase = PlayerPhase.wait;
				if (gameMgr.fakeState.Equals(GameMgr.GameState.shootDef))
				{
					runnerTf.position = positions["enemyKeeperCenterPos"];
				}

				// Detaches the character from the mover if it is parented to the mover. A root
				// object has no parent, and the empty catch lets that case pass without error.
				try
				{
					if (runnerTf.parent.gameObject.Equals(gameMgr.mover.gameObject))
					{
						gameMgr.mover.Remove(runnerTf);
					}
				}
				catch
				{
					
				}
			}
		}

		// Only ENEMY characters run the visibility rule, the charge trigger and the chase below.
		if (tag.Equals("ENEMY"))
		{
			#region Appear Visibility

			// Outside shootDef, an enemy with z > renderLineZ is hidden and one at or below it is
			// shown. Example with renderLineZ -1: z -0.5 hides and z -3 shows. During shootDef it
			// is always shown.
			if (number != 11)
			{
				// Requiring renderers[0].enabled as well as isVisible means a renderer switched by
				// other code is not toggled again here.
				if (this.transform.position.z > renderLineZ && renderers[0].enabled && !gameMgr.fakeState.Equals(GameMgr.GameState.shootDef))
				{
					if (isVisible)
					{
						isVisible = false;
						ToggleVisibility(false);
					}
				}
				else if (this.transform.position.z <= renderLineZ && !renderers[0].enabled && !gameMgr.fakeState.Equals(GameMgr.GameState.shootDef))
				{
					if (!isVisible)
					{
						isVisible = true;
						ToggleVisibility(true);
					}
				}
				else if (gameMgr.fakeState.Equals(GameMgr.GameState.shootDef) && !isVisible)
				{
					isVisible = true;
					ToggleVisibility(true);
				}
			}
			else
			{
				// Number 11 is shown only in shootAtk and hidden in every state other than
				// shootAtk and shootDef. In shootDef its visibility stays as it was.
				if (gameMgr.fakeState.Equals(GameMgr.GameState.shootAtk))
				{
					if (!isVisible)
					{
						isVisible = true;
						ToggleVisibility(true);
					}
				}
				else if (!gameMgr.fakeState.Equals(GameMgr.GameState.shootDef) && renderers[0].enabled)
				{
					if (isVisible)
					{
						isVisible = false;
						ToggleVisibility(false);
					}
				}
			}
			#endregion

			// An enemy with no linkedTarget throws here, and the empty catch skips the trigger, so
			// that enemy never leaves wait on its own.
			try
			{
				// Threshold = (13 / (runningSpeed × m)) × velocity − 15.5, where m is the z speed
				// factor used in the charge movement below. Example for number 7: runningSpeed 4
				// gives 13 / 10 = 1.3; with aceVelocity 20 that is 26 − 15.5 = 10.5, so charge
				// starts once the target's z drops below 10.5.
				switch (number)
				{
					case 7:
						var pos = linkedTarget.transform.position;
						// All three conditions must hold: below the threshold, target started, and
						// still in wait. A later phase is never pulled back to charge.
						if (pos.z < ((13 / (gameMgr.runningSpeed * 2.5f)) * gameMgr.aceVelocity) - 15.5f && linkedTarget.started &&
							playerPhase.Equals(PlayerPhase.wait))
						{
							playerPhase = PlayerPhase.charge;
						}
						break;
					case 10:
						var pos2 = linkedTarget.transform.position;
						if (pos2.z < ((13 / (gameMgr.runningSpeed * 3)) * gameMgr.specialVelocity) - 15.5f && linkedTarget.started &&
							playerPhase.Equals(PlayerPhase.wait))
						{
							playerPhase = PlayerPhase.charge;
						}
						break;
					default:
						if (linkedTarget.transform.position.z < ((13 / (gameMgr.runningSpeed * 2)) * gameMgr.normalVelocity) - 15.5f && linkedTarget.started &&
							playerPhase.Equals(PlayerPhase.wait))
						{
							playerPhase = PlayerPhase.charge;
						}
						break;
				}
			}
			catch
			{

			}

			#region calcul ternment
			// GameMgr's enemiesMoving flag pauses all chasing without changing any phase.
			if (gameMgr.enemiesMoving)
			{
				switch (playerPhase)
				{
					case PlayerPhase.wait:
						break;
					case PlayerPhase.charge:
						// realPhase is charge here but lastPhase still holds the previous frame.
						// If the phase changed to charge earlier in this same frame, the snapshot
						// is still wait, so the run animation and isRunning start on the next
						// frame.
						if (!lastPhase.Equals(realPhase))
						{
							RunControl(true, false);
							isRunning = true;
						}

						if (isRunning)
						{
							// Only x and z of the active player are kept; y is pinned to 0.
							targetPos = new Vector3(gameMgr.activePlayer.transform.position.x, 0,
								gameMgr.activePlayer.transform.position.z);
							// LookAt uses the full position, so a height difference tilts the
							// body.
							runnerTf.LookAt(gameMgr.activePlayer.transform.position);

							// A target whose started flag is cleared, as PlayerDefense far motion
							// 3 does during the pass, freezes the chase in place while the phase
							// stays charge.
							if (linkedTarget.started)
							{
								// x moves by (player.x − x) × deltaTime, closing a share of the
								// gap each frame (about 1.7% at 60 fps). z falls at runningSpeed ×
								// m per second; with runningSpeed 4 that is 10 units/s for number
								// 7, 12 for number 10 and 8 for the rest.
								switch (number)
								{
									case 7:
										runnerTf.Translate(new Vector3(targetPos.x - runnerTf.position.x, 0,
											gameMgr.runningSpeed * -2.5f) * Time.deltaTime, Space.World);
										break;
									case 10:
										runnerTf.Translate(new Vector3(targetPos.x - runnerTf.position.x, 0,
											gameMgr.runningSpeed * -3) * Time.deltaTime, Space.World);
										break;
									default:
										runnerTf.Translate(new Vector3(targetPos.x - runnerTf.position.x, 0,
											gameMgr.runningSpeed * -2f) * Time.deltaTime, Space.World);
										break;
								}
							}
						}

						break;
					case PlayerPhase.defense:
						break;
					case PlayerPhase.shoot:
						break;
					case PlayerPhase.ceremony:
						break;
					default:
						break;
				}

			}
			
			#endregion
		}
		else if (tag.Equals("PLAYER"))
		{
			
		}

		// Stores the frame-start snapshot, not playerPhase, so a change made during this frame is
		// seen as a change on the next one.
		lastPhase = realPhase;
	}

	/// <summary>
	/// Returns a character to its side's wait spot after a failed action. The team argument picks
	/// the spot and the first rotation. Revive then sets the rotation again from the tag, so the
	/// tag decides the final facing.
	/// </summary>
	public void PostDeath(GameMgr.WhichTeam team)
	{
		// Clears any slowed or frozen Animator speed left by the sequence that called this.
		SetAnimSpeed(1f);

		if (team.Equals(GameMgr.WhichTeam.enemy))
		{
			
			runnerTf.position = positions["enemySideWaitPos"];

			runnerTf.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
			// Fires the Revive trigger so the Animator leaves the fall state before running
			// resumes.
			Revive();

			RunControl(true, false);
			
			

			// Undoes the mover.Add made during the fall, so the body no longer rides with the
			// mover from its new spot.
			gameMgr.mover.Remove(runnerTf);

			playerPhase = PlayerPhase.wait;
		
		}
		
		else
		{
			runnerTf.position = positions["playerSideWaitPos"];
			
			runnerTf.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

			Revive();

			RunControl(true, false);

			

			gameMgr.mover.Remove(runnerTf);

			playerPhase = PlayerPhase.wait;
		}
	}

	/// <summary>
	/// Deactivating the GameObject also stops coroutines running on this component, so a sequence
	/// stopped this way does not reach PostDeath.
	/// </summary>
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	/// <summary>
	/// This one-argument overload is also the method iTween calls by name on each update of the
	/// tween overload below, so its name and signature must stay as they are.
	/// </summary>
	public void SetAnimSpeed(float coefficient)
	{
		runnerAnim.speed = coefficient;
	}

	/// <summary>
	/// Tweens Animator.speed from its current value to the target over 95% of the given time.
	/// Example: SetAnimSpeed(1, 0.6f) reaches 1 after 0.57 s, so a 0.6 s wait that follows sees the
	/// final value. A plain SetAnimSpeed call made while the tween runs is overwritten on the
	/// tween's next update.
	/// </summary>
	public void SetAnimSpeed(float coefficient, float time)
	{
		iTween.ValueTo(gameObject,
			iTween.Hash("from", runnerAnim.speed, "to", coefficient, "time", time * (0.95), "easetype", iTween.EaseType.linear,
				"onupdate", "SetAnimSpeed"));
	}

	/// <summary>
	/// Sets both Animator bools on every call. RunControl(true, true) is the fast run, (true,
	/// false) the normal run and (false, false) stops running.
	/// </summary>
	public void RunControl(bool runOrNot, bool fastOrNot)
	{
		if (runOrNot)
		{
			runnerAnim.SetBool("IsRunning", true);
		}
		else
		{
			runnerAnim.SetBool("IsRunning", false);
		}
		if (fastOrNot)
		{
			runnerAnim.SetBool("RunningFast", true);
		}
		else
		{
			runnerAnim.SetBool("RunningFast", false);
		}
	}

	/// <summary>
	/// Maps a clip name to Animator parameters. Most cases set an integer state and then fire the
	/// shared trigger. The integers are parameter values, not list positions; for example left fail
	/// is 5, right fail 4 and centre fail 3.
	/// </summary>
	public void AnimPlayer(string clipName)
	{
		switch (clipName)
		{
			case "dierollfront":
				runnerAnim.SetInteger("DieState", 0);
				runnerAnim.SetTrigger("Die");
				break;
			case "dierollback":
				runnerAnim.SetInteger("DieState", 1);
				runnerAnim.SetTrigger("Die");
				break;
			case "dieshootmiss":
				runnerAnim.SetInteger("DieState", 2);
				runnerAnim.SetTrigger("Die");
				break;
			case "diefall":
				runnerAnim.SetInteger("DieState", 3);
				runnerAnim.SetTrigger("Die");
				break;
			case "dieonballs":
				runnerAnim.SetInteger("DieState", 4);
				runnerAnim.SetTrigger("Die");
				break;
			case "dieonballsloop":
				runnerAnim.SetInteger("DieState", 10);
				runnerAnim.SetTrigger("Die");
				break;
			case "diefrustration":
				runnerAnim.SetInteger("DieState", 5);
				runnerAnim.SetTrigger("Die");
				break;
			case "diesidefall":
				runnerAnim.SetInteger("DieState", 6);
				runnerAnim.SetTrigger("Die");
				break;
			case "dierollfrontexplosion":
				runnerAnim.SetInteger("DieState", 7);
				runnerAnim.SetTrigger("Die");
				break;
			case "diebounce":
				runnerAnim.SetInteger("DieState", 8);
				runnerAnim.SetTrigger("Die");
				break;
			case "diefallcut":
				runnerAnim.SetInteger("DieState", 9);
				runnerAnim.SetTrigger("Die");
				break;

			case "shootnormal":
				runnerAnim.SetInteger("ShootState", 0);
				runnerAnim.SetTrigger("Shoot");
				break;
			case "shootheading":
				runnerAnim.SetInteger("ShootState", 1);
				runnerAnim.SetTrigger("Shoot");
				break;
			case "shootextraordinary":
				runnerAnim.SetInteger("ShootState", 2);
				runnerAnim.SetTrigger("Shoot");
				break;
			case "shootjump":
				runnerAnim.SetInteger("ShootState", 3);
				runnerAnim.SetTrigger("Shoot");
				break;
			case "shootjesus":
				runnerAnim.SetInteger("ShootState", 4);
				runnerAnim.SetTrigger("Shoot");
				break;
			case "shootbicycle":
				runnerAnim.SetInteger("ShootState", 5);
				runnerAnim.SetTrigger("Shoot");
				break;

			case "dribblespin":
				runnerAnim.SetInteger("DribbleState", 0);
				runnerAnim.SetTrigger("PassingThrough");
				break;
			case "dribblejump":
				runnerAnim.SetInteger("DribbleState", 1);
				runnerAnim.SetTrigger("PassingThrough");
				break;
			case "dribbleoverhead":
				runnerAnim.SetInteger("DribbleState", 2);
				runnerAnim.SetTrigger("PassingThrough");
				break;
			case "dribblefrop":
				runnerAnim.SetInteger("DribbleState", 3);
				runnerAnim.SetTrigger("PassingThrough");
				break;
			case "dribblepass":
				runnerAnim.SetInteger("DribbleState", 4);
				runnerAnim.SetTrigger("PassingThrough");
				break;

			case "tackle":
				runnerAnim.SetTrigger("Tackle");
				break;
			case "bodyslam":
				runnerAnim.SetTrigger("DashCatch");
				break;

			// Keeper clips flip the model by giving localScale x the value −0.4 for left dives and
			// restore 0.4 otherwise. 0.4 is the base scale that the fall sequences also tween back
			// to.
			case "keeperleftdefense":
				runnerTf.localScale = new Vector3(-0.4f, 0.4f, 0.4f);
				runnerAnim.SetInteger("KeeperDefenseState", 0);
				runnerAnim.SetTrigger("KeeperDefense");
				break;
			case "keeperrightdefense":
				runnerTf.localScale = new Vector3(0.4f, 0.4f, 0.4f);
				runnerAnim.SetInteger("KeeperDefenseState", 1);
				runnerAnim.SetTrigger("KeeperDefense");
				break;
			case "keepercenterdefense":
				runnerTf.localScale = new Vector3(0.4f, 0.4f, 0.4f);
				runnerAnim.SetInteger("KeeperDefenseState", 2);
				runnerAnim.SetTrigger("KeeperDefense");
				break;

			case "keeperleftdefensefail":
				runnerTf.localScale = new Vector3(-0.4f, 0.4f, 0.4f);
				runnerAnim.SetInteger("KeeperDefenseState", 5);
				runnerAnim.SetTrigger("KeeperDefense");
			break;
			case "keeperrightdefensefail":
				runnerTf.localScale = new Vector3(0.4f, 0.4f, 0.4f);
				runnerAnim.SetInteger("KeeperDefenseState", 4);
				runnerAnim.SetTrigger("KeeperDefense");
				break;
			case "keepercenterdefensefail":
				runnerTf.localScale = new Vector3(0.4f, 0.4f, 0.4f);
				runnerAnim.SetInteger("KeeperDefenseState", 3);
				runnerAnim.SetTrigger("KeeperDefense");
				break;
			case "keeperleftdefensemiss":
				runnerTf.localScale = new Vector3(-0.4f, 0.4f, 0.4f);
				runnerAnim.SetInteger("KeeperDefenseState", 6);
				runnerAnim.SetTrigger("KeeperDefense");
			break;
			case "keeperrightdefensemiss":
				runnerTf.localScale = new Vector3(0.4f, 0.4f, 0.4f);
				runnerAnim.SetInteger("KeeperDefenseState", 7);
				runnerAnim.SetTrigger("KeeperDefense");
				break;
			case "keepercenterdefensemiss":
				runnerTf.localScale = new Vector3(0.4f, 0.4f, 0.4f);
				runnerAnim.SetInteger("KeeperDefenseState", 8);
				runnerAnim.SetTrigger("KeeperDefense");
				break;

			case "keeperidle":
				runnerTf.localScale = new Vector3(0.4f, 0.4f, 0.4f);
				runnerAnim.SetTrigger("Keeper");
				break;
			case "keepershoot":
				runnerTf.localScale = new Vector3(0.4f, 0.4f, 0.4f);
				runnerAnim.SetTrigger("Shoot");
				break;

			case "ceremonytossed":
				runnerAnim.SetInteger("CeremonyState", 0);
				runnerAnim.SetTrigger("Ceremony");
				break;
			case "ceremonytossing":
				runnerAnim.SetInteger("CeremonyState", 1);
				runnerAnim.SetTrigger("Ceremony");
				break;
			case "ceremonyhoorah":
				runnerAnim.SetInteger("CeremonyState", 2);
				runnerAnim.SetTrigger("Ceremony");
				break;
			case "ceremonyclaprun":
				runnerAnim.SetInteger("CeremonyState", 3);
				runnerAnim.SetTrigger("Ceremony");
				break;
			case "ceremonykneeskate":
				runnerAnim.SetInteger("CeremonyState", 4);
				runnerAnim.SetTrigger("Ceremony");
				break;
			case "ceremonybelly":
				runnerAnim.SetInteger("CeremonyState", 5);
				runnerAnim.SetTrigger("Ceremony");
				break;

			case "highpass":
				runnerAnim.SetTrigger("AirPass");
				break;
			case "passcatchchest":
				runnerAnim.SetTrigger("JumpCatch");
				break;
			
			default:
				// An unknown name throws. Inside a coroutine this ends that coroutine at this
				// call, leaving any later steps, including PostDeath, undone.
				throw new System.ArgumentOutOfRangeException("clipName " + clipName + " is not on the list");
		}
	}

	/// <summary>
	/// The rotation is reset immediately, while the pose changes only when the Animator acts on the
	/// trigger. ENEMY faces yaw 180, which points it down world −z, the direction the Update chase
	/// moves; every other tag faces yaw 0.
	/// </summary>
	public void Revive()
	{
		runnerAnim.SetTrigger("Revive");
		if (CompareTag("ENEMY"))
		{
			runnerTf.rotation = Quaternion.Euler(0, 180, 0);
		}
		else
		{
			runnerTf.rotation = Quaternion.Euler(0, 0, 0);
		}
	}

	/// <summary>
	/// Scripted enemy attack on the active player. With succeeded true, motion 0 (tackle) or 1
	/// (body slam) takes the ball through BallCatch(enemy). With succeeded false, motions 0–3 and
	/// 5–8 play a fall, then GrabReward, and end in PostDeath. Any other motion value only clears
	/// isRunning.
	/// </summary>
	public IEnumerator EnemyAttack(bool succeeded, int motion, GameMgr.HitResult result)
	{
		if (succeeded)
		{
			isRunning = false;
			// Tackle: a 3.2-unit forward lunge over 0.6 s. The catch comes 0.2 s in, and the
			// animation is held at speed 0.2 for the next 0.4 s.
			if (motion == 0)
			{
				AnimPlayer("tackle");
				SetAnimSpeed(1f);
				iTween.MoveAdd(runner, iTween.Hash("z", 3.2f, "time", 0.6f, "easetype", iTween.EaseType.easeOutQuad, "space", Space.Self));
				smokeParticle.Play();
				SetAnimSpeed(0.7f);
				yield return new WaitForSeconds(0.2f);
				// activeEnemy is assigned before BallCatch is called, so the call already sees
				// this enemy as the active one.
				gameMgr.activeEnemy = this;
				gameMgr.BallCatch(GameMgr.WhichTeam.enemy, true);
				SetAnimSpeed(0.2f);
				yield return new WaitForSeconds(0.4f);
				smokeParticle.Stop();
				SetAnimSpeed(1f);
				runnerTf.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
			}
			else if (motion == 1)
			{
				// Body slam covers 1.1 × the current distance to the active player in 0.3 s.
				// Example: from 4 units away it travels 4.4. After the catch, speed drops to 0 and
				// tweens back to 1 over 0.57 s.
				AnimPlayer("bodyslam");
				iTween.MoveAdd(runner,
					iTween.Hash("z", Vector3.Distance(gameMgr.activePlayer.transform.position, runnerTf.position) * 1.1f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad,
						"space", Space.Self));
				smokeParticle.Play();
				yield return new WaitForSeconds(0.3f);
				smokeParticle.Stop();
				gameMgr.activeEnemy = this;
				gameMgr.BallCatch(GameMgr.WhichTeam.enemy, true);
				SetAnimSpeed(0);
				SetAnimSpeed(1, 0.6f);

				yield return new WaitForSeconds(0.4f);
				iTween.MoveAdd(runner, iTween.Hash("z", -1f, "time", 0.6f, "easetype", iTween.EaseType.easeInOutQuad, "space", Space.Self));
				yield return new WaitForSeconds(0.3f);
				yield return new WaitForSeconds(0.3f);


				runnerTf.rotation = Quaternion.identity;
			}
		}
		else
		{
			// Every fall below follows the same pattern: join the mover, call GrabReward, restart
			// bounceExp on a perfect result, wait, then PostDeath. Before PostDeath, case 0 takes
			// 3.8 s, case 1 3.6 s, case 2 2.1 s, case 3 3.0 s, case 5 4 s, case 6 2.8 s and case 7
			// 2.5 s; case 8 takes one frame plus 3 s.
			isRunning = false;
			switch (motion)
			{
				// Forward roll: scale 0.4 → 0.6 while rising 2.5, then back to 0.4 while dropping
				// 2.5. The net move is 3.5 units along local z.
				case 0:
					yield return new WaitForSeconds(0.2f);
					AnimPlayer("dierollfront");
					runnerTf.rotation = Quaternion.Euler(0, 180, 0);
					iTween.ScaleTo(runner, iTween.Hash("scale", new Vector3(0.6f, 0.6f, 0.6f), "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad));
					iTween.MoveBy(runner,
						iTween.Hash("amount", new Vector3(0, 2.5f, 1.5f), "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad,
							"space", Space.Self));
					SetAnimSpeed(0.6f);
					yield return new WaitForSeconds(0.3f);
					iTween.ScaleTo(runner, iTween.Hash("scale", new Vector3(0.4f, 0.4f, 0.4f), "time", 0.3f, "easetype", iTween.EaseType.easeInQuad));
					iTween.MoveBy(runner,
						iTween.Hash("amount", new Vector3(0, -2.5f, 2), "time", 0.6f, "easetype", iTween.EaseType.easeInQuad,
							"space", Space.Self));
					yield return new WaitForSeconds(0.4f);
					// Once added to the mover, the body is carried with it; PostDeath removes it
					// again.
					gameMgr.mover.Add(runnerTf);
					SetAnimSpeed(1f);
					yield return new WaitForSeconds(0.9f);
					gameMgr.GrabReward(runnerTf, result);
					if (result.Equals(GameMgr.HitResult.perfect))
					{
						gameMgr.bounceExp.transform.position = runnerTf.position;
						// Stop then Clear then Play restarts the burst from nothing even if a
						// previous one is still playing.
						gameMgr.bounceExp.Stop();
						gameMgr.bounceExp.Clear();
						gameMgr.bounceExp.Play();
					}
					yield return new WaitForSeconds(2f);
					PostDeath(GameMgr.WhichTeam.enemy);
					break;
				case 1:
					// The side is chosen by comparing x with the active player. The enemy snaps to
					// 0.6 beside the player in 0.1 s and turns to 165 or 195 degrees, so its
					// backward fall aims slightly away from the player.
					if (runnerTf.position.x < gameMgr.activePlayer.runnerTf.position.x)
					{
						runnerTf.rotation = Quaternion.Euler(0, 165, 0);
						iTween.MoveTo(runner,
							iTween.Hash("x", gameMgr.activePlayer.transform.position.x - 0.6f, "time", 0.1f,
								"easetype", iTween.EaseType.linear));
						yield return new WaitForSeconds(0.2f);
						AnimPlayer("dierollback");
						SetAnimSpeed(0.8f);
						// Arc in local space: up 1.5 and back 2, then down 1.5 and back 3. That is
						// 5 units of local −z, which faces roughly world +z at a yaw near 180.
						iTween.MoveBy(runner,
							iTween.Hash("y", 1.5f, "z", -2f, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad,
								"space", Space.Self));
						SetAnimSpeed(0.4f, 0.8f);
						yield return new WaitForSeconds(0.2f);
						iTween.MoveBy(runner,
							iTween.Hash("y", -1.5f, "z", -3f, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad,
								"space", Space.Self));
						yield return new WaitForSeconds(0.2f);
						gameMgr.GrabReward(runnerTf, result);
						if (result.Equals(GameMgr.HitResult.perfect))
						{
							gameMgr.bounceExp.transform.position = runnerTf.position;
							gameMgr.bounceExp.Stop();
							gameMgr.bounceExp.Clear();
							gameMgr.bounceExp.Play();
						}
						gameMgr.mover.Add(runnerTf);
						yield return new WaitForSeconds(3f);
						SetAnimSpeed(1f);
						PostDeath(GameMgr.WhichTeam.enemy);
					}
					else
					{
						runnerTf.rotation = Quaternion.Euler(0, 195, 0);
						iTween.MoveTo(runner,
							iTween.Hash("x", gameMgr.activePlayer.transform.position.x + 0.6f, "time", 0.1f,
								"easetype", iTween.EaseType.linear));
						yield return new WaitForSeconds(0.2f);
						AnimPlayer("dierollback");
						SetAnimSpeed(0.8f);
						iTween.MoveBy(runner,
							iTween.Hash("y", 1.5f, "z", -2f, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad,
								"space", Space.Self));
						SetAnimSpeed(0.4f, 0.8f);
						yield return new WaitForSeconds(0.2f);
						iTween.MoveBy(runner,
							iTween.Hash("y", -1.5f, "z", -3f, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad,
								"space", Space.Self));
						yield return new WaitForSeconds(0.2f);
						gameMgr.GrabReward(runnerTf, result);
						if (result.Equals(GameMgr.HitResult.perfect))
						{
							gameMgr.bounceExp.transform.position = runnerTf.position;
							gameMgr.bounceExp.Stop();
							gameMgr.bounceExp.Clear();
							gameMgr.bounceExp.Play();
						}
						gameMgr.mover.Add(runnerTf);
						yield return new WaitForSeconds(3f);
						SetAnimSpeed(1f);
						PostDeath(GameMgr.WhichTeam.enemy);
					}
					break;
				case 2:
					// Side fall toward the enemy's own side: a 0.5 snap next to the player, then a
					// 0.7 s drift of 0.5 x and −2 z in world space.
					if (runnerTf.position.x > gameMgr.activePlayer.runnerTf.position.x)
					{
						iTween.MoveTo(runner,
							iTween.Hash("x", gameMgr.activePlayer.transform.position.x + 0.5f, "time", 0.1f,
								"easetype", iTween.EaseType.linear));
						yield return new WaitForSeconds(0.2f);
						AnimPlayer("diesidefall");
						SetAnimSpeed(2.5f);
						// The height and scale each use two tweens. The first runs for 0.2 s, and
						// the second, delayed by 0.2 s, undoes it over 0.6 s, so both end where
						// they started.
						iTween.ScaleTo(runner, iTween.Hash("scale", new Vector3(0.6f, 0.6f, 0.6f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
						iTween.MoveAdd(runner,
							iTween.Hash("y", 2f,
								"time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
						iTween.MoveBy(runner, iTween.Hash("x", 0.5f, "z", -2f, "time", 0.7f, "easetype", iTween.EaseType.easeInQuad, "space", Space.World));
						iTween.ScaleTo(runner, iTween.Hash("delay", 0.2f, "scale", new Vector3(0.4f, 0.4f, 0.4f), "time", 0.6f, "easetype", iTween.EaseType.easeInQuad));
						iTween.MoveAdd(runner, iTween.Hash("delay", 0.2f, "y", -2f, "time", 0.6f, "easetype", iTween.EaseType.easeInQuad));
						yield return new WaitForSeconds(0.2f);
						SetAnimSpeed(0.6f);
						yield return new WaitForSeconds(0.7f);
						gameMgr.GrabReward(runnerTf, result);
						if (result.Equals(GameMgr.HitResult.perfect))
						{
							gameMgr.bounceExp.transform.position = runnerTf.position;
							gameMgr.bounceExp.Stop();
							gameMgr.bounceExp.Clear();
							gameMgr.bounceExp.Play();
						}
						gameMgr.mover.Add(runnerTf);
						yield return new WaitForSeconds(1f); 
						PostDeath(GameMgr.WhichTeam.enemy);
					}
					else
					{
						iTween.MoveTo(runner,
							iTween.Hash("x", gameMgr.activePlayer.transform.position.x - 0.5f, "time", 0.1f,
								"easetype", iTween.EaseType.linear));
						yield return new WaitForSeconds(0.2f);
						AnimPlayer("diesidefall");
						SetAnimSpeed(2.5f);
						iTween.ScaleTo(runner, iTween.Hash("scale", new Vector3(0.6f, 0.6f, 0.6f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
						iTween.MoveAdd(runner,
							iTween.Hash("y", 2f,
								"time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
						iTween.MoveBy(runner, iTween.Hash("x", -0.5f, "z", -2f, "time", 0.7f, "easetype", iTween.EaseType.easeInQuad, "space", Space.World));
						iTween.ScaleTo(runner, iTween.Hash("delay", 0.2f, "scale", new Vector3(0.4f, 0.4f, 0.4f), "time", 0.6f, "easetype", iTween.EaseType.easeInQuad));
						iTween.MoveAdd(runner, iTween.Hash("delay", 0.2f, "y", -2f, "time", 0.6f, "easetype", iTween.EaseType.easeInQuad));
						yield return new WaitForSeconds(0.2f);
						SetAnimSpeed(0.6f);
						yield return new WaitForSeconds(0.7f);
						gameMgr.GrabReward(runnerTf, result);
						if (result.Equals(GameMgr.HitResult.perfect))
						{
							gameMgr.bounceExp.transform.position = runnerTf.position;
							gameMgr.bounceExp.Stop();
							gameMgr.bounceExp.Clear();
							gameMgr.bounceExp.Play();
						}
						gameMgr.mover.Add(runnerTf);
						yield return new WaitForSeconds(1f);
						PostDeath(GameMgr.WhichTeam.enemy);
						// Only this branch sets localScale back to 0.4 after PostDeath; the mirror
						// branch relies on the ScaleTo ending at 0.4.
						runnerTf.localScale = new Vector3(0.4f, 0.4f, 0.4f);
					}
					break;
				// Teleports to 0.5 beside and 1 unit ahead of the active player, then slides 3
				// units along local −z over 0.7 s.
				case 3:
					if (runnerTf.position.x < gameMgr.activePlayer.runnerTf.position.x)
					{
						yield return new WaitForSeconds(0.3f);
						AnimPlayer("diebounce");
						runnerTf.rotation = Quaternion.Euler(new Vector3(0, 150, 0));
						runnerTf.position = gameMgr.activePlayer.transform.position + new Vector3(-0.5f, 0, 1);
						iTween.MoveBy(runner, iTween.Hash("z", -3f, "time", 0.7f, "easetype", iTween.EaseType.easeOutQuad, "space", Space.Self));
						// Speed 4 for 0.05 s jumps the clip forward before it plays on at normal
						// speed.
						SetAnimSpeed(4f);
						yield return new WaitForSeconds(0.05f);
						SetAnimSpeed(1f);
						yield return new WaitForSeconds(0.65f);
						gameMgr.GrabReward(runnerTf, result);
						if (result.Equals(GameMgr.HitResult.perfect))
						{
							gameMgr.bounceExp.transform.position = runnerTf.position;
							gameMgr.bounceExp.Stop();
							gameMgr.bounceExp.Clear();
							gameMgr.bounceExp.Play();
						}
						gameMgr.mover.Add(runnerTf);
						yield return new WaitForSeconds(2f);
						PostDeath(GameMgr.WhichTeam.enemy);
					}
					else
					{
						yield return new WaitForSeconds(0.3f);
						AnimPlayer("diebounce");
						runnerTf.rotation = Quaternion.Euler(new Vector3(0, 210, 0));
						runnerTf.position = gameMgr.activePlayer.transform.position + new Vector3(0.5f, 0, 1);
						iTween.MoveBy(runner, iTween.Hash("z", -3f, "time", 0.7f, "easetype", iTween.EaseType.easeOutQuad, "space", Space.Self));
						SetAnimSpeed(4f);
						yield return new WaitForSeconds(0.05f);
						SetAnimSpeed(1f);
						yield return new WaitForSeconds(0.65f);
						gameMgr.GrabReward(runnerTf, result);
						if (result.Equals(GameMgr.HitResult.perfect))
						{
							gameMgr.bounceExp.transform.position = runnerTf.position;
							gameMgr.bounceExp.Stop();
							gameMgr.bounceExp.Clear();
							gameMgr.bounceExp.Play();
						}
						gameMgr.mover.Add(runnerTf);
						yield return new WaitForSeconds(2f);
						PostDeath(GameMgr.WhichTeam.enemy);
					}
					break;
				// No wait precedes this case: the enemy snaps 1.8 ahead of the player in 0.1 s,
				// loops the on-ground clip at speed 0.4, and takes the reward at once. There is no
				// perfect burst.
				case 5:
					iTween.MoveTo(runner, iTween.Hash("x", gameMgr.activePlayer.transform.position.x, "z", gameMgr.activePlayer.transform.position.z + 1.8f, "time", 0.1f, "easetype", iTween.EaseType.linear));
					runnerTf.eulerAngles = new Vector3(0, 180,0);
					SetAnimSpeed(0.4f);
					AnimPlayer("dieonballsloop");
					gameMgr.mover.Add(runnerTf);
					gameMgr.GrabReward(runnerTf, result);
					yield return new WaitForSeconds(4f);
					PostDeath(GameMgr.WhichTeam.enemy);
					break;
				// Same lunge as a successful tackle but longer (4 units over 0.8 s) and without a
				// catch, ending on the ground.
				case 6:
					AnimPlayer("tackle");
					SetAnimSpeed(1f);
					iTween.MoveAdd(runner, iTween.Hash("z", 4f, "time", 0.8f, "easetype", iTween.EaseType.easeOutQuad, "space", Space.Self));
					smokeParticle.Play();
					SetAnimSpeed(0.7f);
					yield return new WaitForSeconds(0.3f);
					SetAnimSpeed(0.2f);
					yield return new WaitForSeconds(0.5f);
					smokeParticle.Stop();
					SetAnimSpeed(1f);
					runnerTf.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
					AnimPlayer("dieonballs");
					gameMgr.mover.Add(runnerTf);
					gameMgr.GrabReward(runnerTf, result);
					if (result.Equals(GameMgr.HitResult.perfect))
					{
						gameMgr.bounceExp.transform.position = runnerTf.position;
						gameMgr.bounceExp.Stop();
						gameMgr.bounceExp.Clear();
						gameMgr.bounceExp.Play();
					}
					yield return new WaitForSeconds(2f);
					PostDeath(GameMgr.WhichTeam.enemy);
					break;
				// Body slam that stops 3 units on and ends in the frustration clip; there is no
				// perfect burst here.
				case 7:
					isRunning = false;
					AnimPlayer("bodyslam");
					iTween.MoveAdd(runner,
						iTween.Hash("z", 3f, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad, "space", Space.Self));
					smokeParticle.Play();
					yield return new WaitForSeconds(0.1f);
					SetAnimSpeed(0);
					SetAnimSpeed(1, 0.4f);
					yield return new WaitForSeconds(0.4f);
					smokeParticle.Stop();
					AnimPlayer("diefrustration");
					gameMgr.mover.Add(runnerTf);
					gameMgr.GrabReward(runnerTf, result);
					yield return new WaitForSeconds(2f);
					PostDeath(GameMgr.WhichTeam.enemy);
					break;
				case 8:
					// yield return null waits one frame before the clip starts.
					yield return null;
					isRunning = false;
					AnimPlayer("dieonballs");
					gameMgr.mover.Add(runnerTf);
					gameMgr.GrabReward(runnerTf, result);
					yield return new WaitForSeconds(3f);
					// Removed from the mover before PostDeath, which removes it again.
					gameMgr.mover.Remove(runnerTf);
					PostDeath(GameMgr.WhichTeam.enemy);
					break;
			}
		}
	}

	/// <summary>
	/// Enemy defending against the player's move. Success leaves the enemy standing with no
	/// PostDeath; motions other than 0 and 1 only clear isRunning.
	/// </summary>
	public IEnumerator EnemyDefense(bool succeeded, int motion, GameMgr.HitResult result)
	{
		isRunning = false;
		if (succeeded)
		{
			// Sidestep: local (1, 1) then (−1, 1), ending 2 units further along local z with x
			// unchanged, over 0.8 s.
			if (motion == 0)
			{
				AnimPlayer("dribblespin");
				iTween.MoveBy(runner, iTween.Hash("x", 1f, "z", 1f, "time", 0.3f, "easetype", iTween.EaseType.linear, "space", Space.Self));
				yield return new WaitForSeconds(0.3f);
				SetAnimSpeed(0.6f);
				iTween.MoveBy(runner, iTween.Hash("x", -1f, "z", 1f, "time", 0.5f, "easetype", iTween.EaseType.linear, "space", Space.Self));
				yield return new WaitForSeconds(0.5f);
				SetAnimSpeed(1f);
			}

			else if (motion == 1)
			{
				AnimPlayer("dribblejump");
				SetAnimSpeed(1.2f);
				// The second hop starts and the coroutine ends without waiting for it, so the
				// 1.5-unit move is still running when a caller sees this finish.
				iTween.MoveBy(runner, iTween.Hash("z", 0.6f, "time", 0.4f, "easetype", iTween.EaseType.linear, "space", Space.Self));
				yield return new WaitForSeconds(0.5f);
				iTween.MoveBy(runner, iTween.Hash("z", 1.5f, "time", 0.8f, "easetype", iTween.EaseType.linear, "space", Space.Self));
				SetAnimSpeed(1f);
			}
		}

		else
		{
			// Both falls end in PostDeath: motion 0 after 4.7 s in total and motion 1 after 4.1 s.
			if (motion == 0)
			{
				yield return new WaitForSeconds(0.1f);
				AnimPlayer("dierollfront");
				iTween.ScaleTo(runner, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
				iTween.MoveBy(runner,
					iTween.Hash("amount", new Vector3(0, 1.5f, 0.5f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad,
						"space", Space.Self));
				yield return new WaitForSeconds(0.3f);
				iTween.ScaleTo(runner, iTween.Hash("scale", new Vector3(0.4f, 0.4f, 0.4f), "time", 0.3f, "easetype", iTween.EaseType.easeInQuad));
				// Drop of 1.5 with 2.5 further along local z, so the roll covers 3 units of local
				// z in all.
				iTween.MoveBy(runner,
					iTween.Hash("amount", new Vector3(0, -1.5f, 2.5f), "time", 0.6f, "easetype", iTween.EaseType.easeInQuad,
						"space", Space.Self));
				yield return new WaitForSeconds(0.4f);
				gameMgr.mover.Add(runnerTf);
				yield return new WaitForSeconds(0.9f);
				gameMgr.GrabReward(runnerTf, result);
				if (result.Equals(GameMgr.HitResult.perfect))
				{
					gameMgr.bounceExp.transform.position = runnerTf.position;
					gameMgr.bounceExp.Stop();
					gameMgr.bounceExp.Clear();
					gameMgr.bounceExp.Play();
				}
				yield return new WaitForSeconds(3f);
				PostDeath(GameMgr.WhichTeam.enemy);
			}

			else if (motion == 1)
			{
				// Facing the active player first makes the local −z pushes below carry the enemy
				// directly away from the player.
				isRunning = false;
				yield return new WaitForSeconds(0.1f);
				runnerTf.LookAt(gameMgr.activePlayer.transform.position);
				AnimPlayer("dierollback");
				SetAnimSpeed(0.5f);
				iTween.MoveAdd(runner,
					iTween.Hash("z", -2f, "y", 2f, "time", 0.2f, "easetype", iTween.EaseType.linear,
						"space", Space.Self));
				iTween.ScaleTo(runner, iTween.Hash("scale", new Vector3(0.6f, 0.6f, 0.6f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
				yield return new WaitForSeconds(0.2f);
				SetAnimSpeed(1f);
				iTween.MoveAdd(runner,
					iTween.Hash("z", -2f, "y", -2f, "time", 0.8f, "easetype", iTween.EaseType.linear,
						"space", Space.Self));
				iTween.ScaleTo(runner, iTween.Hash("scale", new Vector3(0.4f, 0.4f, 0.4f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
				// The body hits the ground 0.8 s after the turn toward the active player (0.2 s
				// rise, then the 0.6 s wait) before the reward is taken.
				yield return new WaitForSeconds(0.6f);
				gameMgr.GrabReward(runnerTf, result);
				if (result.Equals(GameMgr.HitResult.perfect))
				{
					gameMgr.bounceExp.transform.position = runnerTf.position;
					gameMgr.bounceExp.Stop();
					gameMgr.bounceExp.Clear();
					gameMgr.bounceExp.Play();
				}
				yield return new WaitForSeconds(0.2f);
				gameMgr.mover.Add(runnerTf);
				yield return new WaitForSeconds(3f);
				PostDeath(GameMgr.WhichTeam.enemy);
			}
		}
	}

	/// <summary>
	/// Player attack on the current enemy. Success takes the ball with BallCatch(player) and starts
	/// the node's next appearance. Failure ends in PostDeath for the player.
	/// </summary>
	public IEnumerator PlayerAttack(bool succeeded, int motion, GameMgr.HitResult result)
	{
		// enemies is indexed with enemyNumber − 1, so enemyNumber counts from 1; a value of 0
		// throws.
		runnerTf.LookAt(gameMgr.enemies[gameMgr.enemyNumber - 1].transform.position);
		// missZoom is the camera state while the attack starts; each branch below switches it
		// again.
		gameMgr.gameCam.fakeState = CamMgr.CameraState.missZoom;

		if (succeeded)
		{
			if (motion == 0)
			{
				SetAnimSpeed(1.5f);
				AnimPlayer("tackle");
				// The aura is parented to the runner so it travels with the 4-unit lunge. It is
				// unparented 0.8 s later so it stays behind afterwards.
				gameMgr.pushAura.transform.parent = runnerTf;
				gameMgr.pushAura.transform.position = runnerTf.position;
				gameMgr.pushAura.Stop();
				gameMgr.pushAura.Clear();
				gameMgr.pushAura.Play();
				iTween.MoveAdd(runner,
					iTween.Hash("z", 4f, "time", 0.8f, "easetype", iTween.EaseType.easeOutQuad, "space", Space.Self));
				smokeParticle.Play();
				gameMgr.gameCam.fakeState = CamMgr.CameraState.charge;
				yield return new WaitForSeconds(0.2f);
				SetAnimSpeed(0.7f);
				gameMgr.BallCatch(GameMgr.WhichTeam.player, true);
				SetAnimSpeed(0.2f);
				yield return new WaitForSeconds(0.6f);
				gameMgr.pushAura.transform.parent = null;
				smokeParticle.Stop();
				SetAnimSpeed(1f);
				iTween.MoveBy(runner,
					iTween.Hash("z", -4f, "time", 1f, "easetype", iTween.EaseType.linear, "space", Space.Self));
				// mover velocity is set to twice runningSpeed and eased back to runningSpeed over
				// the next calls, so the world briefly rushes past after the tackle.
				gameMgr.mover.EaseVelocity(1.5f, gameMgr.runningSpeed, LeanTweenType.easeOutQuad);
				SetAnimSpeed(0.2f);
				SetAnimSpeed(1f, 1.5f);
				runnerTf.rotation = Quaternion.identity;
				yield return new WaitForSeconds(0.1f);
				gameMgr.mover.SetVelocity(gameMgr.runningSpeed * 2);
				gameMgr.mover.EaseVelocity(0.8f, gameMgr.runningSpeed, LeanTweenType.linear);
				gameMgr.gameCam.fakeState = CamMgr.CameraState.ordinary;
				yield return new WaitForSeconds(0.8f);
				StartCoroutine(gameMgr.node.NodeAppear());
				// BallCatch(player) runs a second time here, after the 0.2 s catch earlier in this
				// sequence.
				gameMgr.BallCatch(GameMgr.WhichTeam.player, true);
				yield return new WaitForSeconds(0.2f);
				gameMgr.ResultImageAnimShot();
				SetAnimSpeed(0.6f);
				SetAnimSpeed(1f, 0.6f);
				yield return new WaitForSeconds(0.4f);
				runnerTf.rotation = Quaternion.Euler((Vector3.zero));
				iTween.MoveAdd(runner,
					iTween.Hash("z", -2f, "time", 1f, "easetype", iTween.EaseType.easeInOutQuad, "space", Space.World));
				yield return new WaitForSeconds(0.5f);
				yield return new WaitForSeconds(0.5f);
				runnerTf.rotation = Quaternion.identity;
			}
			else if (motion == 1)
			{
				// Body slam covers 0.8 × the distance to the enemy in 0.2 s, stopping short; from
				// 5 units away it travels 4.
				gameMgr.gameCam.fakeState = CamMgr.CameraState.missLessZoom; 
				
				AnimPlayer("bodyslam");
				SetAnimSpeed(1.5f);
				runnerTf.LookAt(gameMgr.enemies[gameMgr.enemyNumber - 1].transform);
				iTween.MoveBy(runner,
					iTween.Hash("z",
						Vector3.Distance(gameMgr.enemies[gameMgr.enemyNumber - 1].transform.position,
							runnerTf.position) * 0.8f, "time", 0.2f, "easetype", iTween.EaseType.easeInOutQuad,
						"space", Space.Self));

				// A perfect result gets the explosion burst. Any other result gets the aura, which
				// is unparented 0.4 s after the catch in either case.
				if (result.Equals(GameMgr.HitResult.perfect))
				{
					gameMgr.explosion.transform.position = runnerTf.position;
					gameMgr.explosion.Stop();
					gameMgr.explosion.Clear();
					gameMgr.explosion.Play();
				}
				else
				{
					gameMgr.pushAura.transform.parent = runnerTf;
					gameMgr.pushAura.transform.position = runnerTf.position;
					gameMgr.pushAura.Stop();
					gameMgr.pushAura.Clear();
					gameMgr.pushAura.Play();
				}

				smokeParticle.Play();
				yield return new WaitForSeconds(0.2f);
				smokeParticle.Stop();
				gameMgr.BallCatch(GameMgr.WhichTeam.player, true);


				SetAnimSpeed(0);
				SetAnimSpeed(1, 0.6f);

				yield return new WaitForSeconds(0.4f);
				gameMgr.pushAura.transform.parent = null;
				runnerTf.rotation = Quaternion.Euler((Vector3.zero));
				iTween.MoveAdd(runner,
					iTween.Hash("z", -2f, "time", 1f, "easetype", iTween.EaseType.easeInOutQuad, "space", Space.World));
				yield return new WaitForSeconds(0.5f);
				gameMgr.ResultImageAnimShot();
				gameMgr.gameCam.fakeState = CamMgr.CameraState.ordinary;
				yield return new WaitForSeconds(0.5f);
				StartCoroutine(gameMgr.node.NodeAppear());
				runnerTf.rotation = Quaternion.identity;
			}
		}

		else
		{
			// buffParticle stops at the start of every failed attack, before the motion plays.
			buffParticle.Stop();
			if (motion == 0)
			{
				SetAnimSpeed(1.5f);
				AnimPlayer("tackle");
				iTween.MoveAdd(runner, iTween.Hash("z", 4f, "time", 0.8f, "easetype", iTween.EaseType.easeOutQuad, "space", Space.Self));
				smokeParticle.Play();
				yield return new WaitForSeconds(0.2f);
				SetAnimSpeed(0.7f);
				yield return new WaitForSeconds(0.1f);
				smokeParticle.Stop();
				yield return new WaitForSeconds(0.5f);
				SetAnimSpeed(1f);
				// Random.Range(0, 2) with ints returns 0 or 1, giving an even split between
				// frustration facing the enemy and the on-ground clip at half speed.
				if (Random.Range(0, 2) == 0)
				{
					runnerTf.LookAt(gameMgr.enemies[gameMgr.enemyNumber - 1].transform);
					AnimPlayer("diefrustration");
				}
				else
				{
					SetAnimSpeed(0.5f);
					AnimPlayer("dieonballs");
				}
				gameMgr.ResultImageAnimShot();
				yield return new WaitForSeconds(3f);
				SetAnimSpeed(1f);
				PostDeath(GameMgr.WhichTeam.player);
			}
			else if (motion == 1)
			{
				// Failed body slam overshoots: 1.3 × the distance over 0.4 s, so from 5 units away
				// it travels 6.5.
				AnimPlayer("bodyslam");
				SetAnimSpeed(1.5f);
				iTween.MoveBy(runner,
					iTween.Hash("z",
						Vector3.Distance(gameMgr.enemies[gameMgr.enemyNumber - 1].transform.position,
							runnerTf.position) * 1.3f, "time", 0.4f, "easetype", iTween.EaseType.easeOutQuad,
						"space", Space.Self));
				
				smokeParticle.Play();
				yield return new WaitForSeconds(0.2f);
				smokeParticle.Stop();
				yield return new WaitForSeconds(0.2f);
				SetAnimSpeed(0);
				SetAnimSpeed(1, 0.6f);

				yield return new WaitForSeconds(0.4f);
				runnerTf.rotation = Quaternion.identity;
				AnimPlayer("dieonballsloop");

				yield return new WaitForSeconds(0.5f);
				gameMgr.ResultImageAnimShot();
				AnimPlayer("diefrustration");

				yield return new WaitForSeconds(2f);
				PostDeath(GameMgr.WhichTeam.player);
			}
		}
	}

	/// <summary>
	/// Player defence against an enemy. Success with isFar plays motions 0–3 (feint, dash,
	/// overhead, high pass). Success near plays motions 0–2. Failure plays fall motions 0–1 and
	/// ends in PostDeath.
	/// </summary>
	public IEnumerator PlayerDefense(bool succeeded, bool isFar, int motion, GameMgr.HitResult result)
	{
		if (succeeded)
		{
			if (isFar)
			{
				switch (motion)
				{
					// Feint pass: the mover stops, the ball is released to vacantBall and rolls
					// 1.6 forward while spinning 720 degrees. The runner zigzags −0.8/+1,
					// +0.8/+1.8, then +0.8, 3.6 z in total, and the final MoveBy of −3.6 at
					// runningSpeed returns it to its starting z.
					case 0:
						AnimPlayer("dribblepass");
						SetAnimSpeed(0.7f);
						gameMgr.mover.SetVelocity(0);
						yield return new WaitForSeconds(0.1f);
						gameMgr.BallCatch(GameMgr.WhichTeam.none, true);
						// BallCatch(none) leaves nobody holding the ball, and vacantBall is then
						// placed at the hand ball's position so the free ball starts where the
						// held one was.
						iTween.RotateAdd(gameMgr.vacantBall,
							iTween.Hash("x", 720f, "time", 0.8f, "easetype", iTween.EaseType.linear));
						runnerTf.rotation = Quaternion.Euler(Vector3.zero);
						gameMgr.vacantBall.transform.position = ball.transform.position;
						iTween.MoveBy(gameMgr.vacantBall,
							iTween.Hash("z", 1.6f, "time", 0.8f, "easetype", iTween.EaseType.easeOutQuad, "space",
								Space.World));
						yield return new WaitForSeconds(0.2f);
						gameMgr.gameCam.fakeState = CamMgr.CameraState.slowOrdinary;
						gameMgr.mover.EaseVelocity(1f, gameMgr.runningSpeed * 2, LeanTweenType.linear);
						yield return new WaitForSeconds(0.2f);
						SetAnimSpeed(1f);
						RunControl(true, true);
						smokeParticle.Play();
						iTween.MoveBy(runner,
							iTween.Hash("x", -0.8f, "z", 1f, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad,
								"orienttopath", true, "looktime", 0.2f, "space", Space.World));
						// LookAt sets the facing at once, while orienttopath on the tween turns
						// the body over looktime.
						runnerTf.LookAt(runnerTf.position + new Vector3(-0.8f, 0, 0.5f));
						yield return new WaitForSeconds(0.2f);
						iTween.MoveBy(runner,
							iTween.Hash("x", 0.8f, "z", 1.8f, "time", 0.2f, "easetype", iTween.EaseType.linear,
								"orienttopath", true, "looktime", 0.2f, "space", Space.World));
						runnerTf.LookAt(runnerTf.position + new Vector3(0.8f, 0, 1.3f));
						yield return new WaitForSeconds(0.2f);
						gameMgr.BallCatch(GameMgr.WhichTeam.player, true);
						iTween.MoveBy(runner,
							iTween.Hash("z", 0.8f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "looktarget",
								new Vector3(runnerTf.position.x, runnerTf.position.y, runnerTf.position.z + 1),
								"looktime", 0.16f, "space", Space.World));
						yield return new WaitForSeconds(0.3f);
						smokeParticle.Stop();
						RunControl(true, false);
						SetAnimSpeed(1f);
						iTween.MoveBy(runner,
							iTween.Hash("z", -3.6f, "speed", gameMgr.runningSpeed, "easetype", iTween.EaseType.linear,
								"space", Space.World));
						yield return new WaitForSeconds(0.1f);
						yield return new WaitForSeconds(0.4f);
						// The node is taken off the mover before NodeAppear starts, which is the
						// order every successful defence uses.
						gameMgr.mover.Remove(gameMgr.node.transform);
						StartCoroutine(gameMgr.node.NodeAppear());
						gameMgr.ResultImageAnimShot();
						gameMgr.mover.EaseVelocity(0.4f, gameMgr.runningSpeed, LeanTweenType.linear);
						break;
					case 1:
						// The dash effect is a fresh copy of the dashParticle prefab (the one
						// SetCleatParticle picks), parented to the runner and destroyed after 1.5
						// s.
						GameObject particle = Instantiate(dashParticle);
						particle.transform.SetParent(runnerTf);
						particle.transform.localPosition = new Vector3(0, 1.125f, 0.5f);
						particle.transform.localEulerAngles = new Vector3(0, 180, 270);
						particle.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
						Destroy(particle, 1.5f);
						smokeParticle.Play();
						yield return new WaitForSeconds(0.06f);
						// Tween to animation speed 3 over 0.095 s. It is later replaced by a set
						// to 1.5 and a tween to 0.7 over 1.14 s.
						SetAnimSpeed(3f, 0.1f);
						RunControl(true, true);
						gameMgr.mover.SetVelocity(gameMgr.runningSpeed * 2);
						runnerTf.rotation = Quaternion.Euler(Vector3.zero);
						// Burst of +5 z in 0.5 s, then −5 z over 1.3 s, so the runner ends at its
						// start while the mover is pushed to three times runningSpeed and eased
						// back.
						iTween.MoveBy(runner,
							iTween.Hash("z", 5f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic));

						if (result.Equals(GameMgr.HitResult.perfect))
						{
							gameMgr.explosion.transform.position = runnerTf.position;
							gameMgr.explosion.Stop();
							gameMgr.explosion.Clear();
							gameMgr.explosion.Play();
						}

						yield return new WaitForSeconds(0.14f);
						gameMgr.gameCam.fakeState = CamMgr.CameraState.charge;
						yield return new WaitForSeconds(0.16f);
						SetAnimSpeed(1.5f);
						SetAnimSpeed(0.7f, 1.2f);
						yield return new WaitForSeconds(0.2f);
						smokeParticle.Stop();
						gameMgr.gameCam.fakeState = CamMgr.CameraState.ordinary;
						RunControl(true, false);
						iTween.MoveBy(runner,
							iTween.Hash("z", -5f, "time", 1.3f, "easetype", iTween.EaseType.easeInOutQuad));
						gameMgr.mover.SetVelocity(gameMgr.runningSpeed * 3);
						gameMgr.mover.EaseVelocity(0.8f, gameMgr.runningSpeed, LeanTweenType.linear);
						yield return new WaitForSeconds(0.9f);
						gameMgr.mover.Remove(gameMgr.node.transform);
						StartCoroutine(gameMgr.node.NodeAppear());
						gameMgr.ResultImageAnimShot();

						yield return new WaitForSeconds(0.3f);
						SetAnimSpeed(1f);
						break;
					case 2:
						AnimPlayer("dribbleoverhead");
						// The free ball starts at the hand position. After one frame it moves 0.6
						// forward while MoveAdd of minus its own height brings it to y = 0 in the
						// same 0.4 s.
						gameMgr.vacantBall.transform.position = ball.transform.position;
						gameMgr.BallCatch(GameMgr.WhichTeam.none, true);
						yield return null;
						RunControl(true, true);
						iTween.MoveBy(gameMgr.vacantBall,
							iTween.Hash("z", 0.6f, "time", 0.4f, "easetype", iTween.EaseType.linear));
						iTween.MoveAdd(gameMgr.vacantBall,
							iTween.Hash("y", -gameMgr.vacantBall.transform.position.y, "time", 0.4f, "easetype",
								iTween.EaseType.easeInQuad));
						iTween.MoveBy(runner,
							iTween.Hash("z", 0.6f, "time", 0.4f, "easetype", iTween.EaseType.easeInOutQuad));
						yield return new WaitForSeconds(0.2f);
						gameMgr.gameCam.fakeState = CamMgr.CameraState.ordinary;
						yield return new WaitForSeconds(0.2f);
						gameMgr.mover.Remove(gameMgr.node.transform);
						StartCoroutine(gameMgr.node.NodeAppear());
						gameMgr.ResultImageAnimShot();
						gameMgr.BallCatch(GameMgr.WhichTeam.player, true);
						RunControl(true, false);
						break;
					// High pass to the dummy, who takes the runner's place. The pass lasts about
					// 1.5 s of ball flight.
					case 3:
						var dummy = gameMgr.dummyPlayer;
						// Lowering the shared line to −4 also hides ENEMY characters with z
						// between −4 and −1 while the camera zooms out; the end of this case sets
						// it back to −1.
						renderLineZ = -4;
						AnimPlayer("highpass");
						// The runner rides the mover until the ball peaks and is removed before
						// the swap to the dummy's spot.
						gameMgr.mover.Add(runnerTf);
						yield return new WaitForSeconds(0.1f);
						gameMgr.vacantBall.transform.position = new Vector3(gameMgr.activePlayer.transform.position.x,
							gameMgr.activePlayer.transform.position.y, gameMgr.activePlayer.transform.position.z + 0.4f);
						gameMgr.vacantBall.transform.eulerAngles = Vector3.zero;
						gameMgr.BallCatch(GameMgr.WhichTeam.none, true);
						// Snapshot of the targets that were started. Their flag is cleared so no
						// enemy charges or moves during the pass, and the same list is set back to
						// started after the catch.
						var startedTarget = gameMgr.targets.Where(tar => tar.started).ToList();
						if (startedTarget.Count > 0)
						{
							for (var i = 0; i < startedTarget.Count; i++)
							{
								startedTarget[i].started = false;
							}
						}
						// Up 8 and scale 0.4 → 4 in 0.75 s, then down 8 and back to 0.4 in 0.75 s.
						// The ball returns to its launch height.
						iTween.MoveBy(gameMgr.vacantBall, iTween.Hash("y", 8f, "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad));
						iTween.ScaleTo(gameMgr.vacantBall, iTween.Hash("scale", new Vector3(4,4,4), "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad));
						iTween.RotateBy(gameMgr.vacantBall.transform.GetChild(1).gameObject,
							iTween.Hash("x", -4f, "time", 1.5f, "easetype", iTween.EaseType.linear));
						gameMgr.gameCam.fakeState = CamMgr.CameraState.passZoomOut;

						gameMgr.mover.SetVelocity(0);
						// The mover goes from 0 up toward 25 while the ball rises and back toward
						// 0 while it falls.
						gameMgr.mover.EaseVelocity(0.75f, 25, LeanTweenType.linear);
						// The dummy is placed 30 z ahead of the ball, facing back (yaw 180), and
						// runs to 0.1 past the ball's z in 1.45 s, arriving as the ball lands.
						dummy.runnerTf.position = new Vector3(gameMgr.vacantBall.transform.position.x, 0,
							gameMgr.vacantBall.transform.position.z + 30);
						dummy.runnerTf.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
						dummy.RunControl(true, true);
						iTween.MoveTo(gameMgr.dummyPlayer.runner, iTween.Hash("z", gameMgr.vacantBall.transform.position.z + 0.1f, "time", 1.45f, "easetype", iTween.EaseType.easeOutQuad));

						yield return new WaitForSeconds(0.75f);
						dummy.RunControl(true, false);
						gameMgr.gameCam.fakeState = CamMgr.CameraState.passZoomRevert;
						gameMgr.mover.EaseVelocity(0.75f, 0, LeanTweenType.linear);
						iTween.MoveBy(gameMgr.vacantBall, iTween.Hash("y", -8f, "time", 0.75f, "easetype", iTween.EaseType.easeInQuad));
						iTween.ScaleTo(gameMgr.vacantBall, iTween.Hash("scale", new Vector3(0.4f, 0.4f, 0.4f), "time", 0.75f, "easetype", iTween.EaseType.easeInQuad));
						gameMgr.mover.Remove(runnerTf);
						yield return new WaitForSeconds(0.7f);

						yield return null;
						// The runner takes the dummy's position and rotation, and the dummy is
						// parked at (0, 0, −24), so only one receiver is ever seen.
						runnerTf.position = dummy.runnerTf.position;
						runnerTf.rotation = dummy.runnerTf.rotation;
						
						dummy.runnerTf.position = new Vector3(0, 0, -24);
						AnimPlayer("passcatchchest");

						yield return new WaitForSeconds(0.05f);
						gameMgr.BallCatch(GameMgr.WhichTeam.player, true);
						yield return new WaitForSeconds(0.2f);
						iTween.RotateBy(runner, iTween.Hash("y", 0.5f, "time", 0.6f, "easetype", iTween.EaseType.easeInOutQuad));
						RunControl(true, false);

						if (startedTarget.Count > 0)
						{
							for (var i = 0; i < startedTarget.Count; i++)
							{
								startedTarget[i].started = true;
							}
						}

						yield return new WaitForSeconds(0.2f);
						gameMgr.mover.Remove(gameMgr.node.transform);
						StartCoroutine(gameMgr.node.NodeAppear());
						gameMgr.ResultImageAnimShot();
						gameMgr.mover.EaseVelocity(0.6f, gameMgr.runningSpeed, LeanTweenType.easeOutQuad);
						renderLineZ = -1;
						yield return new WaitForSeconds(0.1f);
						gameMgr.gameCam.fakeState = CamMgr.CameraState.slowOrdinary;
						break;
				}
			}

			else
			{
				// Near defences always start facing straight ahead.
				runnerTf.rotation = Quaternion.identity;
				if (motion == 0)
				{
					AnimPlayer("dribblejump");
					SetAnimSpeed(0.8f);
					yield return new WaitForSeconds(0.8f);
					gameMgr.mover.Remove(gameMgr.node.transform);
					StartCoroutine(gameMgr.node.NodeAppear());
					gameMgr.ResultImageAnimShot();
					SetAnimSpeed(1f);
				}

				else if (motion == 1)
				{
					AnimPlayer("dribblefrop");
					SetAnimSpeed(0.8f);
					yield return new WaitForSeconds(0.8f);
					gameMgr.mover.Remove(gameMgr.node.transform);
					StartCoroutine(gameMgr.node.NodeAppear());
					gameMgr.ResultImageAnimShot();
					yield return new WaitForSeconds(0.4f);
					SetAnimSpeed(1f);
				}

				else if (motion == 2)
				{
					AnimPlayer("dribblespin");
					SetAnimSpeed(0.8f);
					// Step of 1 left then 1 right in world x, so the spin ends where it began.
					iTween.MoveAdd(runner, iTween.Hash("x", -1f, "time", 0.4f, "easetype", iTween.EaseType.easeInOutQuad, "space", Space.World));
					yield return new WaitForSeconds(0.4f);
					iTween.MoveAdd(runner, iTween.Hash("x", 1f, "time", 0.4f, "easetype", iTween.EaseType.easeInQuad, "space", Space.World));
					gameMgr.ResultImageAnimShot();
					gameMgr.mover.Remove(gameMgr.node.transform);
					StartCoroutine(gameMgr.node.NodeAppear());
					yield return new WaitForSeconds(0.4f);
					SetAnimSpeed(1f);
				}
			}
		}
		else
		{
			// Both failures stop the buff effect first.
			buffParticle.Stop();
			if (motion == 0)
			{
				yield return new WaitForSeconds(0.1f);
				AnimPlayer("dierollfront");
				iTween.ScaleTo(runner, iTween.Hash("scale", new Vector3(0.6f, 0.6f, 0.6f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
				// Arc up 1.5 and down 1.5 with 1 local z each way, then a slide of runningSpeed ×
				// 0.5. With runningSpeed 4 the slide adds 2, for 4 units of local z in total.
				iTween.MoveBy(runner,
					iTween.Hash("amount", new Vector3(0, 1.5f, 1), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad,
						"space", Space.Self));
				SetAnimSpeed(0.6f);
				yield return new WaitForSeconds(0.3f);
				iTween.ScaleTo(runner, iTween.Hash("scale", new Vector3(0.4f, 0.4f, 0.4f), "time", 0.3f, "easetype", iTween.EaseType.easeInQuad));
				iTween.MoveBy(runner,
					iTween.Hash("amount", new Vector3(0, -1.5f, 1), "time", 0.3f, "easetype", iTween.EaseType.easeInQuad,
						"space", Space.Self));
				yield return new WaitForSeconds(0.3f);
				iTween.MoveBy(runner, iTween.Hash("z", gameMgr.runningSpeed * 0.5f, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad, "space", Space.Self));
				gameMgr.ResultImageAnimShot();
				yield return new WaitForSeconds(0.4f);
				gameMgr.mover.Add(runnerTf);
				yield return new WaitForSeconds(2f);
				PostDeath(GameMgr.WhichTeam.player);
			}
			else if (motion == 1)
			{
				yield return new WaitForSeconds(0.1f);
				// Facing the enemy makes the 4 units of local −z across the two hops carry the
				// player straight back from it.
				runnerTf.LookAt(gameMgr.enemies[gameMgr.enemyNumber - 1].transform);
				AnimPlayer("dierollback");
				SetAnimSpeed(0.8f);
				iTween.MoveBy(runner,
					iTween.Hash("y", 1.5f, "z", -1.5f, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad,
						"space", Space.Self));
				SetAnimSpeed(0.4f, 0.8f);
				yield return new WaitForSeconds(0.2f);
				iTween.MoveBy(runner,
					iTween.Hash("y", -1.5f, "z", -2.5f, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad,
						"space", Space.Self));
				gameMgr.ResultImageAnimShot();
				yield return new WaitForSeconds(0.2f);
				gameMgr.mover.Add(runnerTf);
				yield return new WaitForSeconds(4f);
				SetAnimSpeed(1f);
				PostDeath(GameMgr.WhichTeam.player);
			}
		}
	}

	/// <summary>
	/// Player shot on the enemy goal. The ball target, keeper dive and keeper clip are built into
	/// iTween hashtables first, then one of the shot animations releases the ball. goal decides
	/// whether the ball goes in; perfect chooses the bicycle-kick sequence.
	/// </summary>
	public IEnumerator PlayerShoot(bool goal, bool perfect)
	{
		// Faces gameMgr.activePlayer, not necessarily this instance, forward.
		gameMgr.activePlayer.transform.rotation =
			Quaternion.Euler(new Vector3(0, 0, 0));

		// Random.Range with ints excludes the upper bound, so each side is 0, 1 or 2 for left,
		// centre or right.
		var playerD = Random.Range(0, 3);
		var enemyD = Random.Range(0, 3);

		// Keys are added in stages: position in the switches below, then time, easetype and the
		// completion callback. ballTable must already hold position before oncompleteparams copies
		// it.
		Hashtable ballTable = new Hashtable();
		ballTable.Add("time", 0.4f);
		ballTable.Add("easetype", iTween.EaseType.linear);
		Hashtable keeperTable = new Hashtable();
		string keeperClip = string.Empty;
		// On a goal, the ball goes to the goal side chosen by playerD and the keeper dives to
		// enemyD. The keeper clip is the fail variant when both sides match and the miss variant
		// otherwise.
		if (goal)
		{
			switch (playerD)
			{
				case 0:
					ballTable.Add("position", positions["enemyGoalLeftPos"]);
					break;
				case 1:
					ballTable.Add("position", positions["enemyGoalCenterPos"]);
					break;
				case 2:
					ballTable.Add("position", positions["enemyGoalRightPos"]);
					break;
			}

			switch (enemyD)
			{
				case 0:
					keeperTable.Add("position", positions["enemyKeeperLeftPos"]);
					if (playerD == 0)
					{
						keeperClip = "keeperleftdefensefail";
					}
					else
					{
						keeperClip = "keeperleftdefensemiss";
					}
					break;
				case 1:
					keeperTable.Add("position", positions["enemyKeeperCenterPos"]);
					if (playerD == 1)
					{
						keeperClip = "keepercenterdefensefail";
					}
					else
					{
						keeperClip = "keepercenterdefensemiss";
					}
					break;
				case 2:
					keeperTable.Add("position", positions["enemyKeeperRightPos"]);
					if (playerD == 2)
					{
						keeperClip = "keeperrightdefensefail";
					}
					else
					{
						keeperClip = "keeperrightdefensemiss";
					}
					break;
			}
		}
		else
		{
			switch (playerD)
			{
				case 0:
					keeperTable.Add("position", positions["enemyKeeperLeftPos"]);
					keeperClip = "keeperleftdefense";
					// Subtracting (0, 0, −0.25) adds 0.25 to z. Example: a keeper spot at z 10
					// sends the ball to z 10.25, just behind the keeper.
					ballTable.Add("position", positions["enemyKeeperLeftPos"] - new Vector3(0, 0, -0.25f));
					break;
				case 1:
					keeperTable.Add("position", positions["enemyKeeperCenterPos"]);
					keeperClip = "keepercenterdefense";
					ballTable.Add("position", positions["enemyKeeperCenterPos"] - new Vector3(0, 0, -0.25f));
					break;
				case 2:
					keeperTable.Add("position", positions["enemyKeeperRightPos"]);
					keeperClip = "keeperrightdefense";
					ballTable.Add("position", positions["enemyKeeperRightPos"] - new Vector3(0, 0, -0.25f));
					break;
			}
		}

		keeperTable.Add("time", 0.5f);
		keeperTable.Add("easetype", iTween.EaseType.easeOutQuint);

		// The enemy keeper is slowed to half speed for the dive and set back to 1 at the end of
		// each case.
		gameMgr.enemyKeeper.SetAnimSpeed(0.5f);

		if (goal)
		{
			// iTween calls GoalSmokeParticle on the GameMgr object with the landing spot when the
			// ball's move completes. A save calls KeeperBallCatch(enemy) there instead.
			ballTable.Add("oncomplete", "GoalSmokeParticle");
			ballTable.Add("oncompleteparams", ballTable["position"]);
			ballTable.Add("oncompletetarget", gameMgr.gameObject);
			// Only y is set to 180; x and z are copied from the world-space angles into the local
			// ones.
			gameMgr.goalSmoke.transform.localEulerAngles = new Vector3(gameMgr.goalSmoke.transform.eulerAngles.x,180, gameMgr.goalSmoke.transform.eulerAngles.z);
		}
		else
		{
			ballTable.Add("oncomplete", "KeeperBallCatch");
			ballTable.Add("oncompleteparams", GameMgr.WhichTeam.enemy);
			ballTable.Add("oncompletetarget", gameMgr.gameObject);
		}

		if (!perfect)
		{
			// Four non-perfect variants that differ only in the windup clip and timings; each then
			// releases the ball the same way.
			switch (Random.Range(0, 4))
			{
				case 0:
					RunControl(false, false);
					AnimPlayer("shootnormal");
					yield return new WaitForSeconds(0.06f);
					SetAnimSpeed(0.1f);
					// Time.timeScale is global, so everything slows to half. WaitForSeconds uses
					// scaled time, so this 0.4 s wait lasts 0.8 s of real time.
					Time.timeScale = gameMgr.defaultTimeScale * 0.5f;
					yield return new WaitForSeconds(0.4f);
					Time.timeScale = gameMgr.defaultTimeScale;
					yield return new WaitForSeconds(0.4f);
					SetAnimSpeed(1f);
					Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.goalKick);
					yield return new WaitForSeconds(0.3f);
					// The hand ball's position is copied to vacantBall before BallCatch(none), so
					// the flying ball starts where the held one was.
					gameMgr.vacantBall.transform.position =
						ball.transform.position;
					gameMgr.BallCatch(GameMgr.WhichTeam.none, true);
					iTween.MoveTo(gameMgr.vacantBall, ballTable);
					// Activates the free ball's first child and plays the first ParticleSystem
					// found on it or its children for the shot.
					gameMgr.vacantBall.transform.GetChild(0).gameObject.SetActive(true);
					gameMgr.vacantBall.GetComponentInChildren<ParticleSystem>().Play();
					gameMgr.gameCam.fakeState = CamMgr.CameraState.enemyKeeperNormal;
					yield return new WaitForSeconds(0.2f);
					// The keeper's clip starts 0.2 s into the 0.4 s ball flight and its move 0.1 s
					// later, so the dive and the ball arrive close together.
					gameMgr.enemyKeeper.AnimPlayer(keeperClip);
					yield return new WaitForSeconds(0.1f);
					iTween.MoveTo(gameMgr.enemyKeeper.runner, keeperTable);
					yield return new WaitForSeconds(0.1f);
					yield return new WaitForSeconds(0.2f);
					gameMgr.enemyKeeper.SetAnimSpeed(1f);
					break;
				case 1:
					RunControl(false, false);
					AnimPlayer("shootextraordinary");
					SetAnimSpeed(0.1f);
					Time.timeScale = gameMgr.defaultTimeScale * 0.5f;
					yield return new WaitForSeconds(0.5f);
					Time.timeScale = gameMgr.defaultTimeScale;
					SetAnimSpeed(1f);
					yield return new WaitForSeconds(0.1f);
					gameMgr.vacantBall.transform.position =
						ball.transform.position;
					gameMgr.BallCatch(GameMgr.WhichTeam.none, true);
					Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.goalKick);
					iTween.MoveTo(gameMgr.vacantBall, ballTable);
					gameMgr.vacantBall.transform.GetChild(0).gameObject.SetActive(true);
					gameMgr.vacantBall.GetComponentInChildren<ParticleSystem>().Play();
					gameMgr.gameCam.fakeState = CamMgr.CameraState.enemyKeeperNormal;
					yield return new WaitForSeconds(0.2f);
					gameMgr.enemyKeeper.AnimPlayer(keeperClip);
					yield return new WaitForSeconds(0.1f);
					iTween.MoveTo(gameMgr.enemyKeeper.runner, keeperTable);
					yield return new WaitForSeconds(0.2f);
					yield return new WaitForSeconds(0.1f);
					gameMgr.enemyKeeper.SetAnimSpeed(1f);
					break;
				case 2:
					RunControl(false, false);
					AnimPlayer("shootjump");
					yield return new WaitForSeconds(0.5f);
					SetAnimSpeed(0.1f);
					Time.timeScale = gameMgr.defaultTimeScale * 0.5f;
					yield return new WaitForSeconds(0.3f);
					Time.timeScale = gameMgr.defaultTimeScale;
					SetAnimSpeed(1f);
					gameMgr.vacantBall.transform.position =
						ball.transform.position;
					gameMgr.BallCatch(GameMgr.WhichTeam.none, true);
					Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.goalKick);
					iTween.MoveTo(gameMgr.vacantBall, ballTable);
					gameMgr.vacantBall.transform.GetChild(0).gameObject.SetActive(true);
					gameMgr.vacantBall.GetComponentInChildren<ParticleSystem>().Play();
					gameMgr.gameCam.fakeState = CamMgr.CameraState.enemyKeeperNormal;
					yield return new WaitForSeconds(0.2f);
					gameMgr.enemyKeeper.AnimPlayer(keeperClip);
					yield return new WaitForSeconds(0.1f);
					iTween.MoveTo(gameMgr.enemyKeeper.runner, keeperTable);
					yield return new WaitForSeconds(0.2f);
					yield return new WaitForSeconds(0.1f);
					gameMgr.enemyKeeper.SetAnimSpeed(1f);
					break;
				case 3:
					RunControl(false, false);
					AnimPlayer("shootheading");
					yield return new WaitForSeconds(0.4f);
					SetAnimSpeed(0.1f);
					Time.timeScale = gameMgr.defaultTimeScale * 0.5f;
					yield return new WaitForSeconds(0.3f);
					Time.timeScale = gameMgr.defaultTimeScale;
					SetAnimSpeed(1f);
					gameMgr.vacantBall.transform.position =
						ball.transform.position;
					gameMgr.BallCatch(GameMgr.WhichTeam.none, true);
					Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.goalKick);
					iTween.MoveTo(gameMgr.vacantBall, ballTable);
					gameMgr.vacantBall.transform.GetChild(0).gameObject.SetActive(true);
					gameMgr.vacantBall.GetComponentInChildren<ParticleSystem>().Play();
					gameMgr.gameCam.fakeState = CamMgr.CameraState.enemyKeeperNormal;
					yield return new WaitForSeconds(0.2f);
					gameMgr.enemyKeeper.AnimPlayer(keeperClip);
					yield return new WaitForSeconds(0.1f);
					iTween.MoveTo(gameMgr.enemyKeeper.runner, keeperTable);
					yield return new WaitForSeconds(0.2f);
					yield return new WaitForSeconds(0.1f);
					gameMgr.enemyKeeper.SetAnimSpeed(1f);
					break;
			}
		}

		else
		{
			switch (Random.Range(0, 1))
			{
				// The bicycle kick needs no timeScale change. On a goal it adds an explosion at
				// the ball's position 0.5 s after release, after the 0.4 s flight.
				case 0:
					RunControl(false, false);
					AnimPlayer("shootbicycle");
					yield return new WaitForSeconds(0.5f);
					SetAnimSpeed(0.2f);
					yield return new WaitForSeconds(0.4f);
					SetAnimSpeed(1f);
					gameMgr.vacantBall.transform.position =
						ball.transform.position;
					gameMgr.BallCatch(GameMgr.WhichTeam.none, true);
					Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.goalKick);
					iTween.MoveTo(gameMgr.vacantBall, ballTable);
					gameMgr.vacantBall.transform.GetChild(0).gameObject.SetActive(true);
					gameMgr.vacantBall.GetComponentInChildren<ParticleSystem>().Play();
					yield return new WaitForSeconds(0.2f);
					gameMgr.enemyKeeper.AnimPlayer(keeperClip);
					gameMgr.gameCam.fakeState = CamMgr.CameraState.enemyKeeperNormal;
					yield return new WaitForSeconds(0.1f);
					iTween.MoveTo(gameMgr.enemyKeeper.runner, keeperTable);
					yield return new WaitForSeconds(0.2f);
					// The explosion is placed wherever vacantBall is at this moment.
					if (goal)
					{
						gameMgr.explosion.transform.position = gameMgr.vacantBall.transform.position;
						gameMgr.explosion.Stop();
						gameMgr.explosion.Clear();
						gameMgr.explosion.Play();
					}
					yield return new WaitForSeconds(0.9f);
					gameMgr.enemyKeeper.SetAnimSpeed(1f);
					break;
				case 1:
					RunControl(false, false);
					AnimPlayer("shootjesus");
					SetAnimSpeed(0.38f);
					yield return new WaitForSeconds(2.2f);
					SetAnimSpeed(1f);
					yield return new WaitForSeconds(0.4f);
					gameMgr.vacantBall.transform.position =
						ball.transform.position;
					gameMgr.BallCatch(GameMgr.WhichTeam.none, true);
					Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.goalKick);
					iTween.MoveTo(gameMgr.vacantBall, ballTable);
					gameMgr.vacantBall.transform.GetChild(0).gameObject.SetActive(true);
					gameMgr.vacantBall.GetComponentInChildren<ParticleSystem>().Play();
					yield return new WaitForSeconds(0.2f);
					gameMgr.enemyKeeper.AnimPlayer(keeperClip);
					gameMgr.gameCam.fakeState = CamMgr.CameraState.enemyKeeperNormal;
					yield return new WaitForSeconds(0.1f);
					iTween.MoveTo(gameMgr.enemyKeeper.runner, keeperTable);
					yield return new WaitForSeconds(0.2f);
					if (goal)
					{
						gameMgr.explosion.transform.position = gameMgr.vacantBall.transform.position;
						gameMgr.explosion.Stop();
						gameMgr.explosion.Clear();
						gameMgr.explosion.Play();
					}
					yield return new WaitForSeconds(0.9f);
					gameMgr.enemyKeeper.SetAnimSpeed(1f);
					break;
			}
		}
	}

	/// <summary>
	/// Enemy shot on the player's goal, built like PlayerShoot but with the player keeper. A save
	/// is resolved by a direct KeeperBallCatch(player) call rather than an iTween completion
	/// callback.
	/// </summary>
	public IEnumerator EnemyShoot(bool goal)
	{
		// enemyD picks the ball's side and playerD the keeper's dive side on a goal. On a save the
		// keeper dives to enemyD.
		var enemyD = Random.Range(0, 3);
		var playerD = Random.Range(0, 3);
		if (!goal)
		{
			playerD = enemyD;
		}
		Hashtable ballTable = new Hashtable();
		// On a goal, the ball lands on the player goal's left, centre or right spot, and iTween
		// calls GoalSmokeParticle on completion.
		if (goal)
		{
			switch (enemyD)
			{
				case 0:
					ballTable.Add("position", positions["playerGoalLeftPos"]);
					break;
				case 1:
					ballTable.Add("position", positions["playerGoalCenterPos"]);
					break;
				case 2:
					ballTable.Add("position", positions["playerGoalRightPos"]);
					break;
			}
			
			ballTable.Add("oncomplete", "GoalSmokeParticle");
			ballTable.Add("oncompleteparams", ballTable["position"]);
			ballTable.Add("oncompletetarget", gameMgr.gameObject);
			// Goal smoke yaw 0 here, against 180 in PlayerShoot, turns it to face the other end.
			gameMgr.goalSmoke.transform.localEulerAngles = new Vector3(gameMgr.goalSmoke.transform.eulerAngles.x,0, gameMgr.goalSmoke.transform.eulerAngles.z);
		}
		else
		{
			// On a save, the ball is aimed exactly at the keeper spot, with no 0.25 offset.
			switch (enemyD)
			{
				case 0:
					ballTable.Add("position", positions["playerKeeperLeftPos"]);
					break;
				case 1:
					ballTable.Add("position", positions["playerKeeperCenterPos"]);
					break;
				case 2:
					ballTable.Add("position", positions["playerKeeperRightPos"]);
					break;
			}
		}

		ballTable.Add("time", 0.4f);
		ballTable.Add("easetype", iTween.EaseType.linear);
		Hashtable keeperTable = new Hashtable();
		string keeperClip = string.Empty;
		// Fail clip when the keeper's side matches the ball's side, miss clip otherwise.
		if (goal)
		{
			switch (playerD)
			{
				case 0:
					keeperTable.Add("position", positions["playerKeeperLeftPos"]);
					if (enemyD == 0)
					{
						keeperClip = "keeperleftdefensefail";
					}
					else
					{
						keeperClip = "keeperleftdefensemiss";
					}
					break;
				case 1:
					keeperTable.Add("position", positions["playerKeeperCenterPos"]);
					if (enemyD == 1)
					{
						keeperClip = "keepercenterdefensefail";
					}
					else
					{
						keeperClip = "keepercenterdefensemiss";
					}
					break;
				case 2:
					keeperTable.Add("position", positions["playerKeeperRightPos"]);
					if (enemyD == 2)
					{
						keeperClip = "keeperrightdefensefail";
					}
					else
					{
						keeperClip = "keeperrightdefensemiss";
					}
					break;
			}
		}
		else
		{
			switch (enemyD)
			{
				case 0:
					keeperTable.Add("position", positions["playerKeeperLeftPos"]);
					keeperClip = "keeperleftdefense";
					break;
				case 1:
					keeperTable.Add("position", positions["playerKeeperCenterPos"]);
					keeperClip = "keepercenterdefense";
					break;
				case 2:
					keeperTable.Add("position", positions["playerKeeperRightPos"]);
					keeperClip = "keeperrightdefense";
					break;
			}
		}

		keeperTable.Add("time", 0.5f);
		keeperTable.Add("easetype", iTween.EaseType.easeOutQuint);

		// Half-speed player keeper for the dive, set back to 1 after the catch call in each case.
		gameMgr.playerKeeper.SetAnimSpeed(0.5f);
		// 0.3 s lead-in before any of the four shot variants start.
		yield return new WaitForSeconds(0.3f);
		switch (Random.Range(0, 4))
		{
			// Case 0 holds the kick pose at speed 0.1 for 0.8 s without changing Time.timeScale.
			// KeeperBallCatch runs 0.5 s after the ball's 0.4 s flight starts.
			case 0:
				RunControl(false, false);
				AnimPlayer("shootnormal");
				yield return new WaitForSeconds(0.06f);
				SetAnimSpeed(0.1f);
				yield return new WaitForSeconds(0.4f);
				yield return new WaitForSeconds(0.4f);
				SetAnimSpeed(1f);
				Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.goalKick);
				yield return new WaitForSeconds(0.3f);
				gameMgr.vacantBall.transform.position =
					ball.transform.position;
				// Every variant here passes false as BallCatch's second argument, where
				// PlayerShoot passes true.
				gameMgr.BallCatch(GameMgr.WhichTeam.none, false);
				iTween.MoveTo(gameMgr.vacantBall, ballTable);
				yield return new WaitForSeconds(0.2f);
				gameMgr.gameCam.fakeState = CamMgr.CameraState.playerKeeper;
				iTween.MoveTo(gameMgr.playerKeeper.runner, keeperTable);
				yield return new WaitForSeconds(0.2f);
				gameMgr.playerKeeper.AnimPlayer(keeperClip);
				yield return new WaitForSeconds(0.1f);
				if (!goal)
				{
					gameMgr.KeeperBallCatch(GameMgr.WhichTeam.player);
				}

				gameMgr.playerKeeper.SetAnimSpeed(1f);
				break;
			// The kick sound plays at the start of the windup here, 0.6 s before the ball leaves.
			case 1:
				RunControl(false, false);
				AnimPlayer("shootextraordinary");
				SetAnimSpeed(0.1f);
				Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.goalKick);
				yield return new WaitForSeconds(0.5f);
				SetAnimSpeed(1f);
				yield return new WaitForSeconds(0.1f);
				gameMgr.vacantBall.transform.position =
					ball.transform.position;
				gameMgr.BallCatch(GameMgr.WhichTeam.none, false);
				iTween.MoveTo(gameMgr.vacantBall, ballTable);
				yield return new WaitForSeconds(0.2f);
				gameMgr.gameCam.fakeState = CamMgr.CameraState.playerKeeper;
				iTween.MoveTo(gameMgr.playerKeeper.runner, keeperTable);
				gameMgr.playerKeeper.AnimPlayer(keeperClip);
				yield return new WaitForSeconds(0.12f);
				if (!goal)
				{
					gameMgr.KeeperBallCatch(GameMgr.WhichTeam.player);
				}

				gameMgr.playerKeeper.SetAnimSpeed(1f);
				break;
			// Cases 2 and 3 halve Time.timeScale for 0.3 s of scaled time (0.6 s real), as
			// PlayerShoot does.
			case 2:
				RunControl(false, false);
				AnimPlayer("shootjump");
				yield return new WaitForSeconds(0.5f);
				SetAnimSpeed(0.1f);
				Time.timeScale = gameMgr.defaultTimeScale * 0.5f;
				yield return new WaitForSeconds(0.3f);
				Time.timeScale = gameMgr.defaultTimeScale;
				SetAnimSpeed(1f);
				gameMgr.vacantBall.transform.position =
					ball.transform.position;
				gameMgr.BallCatch(GameMgr.WhichTeam.none, false);
				Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.goalKick);
				iTween.MoveTo(gameMgr.vacantBall, ballTable);
				yield return new WaitForSeconds(0.2f);
				iTween.MoveTo(gameMgr.playerKeeper.runner, keeperTable);
				gameMgr.gameCam.fakeState = CamMgr.CameraState.playerKeeper;
				gameMgr.playerKeeper.AnimPlayer(keeperClip);
				yield return new WaitForSeconds(0.12f);
				if (!goal)
				{
					gameMgr.KeeperBallCatch(GameMgr.WhichTeam.player);
				}
				gameMgr.playerKeeper.SetAnimSpeed(1f);
				break;
			case 3:
				RunControl(false, false);
				AnimPlayer("shootheading");
				yield return new WaitForSeconds(0.4f);
				SetAnimSpeed(0.1f);
				Time.timeScale = gameMgr.defaultTimeScale * 0.5f;
				yield return new WaitForSeconds(0.3f);
				Time.timeScale = gameMgr.defaultTimeScale;
				SetAnimSpeed(1f);
				gameMgr.vacantBall.transform.position =
					ball.transform.position;
				gameMgr.BallCatch(GameMgr.WhichTeam.none, false);
				Singleton<SoundMgr>.GetInstance.PlaySFX(Singleton<SoundMgr>.GetInstance.objMgr.goalKick);
				iTween.MoveTo(gameMgr.vacantBall, ballTable);
				yield return new WaitForSeconds(0.2f);
				gameMgr.gameCam.fakeState = CamMgr.CameraState.playerKeeper;
				iTween.MoveTo(gameMgr.playerKeeper.runner, keeperTable);
				gameMgr.playerKeeper.AnimPlayer(keeperClip);
				yield return new WaitForSeconds(0.12f);
				if (!goal)
				{
					gameMgr.KeeperBallCatch(GameMgr.WhichTeam.player);
				}

				gameMgr.playerKeeper.SetAnimSpeed(1f);
				break;
		}
	}

	/// <summary>
	/// Called when a character misses; a no-op for number 11.
	/// </summary>
	public IEnumerator StopOnMiss()
	{
		if (number != 11)
		{
			isRunning = false;
			// iTween.Stop ends every running tween on the runner before the slow-down and the
			// 1-unit forward drift. Number 11 skips the whole stop.
			iTween.Stop(runner);
			// Animation speed tweens to 0.5 over about 0.67 s while the 1-unit drift runs for 1 s.
			SetAnimSpeed(0.5f, 0.7f);
			iTween.MoveAdd(runner, iTween.Hash("z", 1f, "time", 1f, "easetype", iTween.EaseType.easeOutQuad));
			// Turns to face the active player before joining the mover 0.5 s later; running stops
			// 0.5 s after that.
			runnerTf.LookAt(gameMgr.activePlayer.transform);
			yield return new WaitForSeconds(0.5f);
			gameMgr.mover.Add(runnerTf);
			yield return new WaitForSeconds(0.5f);
			RunControl(false, false);
		}
	}

	/// <summary>
	/// Positions the runner along z from its linked target, using the same threshold as the default
	/// charge trigger (m = 2 with normalVelocity). A linkedTarget of null throws here.
	/// </summary>
	public void Relocate()
	{
		// Below the threshold, z = −13 × (dist − targetZ) / (dist + 15.5), with dist built from 12
		// instead of 13. Example: runningSpeed 4, normalVelocity 10 gives threshold 0.75, dist
		// −0.5 and distToWall 15; a target at z −5.5 gives 5 / 15 = 0.333 and a runner z of −4.33.
		if (linkedTarget.transform.position.z < 13 / (gameMgr.runningSpeed * 2f) * gameMgr.normalVelocity - 15.5f)
		{
			var dist = 12 / (gameMgr.runningSpeed * 2f) * gameMgr.normalVelocity - 15.5f;
			var distToWall = dist + 15.5f;
			var pos = (dist - linkedTarget.transform.position.z ) / distToWall;
			runnerTf.position = new Vector3(runnerTf.position.x, 0, -13 * pos);
		}
		else
		{
			// z 3 lies past the z > 0 check in Update, so for tags other than DUMMY or PLAYER the
			// next frame moves the runner to z 0 with a random x.
			runnerTf.position = new Vector3(runnerTf.position.x, 0, 3);
			playerPhase = PlayerPhase.wait;
		}
	}
	
	/// <summary>
	/// Fits copies of one shoe model to both feet with the same local rotation, offset and 0.19
	/// scale, then enables the Animator.
	/// </summary>
	public void ChangeShoes(string shoeName)
	{
		// Shoes fitted earlier under the foot bones are removed first.
		if (shoesLeftFoot.childCount > 0)
			Destroy(shoesLeftFoot.GetChild(0).gameObject);
		if (shoesRightFoot.childCount > 0)
			Destroy(shoesRightFoot.GetChild(0).gameObject);

		// Resources.Load returns null for an unknown name, and Instantiate then throws. The right
		// shoe is cloned from the left before either is parented.
		var leftShoe = Instantiate(Resources.Load<GameObject>("Store/Products/Shoes/" + shoeName));
		// Cloning the unparented left instance gives the right foot an identical copy without a
		// second Resources.Load.
		var rightShoe = Instantiate(leftShoe);
		leftShoe.transform.SetParent(shoesLeftFoot);
		rightShoe.transform.SetParent(shoesRightFoot);

		var leftTransform = leftShoe.transform;
		var rightTransform = rightShoe.transform;

		leftTransform.localEulerAngles = new Vector3(180, -90, -90);
		rightTransform.localEulerAngles = new Vector3(180, -90, -90);
		
		leftTransform.localPosition = new Vector3(-0.2f, 0, 0);
		rightTransform.localPosition = new Vector3(-0.2f, 0, 0);
		
		leftTransform.localScale = new Vector3(0.19f, 0.19f, 0.19f);
		rightTransform.localScale = new Vector3(0.19f, 0.19f, 0.19f);

		// The Animator is enabled after the shoes are parented to the foot bones.
		GetComponent<Animator>().enabled = true;
	}

	/// <summary>
	/// Replaces the model under the hand ball with entry index from ballModels, scaled by the
	/// matching entry in ballScales. index must be valid for both lists.
	/// </summary>
	public void SetBall(int index)
	{
		// Destroy takes effect at the end of the frame, so the old model and the new one coexist
		// until then.
		if (ball.transform.childCount > 0)
		{
			Destroy(ball.transform.GetChild(0).gameObject);
		}
		
		var inst = Instantiate(Singleton<SoundMgr>.GetInstance.objMgr.ballModels[index]);
		inst.transform.SetParent(ball.transform);
		inst.transform.localPosition = Vector3.zero;
		inst.transform.localEulerAngles = Vector3.zero;
		// A scale entry of 1.5 gives a local scale of (1.5, 1.5, 1.5) under the ball.
		inst.transform.localScale = Vector3.one * Singleton<SoundMgr>.GetInstance.objMgr.ballScales[index];
	}

	/// <summary>
	/// Sets the smoke colour and the dash effect prefab from a cleat index. A negative index
	/// changes nothing.
	/// </summary>
	public void SetCleatParticle(int index)
	{
		if (index >= 0)
		{
			// Indices 0–4 parse a fixed colour; any higher index keeps white but still reads
			// cleatParticles[index].
			var hex = Color.white;
			switch (index)
			{
				case 0:
					ColorUtility.TryParseHtmlString("#E51919", out hex);
					break;
				case 1:
					ColorUtility.TryParseHtmlString("#000567", out hex);
					break;
				case 2:
					ColorUtility.TryParseHtmlString("#75FF69", out hex);
					break;
				case 3:
					ColorUtility.TryParseHtmlString("#FFF912", out hex);
					break;
				case 4:
					ColorUtility.TryParseHtmlString("#FF9900", out hex);
					break;
			}
			// ParticleSystem.main is a struct handle, so setting startColor through this local
			// copy still updates the system.
			var main = smokeParticle.main;
			main.startColor = hex;
			// Replaces the prefab that PlayerDefense far motion 1 copies for its dash effect.
			dashParticle = Singleton<SoundMgr>.GetInstance.objMgr.cleatParticles[index];
		}
	}	
}
