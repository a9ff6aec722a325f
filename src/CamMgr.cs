/*
 * Animates the main camera by writing a position into the last (translation) column of a fixed
 * world-to-camera matrix on every frame. Other code or the timed branches set fakeState. When it
 * changes, LateUpdate stops the running tween, picks a targetLocation (often an entry of offsets,
 * sometimes shifted by a player's x) and starts an iTween ValueTo that drives fracComplete from 0
 * to 1 through Interpolate. The camera location on each frame is Lerp(previousLocation,
 * targetLocation, fracComplete). Some states follow a runner on every frame, and the timed states
 * move fakeState on by themselves and hand state back to GameMgr.
 */
using UnityEngine;

public class CamMgr : MonoBehaviour {

	public enum CameraState
	{
		none, start, startOver, ordinary,
		runningZoom, runningLessZoom, runningPerfectZoom,
		shootZoom, playerShoot, playerShootPerfect,
		enemyKeeperNormal, shootReady, eggZoomOut,
		ceremonyZoom1, ceremonyZoom2, charge, 
		missZoom, missLessZoom, slowOrdinary, playerKeeper,
		touchZoom1, touchZoom2, touchZoomEgg, passZoomOut, passZoomRevert,
		enemyShoot
	}

	public GameMgr gameMgr;

	public bool isTest;

	public float moveDelay;
	public float shootDelay;

	public bool easingOut;

	/// <summary>
	/// Requested state. LateUpdate copies it into cameraState, so a change takes effect on the next
	/// LateUpdate. The timed branches below also write it.
	/// </summary>
	public CameraState fakeState;
	/// <summary>
	/// State from the previous LateUpdate. A difference from cameraState triggers the entry switch.
	/// Start sets it to none, so the first frame always enters fakeState.
	/// </summary>
	private CameraState lastState;
	private CameraState cameraState;

	public bool onPass;
	public bool tapZooming;

	/// <summary>
	/// GameMgr state handed back when the startOver intro timer runs out.
	/// </summary>
	public GameMgr.GameState overState;

	/// <summary>
	/// Blend factor between previousLocation and targetLocation. It is reset to 0 on a state change
	/// and otherwise set only through Interpolate by the active tween.
	/// </summary>
	public float fracComplete;
	/// <summary>
	/// Camera locations, in the same sign convention as previousLocation. The switch cases below
	/// give each index its meaning; for example, index 0 is the rest view used by start, ordinary,
	/// slowOrdinary and eggZoomOut.
	/// </summary>
	public Vector3[] offsets;
	/// <summary>
	/// Camera location when the current state was entered. The Lerp starts here, so a new move
	/// never jumps.
	/// </summary>
	private Vector3 previousLocation;
	private Vector3 targetLocation;
	/// <summary>
	/// Location that is written into the matrix. In test mode the state logic is skipped and
	/// whatever this field holds is applied.
	/// </summary>
	public Vector3 movingLocation;

	/// <summary>
	/// After Awake, only the translation column [0..2,3] changes; the upper-left 3x3 block stays as
	/// Awake set it.
	/// </summary>
	public Matrix4x4 camMatrix;
	public Matrix4x4 worldMatrix;

	private Vector3 tempLocation;

	/// <summary>
	/// Camera shift per world step in runningPerfectZoom: xBase per 5 units of player x, zBase per
	/// -4 units of player z.
	/// </summary>
	private Vector3 xBase;
	private Vector3 zBase;

	/// <summary>
	/// worldSpacePivot is the world point where the perfect-zoom shift is zero, and
	/// cameraSpacePivot is the camera location used at that point.
	/// </summary>
	private Vector3 worldSpacePivot;
	private Vector3 cameraSpacePivot;
	public Vector3 cameraZoomPoint;

	public bool isTargetInArea;
	public float cameraPivot;
	public float detectionPivot;

	public Target firstTargetInArea;

