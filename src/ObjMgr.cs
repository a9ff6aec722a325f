/*
 * Holds inspector-assigned audio, sprites, colours, textures and materials, and turns a team id
 * into that team's assets. GetTeamResources indexes every per-team array with the same id and adds
 * names from PlayerData. SetUniform and SetDummyUniform then copy that team's uniform onto the
 * player, enemy or dummy materials, so every renderer using those materials changes with them.
 * SetSpecialHairColor gives the four special hair materials four distinct colours.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so arrays of it can be filled in the inspector; uniforms holds one entry per team
/// id.
/// </summary>
[System.Serializable]
public class UniformResources {
    public Color skinColor;
    public Color hairColor;
    public Texture runnerArm;
    public Texture runnerBody;
    public Texture keeperArm;
    public Texture keeperBody;
    public Texture leg;
    public Texture shoe;
}

/// <summary>
/// Two sprites per crowd mood; audAnims holds one entry per team id.
/// </summary>
[System.Serializable]
public class AudienceAnimations {
    public Sprite idle1;
    public Sprite idle2;
    public Sprite excited1;
    public Sprite excited2;
    public Sprite highlight1;
    public Sprite highlight2;
}

/// <summary>
/// Not serializable; GetTeamResources builds a new one on each call.
/// </summary>
public class TeamResources {
    public string clubName;
    public string hometown;
    public Sprite logo;
    public Sprite head;
    public Sprite map;
    public Sprite pre;
    public Sprite face;
    public Color teamColor;
    public Color bgColor;
    public UniformResources uniform;
    public AudienceAnimations audAnim;
}

/// <summary>
/// Built by GetStoreResources, which fills both colours from the same cardColors entry.
/// </summary>
public class StoreResources {
    public Color itemCardColor;
    public Color infoWindowHeaderColor;
}

public class ObjMgr : MonoBehaviour {
    [Header("SFX")]
    public AudioClip shootBlocked;
    public AudioClip shootSuccess;
    public AudioClip goodChicken;
    public AudioClip goodJump;
    public AudioClip goodBump;
    public AudioClip perfect;
    public AudioClip goodSomersault;
    public AudioClip goodSpin;
    public AudioClip goodTackle;
    public AudioClip goodCharge;
    public AudioClip missBump;
    public AudioClip missBumped;
    public AudioClip missTackle;
    public AudioClip missTackled;
    public AudioClip touchGood;
    public AudioClip vuvuzella1;
    public AudioClip vuvuzella2;
    public AudioClip vuvuzella3;
    public AudioClip matchBegin;
    public AudioClip goalKick;
    public AudioClip goalSuccess;
    public AudioClip goalChance;
    public AudioClip missDisappointed;
    public AudioClip goodChargeFrontroll;
    public AudioClip airFly;
    public AudioClip airFly2;
    public AudioClip crowdShout;
    public AudioClip boo;
    public AudioClip[] missGiggles;
    public AudioClip buttonSound;
    public AudioClip timeUp;
    public AudioClip coinSpinStart;
    public AudioClip coinSpin;
    public AudioClip coinResult;
    public AudioClip targetApproach;
    public AudioClip victory;
    public AudioClip defeated;
    public AudioClip drawClap;
    public AudioClip enemyScore;
    public AudioClip itemSellBuy;
    public AudioClip enterLocker;
    public AudioClip matchSelect;
    public AudioClip equipCleat;
    public AudioClip capsuleOpen;
    public AudioClip capsuleItemPop;
    public AudioClip coinDrop;
    public AudioClip capsuleDrop;
    public AudioClip tutorialCoinSound;
    public AudioClip souvenirCapsuleSound;
    public AudioClip teamSpirit;
    [Header("BGM")]
    public AudioClip afterMultiTarget;
    public AudioClip enterMultitarget;
    public AudioClip defaultBGM;
    public AudioClip ingame1;
    public AudioClip ingame2;
    public AudioClip ingame3;
    public AudioClip ingame4;
    public AudioClip ingame5;
    public AudioClip lobby;
    public AudioClip plane;
    public AudioClip store;
    public AudioClip tutorial;
    public AudioClip nextMatch;
    public AudioClip locker;
    public AudioClip onCapsule;
    public AudioClip onSouvenirScreen;
    public AudioClip mapLoop;
    public AudioClip drawLoop;
    public AudioClip loseLoop;
    public AudioClip winLoop;
    public AudioClip scored1Point;
    public AudioClip scored2Points;
    public AudioClip threeMisses;
    public AudioClip[] bgms;
    
    [Header("Messages")]
    public Sprite phaseDefense;
    public Sprite phaseOffense;
    public Sprite phaseGoalChance;
    public Sprite goalGoal;
    public Sprite goalOuch;
    public Sprite goalYouBlewIt;

    
    
    [Header("Logo Boxes")]
    public Sprite[] boxes;
    [Header("Club Pres")]
    public Sprite[] pres;
    [Header("Card Heads")]
    public Sprite[] heads;
    [Header("Club Maps")]
    public Sprite[] maps;
    [Header("Audience")]
    public AudienceAnimations[] audAnims;

    [Header("Store")]
    public Color[] cardColors;
    public Sprite[] shoes;
    public Sprite[] souvenirs;
    public Sprite[] coinThumbnails;


    [Header("Cleats Particles")]
    public GameObject[] cleatParticles;

    [Header("Uniforms")]
    public UniformResources[] uniforms;

    public Material playerArmMat;
    public Material playerHairMat;
    public Material playerBodyMat;
    public Material playerLegMat;
    public Material playerShoeMat;
    public Material playerSkinMat;

    public Material playerKeeperArmMat;
    public Material playerKeeperBodyMat;

    public Material enemyHairMat;
    public Material enemyArmMat;
    public Material enemyBodyMat;
    public Material enemyLegMat;
    public Material enemyShoeMat;
    public Material enemySkinMat;

    public Material enemyKeeperArmMat;
    public Material enemyKeeperBodyMat;

    public Material dummyHairMat;
    public Material dummyArmMat;
    public Material dummyBodyMat;
    public Material dummyLegMat;
    public Material dummyShoeMat;
    public Material dummySkinMat;

    public Material enemySpecialHair7;
    public Material enemySpecialHair10;
    public Material playerSpecialHair7;
    public Material playerSpecialHair10;

    /// <summary>
    /// SetUniform writes indexes 0–10 of these, so both number material arrays and both number
    /// texture arrays need at least 11 entries.
    /// </summary>
    public Material[] playerNumberMat;
    public Material[] enemyNumberMat;

    public Texture[] whiteNumberTex;
    public Texture[] blackNumberTex;

    /// <summary>
    /// SetSpecialHairColor takes four different entries, so this list needs at least four colours.
    /// </summary>
    public List<Color> specialHairColors;
    public List<Color> enemyShoesColors;

    [Header("Faces")]
    public List<Sprite> faces;

    [Header("Placeholder")]
    public Sprite placeholderSprite;

    [Header("Balls")]
    public GameObject[] ballModels;
    public float[] ballScales;

    [Header("Balloons")]
    public Texture[] specialBalloonsTex1;
    public Texture[] specialBalloonsTex2;

    /// <summary>
    /// Hex strings parsed in GetTeamResources and indexed by team id; with 21 entries, ids 0–20
    /// resolve. Values serialized in the inspector replace these initializers.
    /// </summary>
    [Header("Club Colors")]
    public string[] clubColors = new string[21] {"#DF2937", "#F7C512", "#F1BF12", "#3F2D17", "#E0212F", "#409116", "#E02937", "#DF2937", "#FA7300", "#64D7CE", "#166827", "#1C1F25", "#B70E0E", "#7DDA3A", "#1C1F25", "#0092BD", "#409116", "#0092BD", "#183846", "#0079B7", "#E02937"};
    public string[] bgColors = new string[21] {"#861921", "#91730B", "#94760B", "#261B0E", "#86141C", "#26570D", "#861921", "#861921", "#964600", "#3C817C", "#0D3E17", "#111316", "#6E0808", "#4B8323", "#111316", "#005871", "#26570D", "#005871", "#0E222A", "#00496E", "#861921"};

    /// <summary>
    /// Every per-team array is indexed directly by id, so each one needs an entry for it, or the
    /// lookup throws IndexOutOfRangeException. The face is picked by the team's continent index
    /// rather than by id, so teams on one continent share a face sprite.
    /// </summary>
    public TeamResources GetTeamResources(int id) {
        TeamResources tr = new TeamResources();

        // nickName fills clubName and club fills hometown; PlayerData is asked once per field for
        // the same id.
        tr.clubName = PlayerData.GetInstance.GetTeamInfo(id).nickName;
        tr.hometown = PlayerData.GetInstance.GetTeamInfo(id).club;
        tr.logo = boxes[id];
        tr.head = heads[id];
        tr.map = maps[id];
        tr.pre = pres[id];
        tr.face = faces[PlayerData.GetInstance.GetTeamInfo(id).continentIdx];
        // Parses the hex strings stored at this id into the two colour fields.
        ColorUtility.TryParseHtmlString(clubColors[id], out tr.teamColor);
        ColorUtility.TryParseHtmlString(bgColors[id], out tr.bgColor);
        tr.uniform = uniforms[id];
        tr.audAnim = audAnims[id];
        return tr;
    }

    /// <summary>
    /// brand indexes cardColors directly, so brand 2 gives cardColors[2] for both the card and the
    /// header.
    /// </summary>
    public StoreResources GetStoreResources(int brand) {
        StoreResources sr = new StoreResources();
        sr.itemCardColor = cardColors[brand];
        sr.infoWindowHeaderColor = cardColors[brand];
        return sr;
    }

    /// <summary>
    /// Builds the full TeamResources only to use its uniform, so every lookup there, including
    /// PlayerData, must succeed for id. isPlayer picks the player or the enemy material set, and
    /// both branches make the same writes.
    /// </summary>
    public void SetUniform(bool isPlayer, int id) {
        UniformResources unif = GetTeamResources(id).uniform;
        if(isPlayer) {
            playerHairMat.color = unif.hairColor;
            playerArmMat.mainTexture = unif.runnerArm;
            playerBodyMat.mainTexture = unif.runnerBody;
            playerLegMat.mainTexture = unif.leg;
            playerSkinMat.color = unif.skinColor;

            playerKeeperArmMat.mainTexture = unif.keeperArm;
            playerKeeperBodyMat.mainTexture = unif.keeperBody;

            // Teams 11 and 18 get the black number textures and all others the white ones; writing
            // all eleven indexes replaces whatever the previous team left.
            if (id == 11 || id == 18) {
                for (int i = 0; i < 11; i++) {
                    playerNumberMat[i].mainTexture = blackNumberTex[i];
                }
            }
            else {
                for (int i = 0; i < 11; i++) {
                    playerNumberMat[i].mainTexture = whiteNumberTex[i];
                }
            }
        }
        else {
            enemyHairMat.color = unif.hairColor;
            enemyArmMat.mainTexture = unif.runnerArm;
            enemyBodyMat.mainTexture = unif.runnerBody;
            enemyLegMat.mainTexture = unif.leg;
            enemySkinMat.color = unif.skinColor;

            enemyKeeperArmMat.mainTexture = unif.keeperArm;
            enemyKeeperBodyMat.mainTexture = unif.keeperBody;

            if(id == 11 || id == 18) {
                for(int i=0; i<11; i++) {
                    enemyNumberMat[i].mainTexture = blackNumberTex[i];
                }
            }
            else {
                for (int i = 0; i < 11; i++) {
                    enemyNumberMat[i].mainTexture = whiteNumberTex[i];
                }
            }
        }
    }

    /// <summary>
    /// The dummy gets hair, skin and runner textures only; there are no dummy keeper or number
    /// materials.
    /// </summary>
    public void SetDummyUniform(int id) {
        UniformResources unif = GetTeamResources(id).uniform;
        dummyHairMat.color = unif.hairColor;
        dummyArmMat.mainTexture = unif.runnerArm;
        dummyBodyMat.mainTexture = unif.runnerBody;
        dummyLegMat.mainTexture = unif.leg;
        dummySkinMat.color = unif.skinColor;
    }

    /// <summary>
    /// Draws from a copy so specialHairColors is untouched, and removing each pick gives the four
    /// materials four different entries. With five colours, for example, the draws use the ranges
    /// 0–4, 0–3, 0–2 and 0–1.
    /// </summary>
    public void SetSpecialHairColor() {

        List<Color> temp = new List<Color>(specialHairColors);

        int rand = Random.Range(0, temp.Count);
        playerSpecialHair10.color = temp[rand];
        temp.RemoveAt(rand);

        rand = Random.Range(0, temp.Count);
        enemySpecialHair10.color = temp[rand];
        temp.RemoveAt(rand);

        rand = Random.Range(0, temp.Count);
        playerSpecialHair7.color = temp[rand];
        temp.RemoveAt(rand);

        rand = Random.Range(0, temp.Count);
        enemySpecialHair7.color = temp[rand];
        temp.RemoveAt(rand);
    }
}
