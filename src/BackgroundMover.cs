/*
 * Simulates running by moving the scenery. While moveByVelocity is set, objects parented under
 * holdingObj move backward along z by velocity each frame. Initialize2 detaches everything and
 * reattaches only the ground and audience. EaseVelocity tweens velocity through SetVelocity using
 * LeanTween. PlayerPostMove stops the movement and can attach the player's goal and keeper.
 */
using UnityEngine;

using System.Collections.Generic;

public class BackgroundMover : MonoBehaviour {
    public List<Transform> holder = new List<Transform>();
    public GameMgr gameMgr;
    public Transform holdingObj;
    public Transform audience;
    public Transform ground;
    public Transform enemyPost;
    public Transform playerPost;
    public Transform enemyKeeper;
    public Transform playerKeeper;
    public Transform[] players = new Transform[11];
    public Transform[] enemies = new Transform[11];
    public Transform activePlayer;
    public Transform activeEnemy;
    public Transform dyingPlayer;
    public bool moveByVelocity = false;
    public float velocity = 0.0f;

    void Start() {
        // holdingObj is this transform, so Update moves this object with all its children.
        moveByVelocity = true;
        holdingObj = transform;
        Add(audience);
        Add(ground);
    }

    public void Initialize() {
        Initialize2(true);
    }

    public void Initialize2(bool moveBy) {
        // DetachChildren unparents every child, so anything added earlier, such as posts or
        // keepers, stays where it is in the world.
        holdingObj.DetachChildren();
        moveByVelocity = moveBy;
        Add(ground);
        Add(audience);

        //for moving into control of postition and rotation manually)
        if(gameMgr.fakeState.Equals(GameMgr.GameState.shootDef))
        {
            StartCoroutine(gameMgr.node.NodeAppear());
            gameMgr.gameCam.fakeState = CamMgr.CameraState.runningZoom;
        }
    }

    /// <summary>
    /// Translate works in local space. For example, velocity 10 at 0.02 s per frame moves the group
    /// 0.2 units toward negative z.
    /// </summary>
    void Update() {
        if (moveByVelocity)
            holdingObj.Translate(new Vector3(0.0f, 0.0f, -velocity * Time.deltaTime));
    }

    public void SetVelocity(float value) {
        velocity = value;
    }

    public void Add(Transform tf) {
        tf.SetParent(holdingObj);
    }

    public void Remove(Transform tf) {
        tf.SetParent(null);
    }

    public void EaseVelocity(float time, float newVelocity, LeanTweenType easeType) {
        LeanTween.value(gameObject, SetVelocity, velocity, newVelocity, time).setEase(easeType);
    }

    /// <summary>
    /// Stops velocity movement. When shoot is true, the player's goal and keeper become children,
    /// so later moves of holdingObj carry them along.
    /// </summary>
    public void PlayerPostMove(float distance, float speed, bool shoot) {
        moveByVelocity = false;
        if (shoot)
        {
            Add(playerPost);
            Add(playerKeeper);
        }
    }
}
