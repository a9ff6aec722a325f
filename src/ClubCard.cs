/*
 * Fills a club selection card from the team resources for one id, and makes a click on the card
 * select that team and then move on to the next club info.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClubCard : MonoBehaviour
{
    GameEngine engine;
    ObjMgr objMgr;

    Image cardBackground;
    Image cardLogo;
    Text teamName;
    Text hometown;

    public int teamNum;

    void Awake()
    {
        objMgr = Singleton<SoundMgr>.GetInstance.objMgr;
        engine = FindObjectOfType<GameEngine>();
        cardBackground = GetComponent<Image>();
        // Expects child objects named Image, ClubName and Hometown; Awake must run before
        // SetClubCardDetail, which uses these references.
        cardLogo = transform.Find("Image").GetComponent<Image>();
        teamName = transform.Find("ClubName").GetComponent<Text>();
        hometown = transform.Find("Hometown").GetComponent<Text>();
    }

    public void SetClubCardDetail(int id)
    {
        teamNum = id;
        TeamResources teamRes = objMgr.GetTeamResources(id);
        cardBackground.color = teamRes.teamColor;
        cardLogo.sprite = teamRes.pre;
        teamName.text = teamRes.clubName;
        hometown.text = "hometown " + teamRes.hometown;


        // Button listeners run in the order they were added, so PlayerTeamSelect runs before
        // NextClubInfo.
        GetComponent<Button>().onClick.AddListener(() => engine.PlayerTeamSelect(id, false));
        GetComponent<Button>().onClick.AddListener(() => engine.NextClubInfo());
    }
}
