/*
 * Controls a character model used for display. It caches its animator, transform and ball child in
 * Awake. It toggles two running flags on the animator and can ease the animation speed over time
 * with LeanTween. It also swaps the shoe models under two foot anchors for prefabs loaded from
 * Resources. The speed and running methods rely on the animator cached in Awake, so they must not
 * be called before it runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class FakePlayer : MonoBehaviour
{
    public GameObject runner;
    public Animator runnerAnim;
    public Transform runnerTf;
    public GameObject ball;

    private float timeSaved;

    [SerializeField]
    private Transform shoesLeftFoot;
    [SerializeField]
    private Transform shoesRightFoot;

    private Vector3 shoesLeftFootPos;
    private Vector3 shoesRightFootPos;
    private Vector3 shoesFootScale;

    public static Dictionary<string, Vector3> positions;
    private PreparationMgr prepMgr;
    private Renderer[] renderers;

    [SerializeField]
    private Renderer body;
    [SerializeField]
    private Renderer face;
    [SerializeField]
    private Renderer expression;
    [SerializeField]
    private Renderer foot;
    [SerializeField]
    private Renderer hair;
    [SerializeField]
    private Renderer hand;
    [SerializeField]
    private Renderer leg;
    [SerializeField]
    private Renderer backNumber;
    [SerializeField]
    private Renderer lArm;
    [SerializeField]
    private Renderer rArm;
    [SerializeField]
    private Renderer ear;

    private Material bodyMat;
    private Material skinMat;
    private Material expressionMat;
    private Material footMat;
    private Material hairMat;
    private Material legMat;
    private Material backNumberMat;
    private Material armMat;

    private bool shoot;

    private void Awake()
    {
        runner = gameObject;
        runnerAnim = GetComponent<Animator>();
        runnerTf = GetComponent<Transform>();
        // Looks up the ball by the nested path Main_01/Ball_01, so a missing child throws here.
        ball = transform.Find("Main_01").Find("Ball_01").gameObject;
        // Sorting order 1 draws the ball's first renderer above renderers left at the default
        // order 0.
        transform.Find("Main_01").Find("Ball_01").GetComponentInChildren<Renderer>().sortingOrder = 1;

        // An object tagged PREPMGR must already exist when Awake runs, or this line throws.
        prepMgr = GameObject.FindWithTag("PREPMGR").GetComponent<PreparationMgr>();

        shoesLeftFootPos = new Vector3(-0.089f, 0.04f, 0.079f);
        shoesRightFootPos = new Vector3(0.089f, 0.04f, 0.079f);
        shoesFootScale = new Vector3(0.15f, 0.15f, 0.15f);
    }

    private void Start()
    {
        renderers = GetComponentsInChildren<Renderer>();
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
        // Eases from the current speed to the target over 95% of the given time, so time 2
        // finishes in 1.9 s. An earlier tween on this object is not cancelled, so two calls can
        // overlap.
        LeanTween.value(gameObject, (value) =>
        {
            SetAnimSpeed(value);
        }, runnerAnim.speed, coefficient, time * 0.95f)
        .setEaseLinear();
    }

    // Fake Player를 조종합니다.
    // 달리기 유무: runOrNot
    // 빠르게 달리기 유무: fastOrNot
    public void RunControl(bool runOrNot, bool fastOrNot)
    {
        // Both flags are written on every call, so passing false clears a flag set earlier.
        if (runOrNot)
            runnerAnim.SetBool("IsRunning", true);
        else
            runnerAnim.SetBool("IsRunning", false);


        if (fastOrNot)
            runnerAnim.SetBool("RunningFast", true);
        else
            runnerAnim.SetBool("RunningFast", false);
    }

    // 신발 종류를 교체합니다.
    public void ChangeShoes(string shoeName)
    {
        // Destroy takes effect at the end of the frame, and only the first child of each anchor is
        // removed.
        if (shoesLeftFoot.childCount > 0)
            Destroy(shoesLeftFoot.GetChild(0).gameObject);
        if (shoesRightFoot.childCount > 0)
            Destroy(shoesRightFoot.GetChild(0).gameObject);

        // A wrong shoe name makes Load return null and Instantiate throw.
        GameObject leftShoes = Instantiate(Resources.Load<GameObject>("Store/Products/Shoes/" + shoeName));
        GameObject rightShoes = Instantiate(leftShoes);

        // The local rotation, position and scale set below overwrite whatever SetParent kept from
        // world space.
        leftShoes.transform.SetParent(shoesLeftFoot);
        rightShoes.transform.SetParent(shoesRightFoot);

        Transform leftShoesTf = leftShoes.transform;
        Transform rightShoesTf = rightShoes.transform;
        leftShoesTf.localEulerAngles = new Vector3(180, -90f, -90f);
        rightShoesTf.localEulerAngles = new Vector3(180, -90f, -90f);
        leftShoesTf.localPosition = new Vector3(-0.2f, 0f, 0f);
        rightShoesTf.localPosition = new Vector3(-0.2f, 0f, 0f);

        leftShoesTf.localScale = new Vector3(0.19f, 0.19f, 0.19f);
        rightShoesTf.localScale = new Vector3(0.19f, 0.19f, 0.19f);
        GetComponent<Animator>().enabled = true;
    }
}