	/// <summary>
	/// Deadline in Time.time for the timed states. Each timed branch sets it to 99999 after firing,
	/// so it fires only once.
	/// </summary>
	private float timeSaved;

	void Awake ()
	{

		// Full world-to-camera matrix. Start derives the initial camera location from its last
		// column.
		camMatrix[0,0] = 1.4f;
		camMatrix[0,1] = -0.14f;
		camMatrix[0,2] = 0.26f;
		camMatrix[0,3] = 4.4f;
		camMatrix[1,0] = -0.05f;
		camMatrix[1,1] = 0.94f;
		camMatrix[1,2] = 1.16f;
		camMatrix[1,3] = 19.4f;
		camMatrix[2,0] = 0f;
		camMatrix[2,1] = 0.47f;
		camMatrix[2,2] = -0.66f;
		camMatrix[2,3] = -14f;
		camMatrix[3,0] = 0f;
		camMatrix[3,1] = 0f;
		camMatrix[3,2] = 0f;
		camMatrix[3,3] = 1f;

	}

	// Use this for initialization
	void Start ()
	{

		easingOut = true;
		onPass = false;
		tapZooming = false;

		fakeState = CameraState.start;

		// Matrix to location: x and y are negated and z is kept as is. LateUpdate applies the
		// inverse, so [0,3]=4.4 reads as x=-4.4 and writes back as 4.4.
		previousLocation.x = -camMatrix[0,3];
		previousLocation.y = -camMatrix[1,3];
		previousLocation.z = camMatrix[2,3];

		xBase = new Vector3(5f, 0f, 0f);
		zBase = new Vector3(-1.1f, -3.7f, -2.5f);

		worldSpacePivot = new Vector3(-2.5f, 0f, -12f);
		cameraSpacePivot = new Vector3(-5.5f, -11.4f, -10.9f);

		offsets = new Vector3[14];
		Camera.main.worldToCameraMatrix = camMatrix;
		offsets[0] = new Vector3(-4.7f, -16f, -27.2f);
		offsets[1] = new Vector3(-4f, -16.9f, -15.7f);
		offsets[2] = new Vector3(0f, 1.0f, -8.3f);
		offsets[3] = new Vector3(-5f,-16f,-31f);
		offsets[4] = new Vector3(-4.2f,-18.8f,-20.2f);
		offsets[5] = new Vector3(-4.4f,-19.5f,-15.7f);
		offsets[6] = new Vector3(-2.3f,-11.87f,-17.4f);
		offsets[7] = new Vector3(-4.6f,-17.4f,-24.4f);
		offsets[8] = new Vector3(-4f,-16.8f,-15.5f);
		offsets[9] = new Vector3(-0.23f,-2.87f,-13.1f);
		offsets[10] = new Vector3(-4.4f,-18.7f,-17.8f);
		offsets[11] = new Vector3(-4.7f,-16f,-32f);
		offsets[12] = new Vector3(-3.3f,-15f,-16f);
		offsets[13] = new Vector3(-1.4f,-6.8f,-14.4f);

		// The start intro lasts 3 s from here. Its EasingMove(3) tween ends after 2.85 s, so the
		// camera settles before the handover to ordinary.
		timeSaved = Time.time + 3f;

		lastState = CameraState.none;
		targetLocation = offsets[3];

	}

