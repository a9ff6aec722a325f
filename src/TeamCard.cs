/*
 * Fills one card of the team list and drives its glare and play button. Start looks up every child
 * by path, so SetTeamCardDetail works only once Start has run; it fills text and images, shows
 * stars, and decides whether the card is locked. EnemyListScroll reads isExpanded and calls
 * SetBothGlare as pages change, and the play button forwards the card's team id and order to
 * GameEngine.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamCard : MonoBehaviour 
{
	int order;
	int id;
	Image teamHeadImg;
	Text teamName;
	Text teamHomeTown;
	Image teamLogo;
	Text teamDescription;
	Text rewardAmount;
	Image buttonPlayImage;

	public bool isExpanded;
	public Sprite replayImage;
	public Image[] stars;
	public Image passportImg;
	public Image arrowImg;
	public Text passportNumText;
	public Text noPassportText;
	Button btnPlay;
	GameObject lockPanel;
	bool canAnimate = true;
	GameEngine engine;
	Animator cardGlare;
	GameObject btnGlare;
	void Start()
	{
		teamHeadImg = transform.Find ("Img_TeamHead").GetComponent<Image> ();
		teamName = transform.Find ("Img_TeamHead").Find ("Txt_TeamName").GetComponent<Text> ();
		teamHomeTown = transform.Find ("Img_TeamHead").Find ("Txt_HomeTown").GetComponent<Text> ();
		teamLogo = transform.Find ("Pnl_TeamCard").Find ("Img_TeamLogo").GetComponent<Image> ();
		teamDescription = transform.Find ("Pnl_TeamCard").Find ("Txt_TeamDescription").GetComponent<Text> ();
		rewardAmount = transform.Find ("Pnl_TeamCard").Find ("Obj_NotYetPlayed").Find ("Txt_RewardAmount").GetComponent<Text> ();
		buttonPlayImage = transform.Find ("Pnl_TeamCard").Find ("Obj_NotYetPlayed").Find ("Btn_Play").Find ("Image").GetComponent<Image> ();

		btnPlay = transform.Find ("Pnl_TeamCard").Find ("Obj_NotYetPlayed").Find ("Btn_Play").GetComponent<Button> ();
		lockPanel = transform.Find ("Pnl_Locked").gameObject;
		engine = GameObject.FindWithTag ("ENGINE").GetComponent<GameEngine> ();
		cardGlare = transform.Find ("Img_CardGlare").GetComponent<Animator> ();
		btnGlare = transform.Find ("Pnl_TeamCard").Find ("Obj_NotYetPlayed").Find ("Btn_Play").Find ("Glare").gameObject;
	}

	public void SetTeamCardDetail(Team_Properties data, int order)
	{
		this.order = order;
		this.id = data.id;
		teamHeadImg.sprite = Singleton<SoundMgr>.GetInstance.objMgr.GetTeamResources (data.id).head;
		teamName.text = data.nickName;
		teamHomeTown.text = Singleton<LocalizationData>.GetInstance.gametextTable ["hometown"] + " <b>" + data.club.ToUpper () + "</b>";
		teamLogo.sprite = Singleton<SoundMgr>.GetInstance.objMgr.GetTeamResources (data.id).logo;
		teamDescription.text = data.description;
		int passportCheck = Singleton<PlayerData>.GetInstance.currentData.itemOwningSouvenirs [data.passportIndex];
		passportImg.sprite = Singleton<SoundMgr>.GetInstance.objMgr.souvenirs [data.passportIndex];
		passportNumText.text = passportCheck.ToString ();
		// The first card shows an arrow instead of a passport count and never needs a passport.
		if (this.order == 0) {
			passportNumText.gameObject.SetActive (false);
			arrowImg.gameObject.SetActive (true);
		} else {
			passportNumText.gameObject.SetActive (true);
			arrowImg.gameObject.SetActive (false);
		}
		btnGlare.SetActive (false);
		int currentClub = Singleton<PlayerData>.GetInstance.playerClubNum;
		// Stars are stored 21 per club, so club 2 and team id 5 read entry 47.
		SetStars (Singleton<PlayerData>.GetInstance.currentData.starsRecord [currentClub * 21 + data.id]);
		// Cards beyond the player's record are locked with canAnimate off, so SetBothGlare does
		// nothing for them, and this branch adds no listener.
		if (this.order > Singleton<PlayerData>.GetInstance.GetRecord ()) {
			lockPanel.SetActive (true);
			canAnimate = false;
			noPassportText.text = string.Empty;
		} else {
			canAnimate = true;
			// Clearing listeners first keeps repeated calls from stacking handlers on the button.
			btnPlay.onClick.RemoveAllListeners ();
			btnPlay.onClick.AddListener (OnClickTask);
			// A reachable card still locks when the passport count is zero or less, but it keeps
			// its click handler and glare.
			if (passportCheck <= 0 && this.order != 0) {
				lockPanel.SetActive (true);
				noPassportText.text = Singleton<LocalizationData>.GetInstance.gametextTable ["nopassport"];
			} else {
				lockPanel.SetActive (false);
				noPassportText.text = string.Empty;
			}
		}
	}

	void OnClickTask()
	{
		engine.OnClickFightClubBtn (id, order);
		engine.OnClickBtnSfx ();
	}

	public void SetBothGlare(bool isOn)
	{
		if (canAnimate) {
			if (isOn) {
				cardGlare.SetTrigger ("Glare");
				btnGlare.SetActive (true);
				btnGlare.GetComponent<Animator> ().SetTrigger ("Glare");
			} else {
				cardGlare.SetTrigger ("Idle");
				cardGlare.GetComponent<Image> ().sprite = null;
				btnGlare.SetActive (false);
			}
		}
	}

	void SetStars(int num)
	{
		// Always walks five slots, so stars needs at least five entries; num 3 enables the first
		// three, and zero or a negative number hides all of them.
		for (int i = 0; i < 5; i++) {
			if (i < num) {
				stars [i].enabled = true;
			} else {
				stars [i].enabled = false;
			}
		}
	}

	bool CheckPassport(Team_Properties data)
	{
		// Same test as passportCheck > 0 in SetTeamCardDetail.
		if (Singleton<PlayerData>.GetInstance.currentData.itemOwningSouvenirs [data.passportIndex] > 0) {
			return true;
		} else {
			return false;
		}
	}
}
