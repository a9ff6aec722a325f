/*
 * Builds and runs one moving target made of three zones along z: Awake creates a central perfect
 * zone and two flanking good zones as child sprites, each with its own material, and also creates
 * an approach AudioSource registered with SoundMgr. The Initialize overloads and CopyTarget size
 * the zones from the perfect-to-good ratio and the width, place the target on the z axis and
 * re-arm its sound. Update moves the target toward negative z once started, fades the zones in by
 * position while in the normal state, and plays the approach sound once after a velocity-based
 * boundary is crossed. CopyTargetAppear shows a result on this target, recolors or blinks a zone,
 * places the effects and switches to the activated state. In that state Update fades the zones out
 * and then calls Initialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 using UnityEngine.UI;


public class Target : MonoBehaviour
{
    // perfect zone and good zone
    private GameObject target;
    public Target nextTarget;

    /// <summary>
    /// These are created in Awake, not assigned in the inspector; every Initialize overload,
    /// CopyTarget and AdjustWidth dereferences them, so none of these can run before Awake.
    /// </summary>
    private GameObject perfectZone;
    private GameObject goodZone1;
    private GameObject goodZone2;

    public TargetState targetState;
    public enum TargetState
    {
        normal = 0,
        activated = 1
    }

    private Sprite targetSprite;
    /// <summary>
    /// At rest, index 1 colors the perfect zone and index 0 the good zones; on a miss, 3 and 2 are
    /// used instead.
    /// </summary>
    private Color32[] targetColors;
    /// <summary>
    /// Only index 2 is read, for the effect renderers on a miss.
    /// </summary>
    private Color32[] effectColors;
    private Color32 successColor;
    private Color32 failColor;

    [Header("Difficulty Level")]
    [Tooltip("사용되는 각 영역의 비율 조절")]
    public float perfect;
    [Tooltip("사용되는 각 영역의 비율 조절")]
    public float good;
    [Tooltip("사용되는 각 영역의 비율 조절")]
    public float width = 0f;

    public float zPosition = 0f;

    public int number = 0;

    public bool activated = false;

    public float total = 0;

    /// <summary>
    /// Lets the approach sound play once per pass: Update clears it when playing, and both
    /// Initialize overloads set it again.
    /// </summary>
    bool canPlaySound;

    /// <summary>
    /// Only the ratio of perfect to good matters, since these rates always sum to 1: perfect 3 and
    /// good 1 give 0.75 and 0.25.
    /// </summary>
    private float pfRate;
    private float gRate;

    /// <summary>
    /// Speed toward negative z in units per second; it also sets the respawn distance in
    /// Initialize() and the sound boundary in Update.
    /// </summary>
    public float velocity;
    public float viewThreshold;

    /// <summary>
    /// Update moves the target only while this is true; both Initialize overloads clear it, so
    /// movement waits for it to be set again.
    /// </summary>
    public bool started = false;

    // Just for algorithm
    public WhereAmI whereAmI;
    public enum WhereAmI
    {
        inArea = 0,
        outArea = 1
    }
    /// <summary>
    /// Time at which the post-result fade ends, set to Time.time + 0.5 in CopyTargetAppear.
    /// </summary>
    public float timeSaved = 0f;

    Material pMat;
    Material gMat1;
    Material gMat2;
    Material glowMat;
    Renderer[] effectRenderers = new Renderer[4];

    public bool isShootTarget = false;

    private Transform effects; 

    public AudioSource approachSource;

    public bool isFake;

    // Reset from pool.

    public void Initialize(float pf, float g, float w, float velo, float zPos)
    {
        // Stores the difficulty inputs, places the target at z = zPos with x and y at zero, and
        // rebuilds the zones.
        perfect = pf;
        good = g;
        zPosition = zPos;

        transform.position = new Vector3(0, 0, zPosition);
        started = false;
        velocity = velo;

        // Varies the length by up to 10% either way: w = 2 gives a width between 1.8 and 2.2.
        width = UnityEngine.Random.Range(0.9f, 1.1f) * w;

        total = perfect + good;

        // If perfect and good are both 0, total is 0 and both rates become NaN, which then carries
        // into every zone scale and position.
        pfRate = perfect / total;
        gRate = good / total;

        // Perfect gets pfRate of the width and each good zone half of gRate, so the three lengths
        // add up to width.
        perfectZone.transform.localScale = new Vector3(1f, pfRate * width, 1f);
        goodZone1.transform.localScale = new Vector3(1f, gRate * width / 2, 1f);
        goodZone2.transform.localScale = new Vector3(1f, gRate * width / 2, 1f);

        perfectZone.transform.localPosition = new Vector3(0f, 0f, 0f);
        // Each good zone's center is half the perfect length plus half a good length away, so it
        // meets the end of the perfect zone. For perfect 3, good 1 and width 2, the perfect zone
        // spans -0.75 to 0.75, and the 0.25-long good zones are centered at ±0.875.
        goodZone1.transform.localPosition = new Vector3(0, 0, (pfRate / 2f+ gRate/4) * width);
        goodZone2.transform.localPosition = new Vector3(0, 0, -(pfRate / 2f+ gRate/4) * width);

        canPlaySound = true;
    }

    public void Initialize()
    {
        // Respawns at z = velocity * 10, which at that speed takes ten seconds to travel back to z
        // = 0; velocity 3 puts it at z = 30.
        Initialize(velocity * 10f);
    }


    public void Initialize(float newPosition)
    {
        // Redraws the zones from the stored width and rates, undoing any AdjustWidth, then re-arms
        // the sound and stops movement; targetState is left as it is.
        transform.position = new Vector3(0, 0, newPosition);

        perfectZone.transform.localScale = new Vector3(1f, pfRate * width, 1f);
        goodZone1.transform.localScale = new Vector3(1f, gRate * width / 2, 1f);
        goodZone2.transform.localScale = new Vector3(1f, gRate * width / 2, 1f);

        perfectZone.transform.localPosition = new Vector3(0f, 0f, 0f);
        goodZone1.transform.localPosition = new Vector3(0, 0, (pfRate / 2f + gRate / 4) * width);
        goodZone2.transform.localPosition = new Vector3(0, 0, -(pfRate / 2f + gRate / 4) * width); 

        canPlaySound = true;
        started = false;
    }




    private void Awake()
    {
        // The normal state makes Update apply its position-based fade until a result is shown.
        targetState = TargetState.normal;
        target = gameObject;

        activated = true;

        // These rates use the inspector values of perfect and good; width still defaults to 0
        // here.
        total = perfect + good;

        pfRate = perfect / total;
        gRate = good / total;

        targetSprite = Resources.Load<Sprite>("Target/zzzz");
        effects = transform.Find("targetEffects");
        // The result branches in CopyTargetAppear index the first four renderers, so the effects
        // child needs at least four renderers. They are collected before it is hidden, since a
        // hidden object's renderers are not found.
        effectRenderers = effects.GetComponentsInChildren<Renderer>();
        effects.gameObject.SetActive(false);


        targetColors = new Color32[]{
            new Color32(0x8A, 0xFF, 0x00,0xFF),
            new Color32(0x5F, 0xBF, 0x31, 0xFF),
            new Color32(0xFF, 0x79, 0x00, 0xFF),
            new Color32(0xFF, 0xC3, 0x00, 0xFF)
        };

        effectColors = new Color32[]{
            new Color32(0x8A, 0xFF, 0x00,0xFF),
            new Color32(0x5F, 0xBF, 0x31,0xFF),
            new Color32(0xFF, 0x79, 0x00,0xFF),
            new Color32(0xFF, 0xC3, 0x00,0xFF)
        };

        successColor = new Color32(0x00, 0xF2, 0xFF, 0xFF);


        // The zones are parented to this object, so they move with it when Update translates the
        // target.
        perfectZone = new GameObject("perfect");
        goodZone1 = new GameObject("good1");
        goodZone2 = new GameObject("good2");

        perfectZone.AddComponent<SpriteRenderer>().sprite = targetSprite;
        goodZone1.AddComponent<SpriteRenderer>().sprite = targetSprite;
        goodZone2.AddComponent<SpriteRenderer>().sprite = targetSprite;

        // Renderer.material gives each renderer its own material instance, so color changes reach
        // only this target's zones.
        pMat = perfectZone.GetComponent<Renderer>().material;
        gMat1 = goodZone1.GetComponent<Renderer>().material;
        gMat2 = goodZone2.GetComponent<Renderer>().material;

        perfectZone.GetComponent<Renderer>().sortingOrder = -2;
        goodZone1.GetComponent<Renderer>().sortingOrder = -2;
        goodZone2.GetComponent<Renderer>().sortingOrder = -2;

        perfectZone.transform.SetParent(target.transform);
        goodZone1.transform.SetParent(target.transform);
        goodZone2.transform.SetParent(target.transform);
        pMat.SetFloat("_Mode", 2);
        gMat1.SetFloat("_Mode", 2);
        gMat2.SetFloat("_Mode", 2);

        pMat.SetColor("_Color", targetColors[1]);
        gMat1.SetColor("_Color", targetColors[0]);
        gMat2.SetColor("_Color", targetColors[0]);

        // Both zones start fully transparent; Update sets the real alpha each frame.
        var mPColor = pMat.color;
        var mGlowColor = gMat1.color;
        mPColor.a = 0;
        mGlowColor.a = 0;

        pMat.SetColor("_Color", mPColor);
        gMat1.SetColor("_Color", mGlowColor);
        gMat2.SetColor("_Color", mGlowColor);

        pMat.shader = Shader.Find("Transparent/Diffuse");
        gMat1.shader = Shader.Find("Transparent/Diffuse");
        gMat2.shader = Shader.Find("Transparent/Diffuse");

        perfectZone.transform.localScale = new Vector3(1f, pfRate * width, 1f);
        // The 90° rotation about x turns each sprite's local y axis, which the scale sets, onto z,
        // where the zones are spaced.
        perfectZone.transform.eulerAngles = new Vector3(90, 0, 0);
        goodZone1.transform.localScale = new Vector3(1f, gRate * width / 2, 1f);
        goodZone1.transform.eulerAngles = new Vector3(90, 0, 0);
        goodZone2.transform.localScale = new Vector3(1f, gRate * width / 2, 1f);
        goodZone2.transform.eulerAngles = new Vector3(90, 0, 0);

        perfectZone.transform.localPosition = new Vector3(0f, 0f, 0f);
        goodZone1.transform.localPosition = new Vector3(0, 0, (pfRate / 2f + gRate / 4) * width);
        goodZone2.transform.localPosition = new Vector3(0, 0, -(pfRate / 2f + gRate / 4) * width);

        perfectZone.layer = 8;
        goodZone1.layer = 8;
        goodZone2.layer = 8;

        whereAmI = WhereAmI.outArea;

        // Each target instantiates its own approach source from SoundMgr's prefab, mutes it by the
        // saved SFX setting and adds it to SoundMgr.targetSources, so SoundMgr and PlayerData must
        // exist before any Target awakes.
        approachSource = GameObject.Instantiate(SoundMgr.GetInstance.targetPrefab).GetComponent<AudioSource>();
        approachSource.mute = !Singleton<PlayerData>.GetInstance.currentData.sfxSetting;
        SoundMgr.GetInstance.targetSources.Add(approachSource);
    }


    // Copy target
    public void CopyTarget(Target tar)
    {
        // Copies another target's ratios, width, shoot flag and speed, but not its position,
        // number or state; the final Initialize() call places it at z = velocity * 10 using the
        // copied velocity.
        transform.position = new Vector3(0, 0, 0);
        this.perfect = tar.perfect;
        this.good =tar.good;
        this.pfRate = tar.pfRate;
        this.gRate = tar.gRate;
        this.width = tar.width;
        this.isShootTarget = tar.isShootTarget;
        this.velocity = tar.velocity;

        perfectZone.transform.localScale = new Vector3(1f, this.pfRate * width, 1f);
        goodZone1.transform.localScale = new Vector3(1f, this.gRate * width / 2, 1f);
        goodZone2.transform.localScale = new Vector3(1f, this.gRate * width / 2, 1f);

        perfectZone.transform.localPosition = new Vector3(0f, 0f, 0f);
        goodZone1.transform.localPosition = new Vector3(0, 0, (pfRate / 2 + gRate / 4) * width);
        goodZone2.transform.localPosition = new Vector3(0, 0, -(pfRate / 2 + gRate / 4) * width);

        Initialize();
    }


    // after target hitted
    public void CopyTargetAppear(int result, Target tar, float xPos = 0)
    {

        // The first Text under this object is the result label. It is moved to xPos with the
        // target's current y and z before the target jumps to tar's position. Result -1 is a miss,
        // 0 and 2 are good on either side, and 1 is perfect; any other value skips coloring and
        // the label but still moves, activates and animates the target.
        var temp = GetComponentInChildren<Text>();
        temp.transform.position = new Vector3(xPos, transform.position.y, transform.position.z);

        // Fail
        if (result == -1)
        {
            // gMat2 is not set here; while activated, Update copies gMat1's color into gMat2 each
            // frame.
            pMat.SetColor("_Color", targetColors[3]);
            gMat1.SetColor("_Color", targetColors[2]);

            goodZone1.SetActive(true);
            perfectZone.SetActive(true);
            goodZone2.SetActive(true);

            effects.localPosition = perfectZone.transform.localPosition;
            effects.localScale = new Vector3(1, 1, 1);

            temp.text = LocalizationData.GetInstance.gametextTable["misstarget"];

            for (int i = 0; i < 4; i++)
            {
                effectRenderers[i].material.SetColor("_Color", effectColors[2]);
            }
        }
        // Good
        else if (result == 0)
        {
            pMat.SetColor("_Color", targetColors[1]);
            // Blinks the good zone while the perfect zone keeps its rest color.
            StartCoroutine(TargetRegisterBlinking(gMat1));

            goodZone1.SetActive(true);
            perfectZone.SetActive(true);
            goodZone2.SetActive(true);

            // Shoot targets center the effects on the perfect zone at unit scale; the others place
            // them on goodZone1, on the positive z side.
            if(isShootTarget)
            {
                effects.localPosition = perfectZone.transform.localPosition;
                effects.localScale = new Vector3(1, 1, 1);

                goodZone2.SetActive(true);
            }
            else
            {
                effects.localPosition = goodZone1.transform.localPosition;
                // Swaps the y and z of the perfect zone's scale, so its length moves onto z: (1,
                // 1.5, 1) becomes (1, 1, 1.5).
                effects.localScale = new Vector3(perfectZone.transform.localScale.x, perfectZone.transform.localScale.z, perfectZone.transform.localScale.y);
            }
        
            temp.text = LocalizationData.GetInstance.gametextTable["goodtarget"];

            for (int i = 0; i < 4; i++)
            {
                effectRenderers[i].material.SetColor("_Color", Color.white);
            }

        }
        // Perfect
        else if (result == 1)
        {
            StartCoroutine(TargetRegisterBlinking(pMat));
            gMat1.SetColor("_Color", targetColors[0]);

            goodZone1.SetActive(true);
            perfectZone.SetActive(true);
            goodZone2.SetActive(true);

            effects.localPosition = perfectZone.transform.localPosition;
            effects.localScale = new Vector3(perfectZone.transform.localScale.x, perfectZone.transform.localScale.z, perfectZone.transform.localScale.y);

            for (int i = 0; i < 4; i++)
            {
                effectRenderers[i].material.SetColor("_Color", Color.white);
            }

            temp.text = LocalizationData.GetInstance.gametextTable["perfecttarget"];
        }
        // Good
        else if (result == 2)
        {
            // Same as result 0 but mirrored: non-shoot targets place the effects on goodZone2, at
            // negative z.
            pMat.SetColor("_Color", targetColors[1]);
            StartCoroutine(TargetRegisterBlinking(gMat1));

            goodZone1.SetActive(true);
            perfectZone.SetActive(true);
            goodZone2.SetActive(true);

            if (isShootTarget)
            {
                effects.localPosition = perfectZone.transform.localPosition;
                effects.localScale = new Vector3(1, 1, 1);

                goodZone1.SetActive(true);
            }
            else
            {
                effects.localPosition = goodZone2.transform.localPosition;
                effects.localScale = new Vector3(perfectZone.transform.localScale.x, perfectZone.transform.localScale.z, perfectZone.transform.localScale.y);
            }

            temp.text = LocalizationData.GetInstance.gametextTable["goodtarget"];



            for (int i = 0; i < 4; i++)
            {
                effectRenderers[i].material.SetColor("_Color", Color.white);
            }
        }




        // Takes the hit target's position and then enters the activated state, so Update fades it
        // from timeSaved.
        transform.position = tar.transform.position;

        targetState = TargetState.activated;
        GetComponent<Animator>().SetTrigger("Good");
        // Lerp clamps its factor, and the divisor is 0.3 s, so alpha stays 1 for the first 0.2 s
        // and then falls to 0. At 0.35 s after the call, alpha is (0.5 - 0.35) / 0.3 = 0.5.
        timeSaved = Time.time + 0.5f;

    }

    private IEnumerator TargetRegisterBlinking(Material mat)
    {
        // Runs eight cycles of 0.05 s success color and 0.05 s white, 0.8 s in all. It keeps the
        // material's current alpha so Update's fade goes on, and its realtime waits ignore
        // Time.timeScale.
        for (int i = 0; i < 8; i++)
        {
            // Alpha 0 to 1 is scaled to a byte from 0 to 255 for Color32.
            mat.SetColor("_Color", new Color32(successColor.r, successColor.g, successColor.b, (byte)(mat.color.a * 0xFF)));
            yield return new WaitForSecondsRealtime(0.05f);
            mat.SetColor("_Color", new Color(1, 1, 1, mat.color.a));
            yield return new WaitForSecondsRealtime(0.05f);
        }

    }

    public void AdjustWidth(float newWidth)
    {
        // Redraws the zones for newWidth without storing it, so the next Initialize or CopyTarget
        // restores the stored width; the perfect zone stays centered.
        perfectZone.transform.localScale = new Vector3(1f, pfRate * newWidth, 1f);
        goodZone1.transform.localScale = new Vector3(1f, gRate * newWidth / 2, 1f);
        goodZone2.transform.localScale = new Vector3(1f, gRate * newWidth / 2, 1f);

        goodZone1.transform.localPosition = new Vector3(0, 0, (pfRate / 2 + gRate / 4) * newWidth);
        goodZone2.transform.localPosition = new Vector3(0, 0, -(pfRate / 2 + gRate / 4) * newWidth);
    }

    // Update is called once per frame
    void Update()
    {

        // Translate defaults to local space, so the target moves along its own negative z by
        // velocity units per second.
        if (started)
            transform.Translate(new Vector3(0, 0, -velocity * Time.deltaTime));

        //alpha control

        if (targetState.Equals(TargetState.normal))
        {
            // Alpha is clamp((-2 - z) / 5, 0, 1): z = -4.5 gives 0.5, z = -7 or less gives full
            // opacity, and above -2 the zones are hidden.
            if (transform.position.z <= -2)
            {
                var targetVal = Mathf.Clamp((-2 - transform.position.z) / 5, 0, 1);
                var temp = pMat.color;
                var temp2 = gMat1.color;
                temp.a = targetVal;
                temp2.a = targetVal;
                pMat.SetColor("_Color", temp);
                gMat1.SetColor("_Color", temp2);
                gMat2.SetColor("_Color", temp2);
            }
            else
            {
                pMat.SetColor("_Color", new Color(pMat.color.r, pMat.color.g, pMat.color.b, 0));
                gMat1.SetColor("_Color", new Color(gMat1.color.r, gMat1.color.g, gMat1.color.b, 0));
                gMat2.SetColor("_Color", new Color(gMat1.color.r, gMat1.color.g, gMat1.color.b, 0));
            }
        }
        else if (targetState.Equals(TargetState.activated))
        {
            if (timeSaved >= Time.time)
            {
                var tempColor = pMat.color;
                var tempColor2 = gMat1.color;
                var targetValue = Mathf.Lerp(0, 1, (timeSaved - Time.time) / 0.3f);
                tempColor.a = targetValue;
                tempColor2.a = targetValue;
                pMat.SetColor("_Color", tempColor);
                gMat1.SetColor("_Color", tempColor2);
                gMat2.SetColor("_Color", tempColor2);
            }
            else
            {
                // After the fade, Initialize() moves the target back to z = velocity * 10 and
                // re-arms its sound.
                Initialize();
            } 
        }



        // The area boundary is z = velocity * 2 - 15, so velocity 5 puts it at z = -5; whereAmI
        // changes only when the target crosses it in either direction.
        if (transform.position.z <= velocity * 2 - 15 && whereAmI == WhereAmI.outArea)
        {
            whereAmI = WhereAmI.inArea;
        }
        else if (transform.position.z > velocity * 2 - 15 && whereAmI ==WhereAmI.inArea)
        {
            whereAmI = WhereAmI.outArea;
        }

        // Plays once per pass on entering the area, and only for targets that are neither shoot
        // nor fake targets.
        if(whereAmI.Equals(WhereAmI.inArea) && canPlaySound && !isShootTarget && !isFake)
        {
            canPlaySound = false;
            approachSource.Play();
        }
    }
}