	void LateUpdate ()
	{

		// With isTest set, state handling and the Lerp are skipped and only movingLocation is
		// applied.
		if (!isTest)
		{

			cameraState = fakeState;

			if (!lastState.Equals (cameraState))
			{

				// Restarts the blend. previousLocation is set to the current camera location
				// below, so a fraction of 0 causes no visible jump.
				fracComplete = 0f;

				// The old tween is stopped first; otherwise it would keep calling Interpolate and
				// fight the new one.
				iTween.Stop (gameObject);

				switch (cameraState)
				{

				case CameraState.start:
					targetLocation = offsets[0];
					EasingMove(3f);
					break;

				case CameraState.startOver:

					// Snaps the translation back to the Awake values, so the intro move starts
					// from the same place as the first start.
					camMatrix[0,3] = 4.4f;
					camMatrix[1,3] = 19.4f;
					camMatrix[2,3] = -14f;

					targetLocation = offsets[0];
					timeSaved = Time.time + 3f;
					EasingMove(3f);

					break;

				case CameraState.ordinary:
					// Leaving charge uses a single ease-in move of 1 s instead of the default
					// ease-out move over moveDelay.
					if (!lastState.Equals(CameraState.charge))
					{
						targetLocation = offsets[0];
						EasingMove();
					}
					else
					{
						easingOut = false;
						targetLocation = offsets[0];
						EasingMove(1f);
						easingOut = true;
					}
					break;

				case CameraState.slowOrdinary:
					targetLocation = offsets[0];
					EasingMove(1.2f);
					break;

				case CameraState.eggZoomOut:
					targetLocation = offsets[0];
					EasingMove(2f);
					break;

				case CameraState.runningPerfectZoom:
					// The target is linear in the player's x and z offset from worldSpacePivot; y
					// is ignored. Example: a player at (2.5,0,-16) gives a zoom point of (5,0,-4),
					// xFrac 1 and zFrac 1, so the target is (-1.6,-15.1,-13.4).
					cameraZoomPoint = gameMgr.activePlayer.transform.position - worldSpacePivot;

					float xFrac = cameraZoomPoint.x / 5;
					float zFrac = cameraZoomPoint.z / -4;

					targetLocation = cameraSpacePivot + xBase * xFrac + zBase * zFrac;

					EasingMove();
					break;

				case CameraState.shootZoom:
					// No tween is started for shootZoom or shootReady, so fracComplete stays 0 and
					// the camera holds still until ZoomBeforeShoot moves it toward this target.
					float x = offsets[10].x + gameMgr.activePlayer.transform.position.x * 2f / 1.5f;
					targetLocation = new Vector3(x, offsets[10].y, offsets[10].z);
					break;

				case CameraState.playerShoot:
					targetLocation = offsets[2];
					ShootCam();
					break;

				case CameraState.ceremonyZoom1:
					targetLocation = offsets[4];
					timeSaved = Time.time + 1f;
					EasingMove();
					break;

				case CameraState.ceremonyZoom2:
					targetLocation = offsets[5];
					EasingMove(1.5f);
					break;

				case CameraState.charge:
					targetLocation = offsets[6];
					EasingMove(1f);
					break;

				case CameraState.playerKeeper:
					targetLocation = offsets[7];
					EasingMove(0.2f);
					break;

				case CameraState.enemyKeeperNormal:
					targetLocation = offsets[9];
					EasingMove(0.3f);
					break;

				case CameraState.touchZoom1:
					targetLocation = offsets[8] + new Vector3(gameMgr.activePlayer.runnerTf.position.x, 0f, 0f);
					EasingMove(0.06f);
					timeSaved = Time.time + 0.1f;
					// Location before the tap zoom, read before the new tween has moved anything.
					// touchZoom2 returns here.
					tempLocation = new Vector3(-camMatrix[0,3], -camMatrix[1,3], camMatrix[2,3]);
					break;

				case CameraState.touchZoomEgg:
					targetLocation = offsets[8] + new Vector3(gameMgr.activePlayer.runnerTf.position.x, 0f, 0f);
					EasingMove(0.06f);
					timeSaved = Time.time + 1.1f;
					// Set after EasingMove, so it affects the next move, normally the ordinary
					// move after the 1.1 s hold, which then eases in.
					easingOut = false;
					tempLocation = new Vector3(-camMatrix[0,3], -camMatrix[1,3], camMatrix[2,3]);
					break;

				case CameraState.touchZoom2:
					targetLocation = tempLocation;
					EasingMove(0.1f);
					break;

				case CameraState.playerShootPerfect:
					x = offsets[8].x + gameMgr.activePlayer.transform.position.x * 2.3f / 2.5f;
					targetLocation = new Vector3(x, offsets[8].y, offsets[8].z);
					ShootCam();
					break;

				case CameraState.shootReady:
					targetLocation = offsets[10];
					break;

				case CameraState.passZoomOut:
					targetLocation = offsets[11];
					EasingMove(0.75f);
					break;

				case CameraState.passZoomRevert:
					// Follows the loose ball's x with a small z offset. Setting easingOut to false
					// makes only this one move ease in.
					targetLocation = offsets[1] + new Vector3(gameMgr.vacantBall.transform.position.x, 0f, -0.3f);
					easingOut = false;
					EasingMove(0.75f);
					break;

				case CameraState.missLessZoom:
					targetLocation = offsets[12] + new Vector3(gameMgr.activePlayer.runnerTf.position.x, 0f, 0f);
					EasingMove(0.2f);
					break;

				case CameraState.enemyShoot:
					// enemyNumber is used 1-based here, so it must be at least 1. The per-frame
					// branch keeps updating this target while the ease-in-out tween runs.
					targetLocation = offsets[13] + new Vector3(gameMgr.enemies[gameMgr.enemyNumber-1].runnerTf.position.x, 0f, 0f);
					EasingInOutMove(1f);
					break;

				}

				// Read after the switch from the matrix as last written, so the blend starts at
				// the camera's current location.
				previousLocation.x = -camMatrix[0,3];
				previousLocation.y = -camMatrix[1,3];
				previousLocation.z = camMatrix[2,3];

			}

			switch (cameraState)
			{

			case CameraState.start:
				if (Time.time >= timeSaved)
				{
					// Pushes the deadline far away so this handover runs once.
					timeSaved = 99999f;
					fakeState = CameraState.ordinary;
					gameMgr.fakeState = gameMgr.initialState;
					gameMgr.isTimeFlowing = true;
				}
				break;

			case CameraState.startOver:
				if (Time.time >= timeSaved)
				{
					timeSaved = 99999f;
					fakeState = CameraState.ordinary;
					gameMgr.fakeState = overState;
					gameMgr.isTimeFlowing = true;
				}
				break;

			// These states follow the runner's x on every frame. Their entry starts no tween, so
			// fracComplete stays 0 unless something calls Interpolate, such as ZoomBeforeShoot.
			case CameraState.runningZoom:
				targetLocation = offsets[1] + new Vector3(gameMgr.activePlayer.runnerTf.position.x, 0f, 0f);
				break;

			case CameraState.runningLessZoom:
				targetLocation = offsets[1] + new Vector3(gameMgr.activePlayer.runnerTf.position.x, 0f, -5f);
				break;

			case CameraState.missZoom:
				targetLocation = offsets[1] + new Vector3(gameMgr.activePlayer.runnerTf.position.x, 0f, 0f);
				break;

			case CameraState.ceremonyZoom1:
				if (Time.time >= timeSaved)
				{
					timeSaved = 99999f;
					fakeState = CameraState.ceremonyZoom2;
				}
				break;

			case CameraState.touchZoom1:
				if (Time.time >= timeSaved)
				{
					timeSaved = 99999f;
					fakeState = CameraState.touchZoom2;
				}
				break;

			case CameraState.touchZoomEgg:
				if (Time.time >= timeSaved)
				{
					timeSaved = 99999f;
					fakeState = CameraState.ordinary;
				}
				break;

			case CameraState.shootReady:
				targetLocation = offsets[10] + new Vector3(gameMgr.activePlayer.runnerTf.position.x * 1.8f / 1.5f, 0f, 0f);
				break;

			case CameraState.enemyShoot:
					targetLocation = offsets[13] + new Vector3(gameMgr.enemies[gameMgr.enemyNumber-1].runnerTf.position.x, 0f, 0f);
			break;

			}
			
			// Example: a fracComplete of 0.5 puts the camera halfway between the two locations,
			// and 1 puts it on the target.
			movingLocation = Vector3.Lerp(previousLocation, targetLocation, fracComplete);

		}

		// Inverse of the mapping in Start. It also runs in test mode.
		camMatrix[0,3] = -movingLocation.x;
		camMatrix[1,3] = -movingLocation.y;
		camMatrix[2,3] = movingLocation.z;

		Camera.main.worldToCameraMatrix = camMatrix;

		// Read back so that worldMatrix matches the matrix just applied.
		worldMatrix = Camera.main.cameraToWorldMatrix;

		// Recorded in test mode too, where cameraState is not updated.
		lastState = cameraState;

	}

