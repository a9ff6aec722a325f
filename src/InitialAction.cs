/*
 * Runs the first-launch sequence: a paged tutorial, then a capsule opening that grants a starting
 * club and a pair of shoes. Awake hides every tutorial graphic and fades in page 0. ButtonMove
 * pages through with SetTutorialPage, and stepping forward from the last page starts the
 * CapsuleOpen coroutine. That coroutine waits for a touch, plays the opening effects, then calls
 * SetClubPanel and SetShoePanel, which write the granted items into the shared PlayerData's
 * current data and fill the reveal panels. GoToLobby saves that progress and loads the Lobby
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InitialAction : MonoBehaviour
{
    ObjMgr objMgr;
    PlayerData pd;

    public Animator capsuleAnim;

    // Graphic
    public ParticleSystem capsuleParticle;
    public ParticleSystem confettiParticle;
    public SpriteRenderer whiteScreen;

    public GameObject clubPanel;
    public GameObject shoePanel;
    
    public int tutorialIdx = 0;
    public Transform tutorialTransform;
    public List<Transform> tutorialPages = new List<Transform>();
    public GameObject leftBtn, rightBtn;
    public Image rightArrow, leftArrow;
    public Image nextBtn;
    public Image ribbonImg;
    public Text touch;
    public Text ribbonText;
    
    public DummyPlayer displayPlayer;
    
    private void Awake()
    {
        // Alpha is set to zero instantly here so the CrossFadeAlpha calls in SetTutorialPage fade
        // page 0 in from nothing instead of from full opacity.
        for(int i = 0; i < tutorialPages.Count; i++)
        {
            Graphic[] gList = tutorialPages[i].GetComponentsInChildren<Graphic>();
            for(int j = 0; j < gList.Length; j++)
            {
                gList[j].canvasRenderer.SetAlpha(0f);
            }
        }
        // SetTutorialPage(0) never touches nextBtn, so this zero alpha keeps it hidden until the
        // last page is reached.
        nextBtn.canvasRenderer.SetAlpha(0f);

        objMgr = Singleton<SoundMgr>.GetInstance.objMgr;
        pd = Singleton<PlayerData>.GetInstance;
        SetTutorialPage(0);

        touch.canvasRenderer.SetAlpha(0f);
        ribbonImg.canvasRenderer.SetAlpha(0f);
        ribbonText.canvasRenderer.SetAlpha(0f);
    }

    IEnumerator CapsuleOpen()
    {
        // Timeline after each wait: the ribbon fades in at 1 s and the touch prompt at 2 s, then
        // the coroutine blocks until a touch begins.
        yield return new WaitForSeconds(1f);

        ribbonImg.CrossFadeAlpha(1f, 0.5f, true);
        ribbonText.CrossFadeAlpha(1f, 0.5f, true);

        capsuleAnim.enabled = true;
        Singleton<SoundMgr>.GetInstance.SwapBGM(objMgr.onCapsule, 0);
        yield return new WaitForSeconds(1f);

        touch.CrossFadeAlpha(1f, 0.5f, true);
        yield return new WaitUntil(() => Input.touchCount > 0);
        touch.CrossFadeAlpha(0f, 0.5f, true);
        ribbonImg.CrossFadeAlpha(0f, 0.5f, true);
        ribbonText.CrossFadeAlpha(0f, 0.5f, true);
        capsuleAnim.SetTrigger("Open");
        yield return new WaitForSeconds(1f);

        capsuleParticle.Play();
        // Both tweens start now, so the white screen reaches full alpha between 0.7 s and 1.2 s
        // and fades back out between 1.5 s and 2.5 s. The waits below put the item-pop sound and
        // panel setup at 1.2 s, while the screen is fully white.
        LeanTween.alpha(whiteScreen.gameObject, 1f, 0.5f).setDelay(0.7f);
        LeanTween.alpha(whiteScreen.gameObject, 0f, 1f).setDelay(1.5f);
        
        yield return new WaitForSeconds(0.5f);
        Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.capsuleOpen);
        yield return new WaitForSeconds(0.7f);
        Singleton<SoundMgr>.GetInstance.PlaySFX(objMgr.capsuleItemPop);
        Singleton<SoundMgr>.GetInstance.SwapBGM(objMgr.onSouvenirScreen, 0);
        confettiParticle.Play();

        // SetClubPanel runs before the In trigger so the card already shows the chosen team when
        // it animates in.
        SetClubPanel();
        clubPanel.GetComponent<Animator>().SetTrigger("In");
        
        objMgr.SetUniform(true, 0);

        SetShoePanel();
    }

    /// <summary>
    /// Picks the starting team with TeamSelect and records it in three places: the purchased-teams
    /// list, currentData.playerClub and pd.playerClubNum. The panel's children are then found by
    /// name, so renaming them in the hierarchy breaks these lookups.
    /// </summary>
    void SetClubPanel()
    {
        int teamIdx = TeamSelect();
        pd.currentData.itemPurchasedTeams.Add(teamIdx);
        pd.currentData.playerClub = teamIdx;
        pd.playerClubNum = teamIdx;

        Transform tr = clubPanel.transform;
        Team_Properties tp = pd.GetComponent<TeamData>().teamProperties[teamIdx];

        objMgr.SetDummyUniform(teamIdx);
        displayPlayer.SetBall(tp.ballIndex);

        tr.transform.Find("Club Card Head").GetComponent<Image>().sprite = objMgr.GetTeamResources(teamIdx).head;
        tr.transform.Find("Txt_Description").GetComponent<Text>().text = tp.description;

        tr.transform.Find("Img_DefaultBox").GetChild(0).GetComponent<Text>().text = tp.defaultEnergy.ToString();
        tr.transform.Find("Img_MaxBox").GetChild(0).GetComponent<Text>().text = "750";
        // Both level labels use the localized "level" format string; one shows the team's maxLevel
        // and the other always shows level 0.
        tr.transform.Find("Txt_MAX").GetComponent<Text>().text = string.Format(Singleton<LocalizationData>.GetInstance.gametextTable["level"], tp.maxLevel);
        tr.transform.Find("Txt_DEFAULT").GetComponent<Text>().text = string.Format(Singleton<LocalizationData>.GetInstance.gametextTable["level"], 0);
        tr.transform.Find("Club Card Head").Find("ClubNickName").GetComponent<Text>().text = tp.nickName;
        tr.transform.Find("Club Card Head").Find("ClubNation").GetComponent<Text>().text = tp.club;
    }

    void SetShoePanel()
    {
        // Random.Range with ints excludes the upper bound, so the shoe index is one of 50..59; it
        // is both added to the purchased shoes and equipped.
        int shoesIndex = Random.Range(50, 60);
        pd.currentData.itemPurchasedShoes.Add(shoesIndex);
        pd.currentData.equippedShoes = shoesIndex;

        Transform tr = shoePanel.transform;
        Shoe_Properties sp = pd.GetShoesInfo(shoesIndex);

        tr.GetComponent<Image>().color = objMgr.GetStoreResources(sp.brandIdx).infoWindowHeaderColor;
        tr.Find("Txt_ProductName").GetComponent<Text>().text = sp.brand + " " + sp.name;
        tr.Find("Img_Effect").GetChild(0).GetComponent<Text>().text = sp.effect;
        tr.Find("Txt_Detail").GetComponent<Text>().text = sp.description;
        tr.Find("Img_Display").GetComponent<Image>().color = sp.dispColor;

        Transform objHolder = tr.Find("Img_DisplayHolder").Find("Obj_Holder");
        // Removes any display model already in the holder before adding a new one; Destroy takes
        // effect at the end of the frame, so the old child still exists for the rest of this call.
        if (objHolder.childCount > 0) Destroy(objHolder.GetChild(0).gameObject);

        // The prefab path is built from the shoe's address field under
        // Resources/Store/Products/Shoes.
        GameObject display = Instantiate(Resources.Load<GameObject>("Store/Products/Shoes/" + sp.address));
        display.layer = 5;
        // Layer 5 is Unity's built-in UI layer. SetParent keeps the world position by default, so
        // the local scale, position and rotation are reset right after to seat the model at the
        // holder's origin.
        display.transform.SetParent(objHolder);
        display.transform.localScale = new Vector3(1f, 1f, 1f);
        display.transform.localPosition = new Vector3(0f, 0f, 0f);
        display.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
    }

    public void GoToLobby()
    {
        pd.SaveProgress();

        SceneManager.LoadScene("Lobby");
    }

    /// <summary>
    /// Fades the page at idx in and every other page out over 0.5 s of unscaled time, then sets the
    /// arrows. Page 0 hides the left arrow; the last page hides the right arrow and shows the next
    /// button; middle pages show both arrows and hide the next button.
    /// </summary>
    public void SetTutorialPage(int idx)
    {
        for (int i = 0; i < tutorialPages.Count; i++)
        {
            Graphic[] gList = tutorialPages[i].GetComponentsInChildren<Graphic>();
            if (i == idx)
            {
                for (int j = 0; j < gList.Length; j++)
                    gList[j].CrossFadeAlpha(1f, 0.5f, true);
            }
            else
            {
                for (int j = 0; j < gList.Length; j++)
                    gList[j].CrossFadeAlpha(0f, 0.5f, true);
            }
        }

        if (idx == 0)
        {
            leftArrow.CrossFadeAlpha(0f, 0.5f, true);
            rightArrow.CrossFadeAlpha(1f, 0.5f, true);
        }
        else if (idx == tutorialPages.Count-1)
        {
            leftArrow.CrossFadeAlpha(1f, 0.5f, true);
            rightArrow.CrossFadeAlpha(0f, 0.5f, true);
            nextBtn.CrossFadeAlpha(1f, 0.5f, true);
        }
        else
        {
            leftArrow.CrossFadeAlpha(1f, 0.5f, true);
            rightArrow.CrossFadeAlpha(1f, 0.5f, true);
            nextBtn.CrossFadeAlpha(0f, 0.5f, true);
        }
    }

    /// <summary>
    /// The move value is added to tutorialIdx; stepping forward from the last page hands off to the
    /// capsule opening instead of paging.
    /// </summary>
    public void ButtonMove(int move)
    {
        if(tutorialIdx == tutorialPages.Count-1 && move == 1)
        {
            Graphic[] gList = tutorialPages[tutorialIdx].GetComponentsInChildren<Graphic>();
            for (int j = 0; j < gList.Length; j++)
                gList[j].CrossFadeAlpha(0f, 0.5f, true);

            // Deactivating both buttons stops further taps from starting CapsuleOpen a second
            // time.
            leftBtn.SetActive(false);
            rightBtn.SetActive(false);
            
            capsuleAnim.enabled = true;
            StartCoroutine(CapsuleOpen());
            return;
        }
        
        // Clamping turns out-of-range moves into no-ops: with four pages, moving -1 from page 0
        // stays on page 0.
        tutorialIdx = Mathf.Clamp(tutorialIdx + move, 0, tutorialPages.Count - 1);
        SetTutorialPage(tutorialIdx);
    }
    
    /// <summary>
    /// Returns a team index: a fixed index for Korean, Japanese, any Chinese variant and English
    /// system languages, otherwise a weighted draw.
    /// </summary>
    private int TeamSelect()
    {
        // rand is 0..99, so in the default branch every value falls into exactly one band and
        // result never stays -1. Each band's width is its chance in percent; for example, rand 5
        // lands in the rand < 6 band (2 %) and 99 in the last band (14 %).
        int rand = UnityEngine.Random.Range(0, 100);
        int result = -1;

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                result = 19;
                break;

            case SystemLanguage.Japanese:
                result = 20;
                break;

            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                result = 1;
                break;

            case SystemLanguage.English:
                result = 18;
                break;

            default:
                if (rand < 1)
                    result = 9; // "USA
                
                else if (rand < 2)
                    result = 7; //  "Italy

                else if (rand < 4)
                    result = 17; // "France

                else if (rand < 6)
                    result = 6; // "Germany

                else if (rand < 9)
                    result = 12; // Brazil
                    
                else if (rand < 12)
                    result = 16; // Argentina

                else if (rand < 17)
                    result = 15; // Spain

                else if (rand < 22)
                    result = 5; // "England

                else if (rand < 30)
                    result = 2; // " Russia

                else if (rand < 38)
                    result = 8; //  "Portugal"

                else if (rand < 48)
                    result = 4; //  "Netherlands"
                
                else if (rand < 60)
                    result = 14; //  Croatia

                else if (rand < 72)
                    result = 10; //  "Belgium"

                else if (rand < 86)
                    result = 3; //  "Uruguay

                else if (rand < 100)
                    result = 0; //  "Korea
                break;
        }

        return result;
    }
}
