/*
 * Drives a display character's Animator and swaps the models it wears or holds. Awake caches the
 * Animator and Transform, and Start then sets the character running at speed 0.7. Callers can show
 * or hide the object, change animation speed at once or by tween, and set the IsRunning and
 * RunningFast parameters. ChangeShoes fills both foot anchors with one shoe model loaded from
 * Resources. SetBall fills the ball anchor with a model and scale picked by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class DummyPlayer : MonoBehaviour
{
    public GameObject runner;
    public Animator runnerAnim;
    public Transform runnerTf;

    public GameObject ball;

    private float timeSaved;

    #region Shoes

    [SerializeField] private Transform shoesLeftFoot = null;
    [SerializeField] private Transform shoesRightFoot = null;

    private Vector3 shoesLeftFootPos;
    private Vector3 shoesRightFootPos;

    private Vector3 shoesFootScale;

    #endregion

    public static Dictionary<string, Vector3> positions;

    #region Part for change

    private PreparationMgr prepMgr;
    private Renderer[] renderers;

    [SerializeField] private Renderer body = null;
    [SerializeField] private Renderer face = null;
    [SerializeField] private Renderer expression = null;
    [SerializeField] private Renderer foot = null;
    [SerializeField] private Renderer hair = null;
    [SerializeField] private Renderer hand = null;
    [SerializeField] private Renderer leg = null;
    [SerializeField] private Renderer backNumber = null;
    [SerializeField] private Renderer lArm = null;
    [SerializeField] private Renderer rArm = null;
    [SerializeField] private Renderer ear = null;

    private Material bodyMat, skinMat, expressionMat, footMat, hairMat, legMat, backNumberMat, armMat;

    #endregion

    bool shoot;

    void Awake()
    {
        runner = gameObject;
        runnerAnim = GetComponent<Animator>();
        runnerTf = GetComponent<Transform>();

        shoesLeftFootPos = new Vector3(-0.089f, 0.04f, 0.079f);
        shoesRightFootPos = new Vector3(0.089f, 0.04f, 0.079f);
        shoesFootScale = new Vector3(0.15f, 0.15f, 0.15f);
    }

    void Start()
    {
        renderers = GetComponentsInChildren<Renderer>();
        SetAnimSpeed(0.7f);
        RunControl(true, false);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetAnimSpeed(float coefficient)
    {
        runnerAnim.speed = coefficient;
    }

    public void SetAnimSpeed(float coefficient, float time)
    {
        // Tweens linearly from the current speed to coefficient over 95% of time, calling
        // SetAnimSpeed on each update; for example, time 2 gives 1.9 seconds.
        LeanTween.value(gameObject, (float value) =>
        {
            SetAnimSpeed(value);
        }, runnerAnim.speed, coefficient, time * 0.95f).setEase(LeanTweenType.linear);
    }

    public void RunControl(bool runOrNot, bool fastOrNot)
    {
        // The two parameters are set independently; Start's call RunControl(true, false) gives
        // IsRunning true and RunningFast false.
        if (runOrNot == true)
        {
            runnerAnim.SetBool("IsRunning", true);
        }
        else
        {
            runnerAnim.SetBool("IsRunning", false);
        }

        if (fastOrNot == true)
        {
            runnerAnim.SetBool("RunningFast", true);
        }
        else
        {
            runnerAnim.SetBool("RunningFast", false);
        }
    }

    public void ChangeShoes(string shoeName)
    {
        #region 첫문장

        // The Animator is enabled and frozen at speed 0 while the shoes are swapped, and the saved
        // speed is restored at the end.
        GetComponent<Animator>().enabled = true;
        float speed = GetComponent<Animator>().speed;
        GetComponent<Animator>().speed = 0;

        if (shoesLeftFoot.childCount > 0)
        {
            // Only the first child of each foot is removed, and Destroy takes effect at the end of
            // the frame.
            Destroy(shoesLeftFoot.GetChild(0).gameObject);
        }
        if (shoesRightFoot.childCount > 0)
        {
            Destroy(shoesRightFoot.GetChild(0).gameObject);
        }

        #endregion

        #region 새신발

        GameObject shoesL, shoesR;
        // The right shoe is a copy of the instantiated left shoe, so both feet get the same model;
        // if no prefab matches shoeName, Load returns null and Instantiate fails.
        shoesL = Instantiate(Resources.Load<GameObject>("Store/Products/Shoes/" + shoeName));
        shoesR = Instantiate(shoesL);

        // The pose set after parenting overrides whatever SetParent kept, so each shoe ends at
        // fixed local values relative to its foot anchor.
        shoesL.transform.SetParent(shoesLeftFoot);
        shoesR.transform.SetParent(shoesRightFoot);

        Transform tfshoesL = shoesL.transform;
        Transform tfshoesR = shoesR.transform;

        tfshoesL.localEulerAngles = new Vector3(180, -90, -90);
        tfshoesR.localEulerAngles = new Vector3(180, -90, -90);

        tfshoesL.localPosition = new Vector3(-0.2f, 0f, 0f);
        tfshoesR.localPosition = new Vector3(-0.2f, 0f, 0f);

        tfshoesL.localScale = new Vector3(0.19f, 0.19f, 0.19f);
        tfshoesR.localScale = new Vector3(0.19f, 0.19f, 0.19f);

        GetComponent<Animator>().speed = speed;

        #endregion
    }

    public void SetBall(int index)
    {
        if (ball.transform.childCount > 0)
        {
            Destroy(ball.transform.GetChild(0).gameObject);
        }

        // ballModels and ballScales are read with the same index, so index must be valid in both.
        var prefAccess = Singleton<SoundMgr>.GetInstance.objMgr;

        var  newBall = Instantiate(prefAccess.ballModels[index]);
        newBall.transform.SetParent(ball.transform);
        newBall.transform.localPosition = Vector3.zero;
        newBall.transform.localEulerAngles = Vector3.zero;
        // The scale is uniform; a ballScales entry of 0.5 gives (0.5, 0.5, 0.5).
        newBall.transform.localScale = Vector3.one * prefAccess.ballScales[index];
    }
}