	/// <summary>
	/// onupdate target for every tween in this class. iTween calls it by name with each tweened
	/// value.
	/// </summary>
	public void Interpolate (float value)
	{

		fracComplete = value;

	}

	private void NormalMove ()
	{
		NormalMove(moveDelay);
	}

	/// <summary>
	/// Linear form of the tween, shortened to 95% of the given time like the others. It ignores
	/// easingOut.
	/// </summary>
	private void NormalMove (float time)
	{
		iTween.ValueTo(gameObject,
		               iTween.Hash("name", "camera",
		            "time", time * 0.95d,
		            "from", fracComplete,
		            "to", 1,
		            "easetype", iTween.EaseType.linear,
		            "onupdate", "Interpolate"));	
	}

	private void ShootCam ()
	{
		iTween.ValueTo(gameObject,
		               iTween.Hash("name", "camera",
		            "time", shootDelay * 0.95d,
		            "from", fracComplete,
		            "to", 1,
		            "easetype", iTween.EaseType.easeOutQuad,
		            "onupdate", "Interpolate"));	
	}

	private void EasingMove ()
	{
		EasingMove(moveDelay);
	}

	private void EasingInOutMove (float time)
	{
		iTween.ValueTo(gameObject,
		               iTween.Hash("name", "camera",
		            "time", time * 0.95f,
		            "from", fracComplete,
		            "to", 1,
		            "easetype", iTween.EaseType.easeInOutQuad,
		            "onupdate", "Interpolate"));	
	}

	/// <summary>
	/// Runs for 95% of the given time (1 s becomes 0.95 s), so it ends before timers set to the
	/// full time. easingOut selects ease-out (fast start) or ease-in (slow start).
	/// </summary>
	private void EasingMove (float time)
	{
		if (easingOut)
		{
			iTween.ValueTo(gameObject,
			               iTween.Hash("name", "camera",
			            "time", time * 0.95f,
			            "from", fracComplete,
			            "to", 1,
			            "easetype", iTween.EaseType.easeOutQuad,
			            "onupdate", "Interpolate"));	
		}
		else
		{
			iTween.ValueTo(gameObject,
			               iTween.Hash("name", "camera",
			            "time", time * 0.95f,
			            "from", fracComplete,
			            "to", 1,
			            "easetype", iTween.EaseType.easeInQuad,
			            "onupdate", "Interpolate"));	
		}
			// Reset after every call, so a false easingOut applies to one move only.
			easingOut = true;
	}

	/// <summary>
	/// Moves fracComplete from its current value to frac over 0.1 s; a frac of 0.5 places the
	/// camera halfway to targetLocation. It does not stop a running tween first.
	/// </summary>
	public void ZoomBeforeShoot (float frac)
	{
		iTween.ValueTo(gameObject,
		               iTween.Hash("name", "camera",
		            "time", 0.1f,
		            "from", fracComplete,
		            "to", frac,
		            "easetype", iTween.EaseType.easeOutQuad,
		            "onupdate", "Interpolate"));	
	}




}
