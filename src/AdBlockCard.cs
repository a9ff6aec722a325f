/*
 * Fills one ad-board card with either a cleat or a team, and wires its button to a purchase
 * through the player's IAP manager or to a rewarded video through the ad manager. Awake finds the
 * child widgets by path. The owning AdBoard then calls SetAsCleatCard or SetAsCountryCard, which
 * stores the board and, for ad cards, the reward kind in adType. When the ad manager reports a
 * validated reward it calls AdRewardAdBlock, which grants the stored prizeID, asks the board to
 * show the prize and saves progress.
 */
using Facebook.Unity;
using Tapdaq;
using UnityEngine;
using UnityEngine.UI;

public class AdBlockCard : MonoBehaviour {
    public Image cardBackground;
    public Image productImage;
    public Text brandName;
    public Text productName;
    public Text effectText;
    public Text productPrice;

    public Button freeAdBtn;
    public Button buyBtn;
    public GameObject productEffect;

    PlayerData pd;
    ObjMgr objMgr;

    AdBoard board;

    /// <summary>
    /// Reward kind set by the Set methods on the ad path: 0 for a cleat, 1 for a team. It stays -1
    /// on IAP cards, where AdRewardAdBlock grants nothing but still saves.
    /// </summary>
    int adType = -1;
    /// <summary>
    /// Item the pending rewarded video will grant. It is set just before the video is requested so
    /// that the later callback knows what to add.
    /// </summary>
    int prizeID = -1;

    /// <summary>
    /// The public fields are overwritten here from fixed child paths, so these child names must
    /// match the card's hierarchy.
    /// </summary>
    void Awake() {
        pd = Singleton<PlayerData>.GetInstance;
        objMgr = Singleton<SoundMgr>.GetInstance.objMgr;
        cardBackground = transform.Find("Background").GetComponent<Image>();
        productImage = transform.Find("Product Frame/Product Picture").GetComponent<Image>();
        brandName = transform.Find("Brand Name").GetComponent<Text>();
        productName = transform.Find("Product Name").GetComponent<Text>();
        effectText = transform.Find("Cleat Ability/Text").GetComponent<Text>();
        productPrice = transform.Find("Buy Button/Text").GetComponent<Text>();
        freeAdBtn = transform.Find("Ad Button").GetComponent<Button>();
        buyBtn = transform.Find("Buy Button").GetComponent<Button>();
        productEffect = transform.Find("Cleat Ability").gameObject;
    }

    public void SetAsCleatCard(int id, bool isIAP, AdBoard parent) {
        board = parent;

        Shoe_Properties data = pd.GetShoesInfo(id);
        // The card color is indexed by the brand index and the sprite by the shoe id, both as
        // direct indices into the object manager's tables.
        cardBackground.color = objMgr.cardColors[data.brandIdx];
        productImage.sprite = objMgr.shoes[data.id];
        brandName.text = data.brand;
        productName.text = data.name;
        effectText.text = data.effect;

        if (isIAP) {
            // An owned item keeps the buy button but disables it, and shows the localized "owned"
            // label in place of a price.
            if (pd.currentData.itemPurchasedShoes.Contains(id)) {
                buyBtn.interactable = false;
                productPrice.text = Singleton<LocalizationData>.GetInstance.gametextTable["owned"];
            }
            else {
                buyBtn.gameObject.SetActive(true);

                // If the store lookup throws, the price shows "N/A" and the listener below is
                // never attached, so the button does nothing.
                try {
                    //Get the price from IAP module
                    productPrice.text = pd.iapMgr.GetController().products.WithID(data.shopID).metadata.localizedPriceString;
                    // The lambda captures data, so a later click buys the id read from this shoe
                    // record.
                    buyBtn.onClick.AddListener(() => CleatCardOnClick(true, data.id));
                }
                catch {
                    productPrice.text = "N/A";
                }
            }
        }
        else {     //Ad functionality
            freeAdBtn.gameObject.SetActive(true);
            adType = 0;
            freeAdBtn.onClick.AddListener(() => CleatCardOnClick(false, data.id));
        }
    }

    void CleatCardOnClick(bool isIAP, int id) {
        if (isIAP)
        {
            pd.iapMgr.BuyCleat(id, buyBtn);
        }
        else {      //Ad Token
            // The id is stored before the video starts because the reward arrives later, when
            // AdMgr calls AdRewardAdBlock on this card.
            prizeID = id;
            pd.adMgr.ShowRewardedVideo(AdMgr.RewardType.adblock, this);
        }
    }

    public void SetAsCountryCard(int id, bool isIAP, AdBoard parent) {
        board = parent;

        Team_Properties data = pd.GetTeamInfo(id);

        Color backgroundCol = new Color();
        // The background comes from a hex string table indexed by team id, not from the
        // brand-color table that cleat cards use.
        ColorUtility.TryParseHtmlString(objMgr.bgColors[id], out backgroundCol);
        cardBackground.color = backgroundCol;
        productImage.sprite = objMgr.boxes[id];
        brandName.text = data.club;
        productName.text = data.nickName;
        // Team cards carry no ability, so the effect block is hidden.
        productEffect.SetActive(false);

        if (isIAP) {
            if (pd.currentData.itemPurchasedTeams.Contains(id)) {
                buyBtn.interactable = false;
                productPrice.text = Singleton<LocalizationData>.GetInstance.gametextTable["owned"];
            }
            else {
                buyBtn.gameObject.SetActive(true);

                try {
                    //Get the price from IAP module
                    productPrice.text = pd.iapMgr.GetController().products.WithID(data.shopID).metadata.localizedPriceString;
                    buyBtn.onClick.AddListener(() => TeamCardOnClick(true, data.id));
                }
                catch {
                    productPrice.text = "N/A";
                }
            }
        }
        else   // ad functionality for countryCards
        {
            freeAdBtn.gameObject.SetActive(true);
            adType = 1;
            freeAdBtn.onClick.AddListener(() => TeamCardOnClick(false, data.id));
        }
    }

    void TeamCardOnClick(bool isIAP, int id) {
        if (isIAP)
        {   
            pd.iapMgr.BuyTeam(id, buyBtn);
        }
        else
        {   //Ad Token
            prizeID = id;
            pd.adMgr.ShowRewardedVideo(AdMgr.RewardType.adblock, this);
        }
    }

    public void AdRewardAdBlock() {
        // The Contains check keeps the owned list free of duplicates if the same prize is granted
        // twice.
        if (adType == 0) {
            if (!pd.currentData.itemPurchasedShoes.Contains(prizeID))
                pd.currentData.itemPurchasedShoes.Add(prizeID);
            board.SetAdPrize(0, prizeID);
            // Both branches set adWatchIndex to 1; AdMgr's display callback sets it to 2 for video
            // ads.
            pd.adWatchIndex = 1;
        }
        else if (adType == 1) {
            if (!pd.currentData.itemPurchasedTeams.Contains(prizeID))
                pd.currentData.itemPurchasedTeams.Add(prizeID);
            board.SetAdPrize(1, prizeID);
            pd.adWatchIndex = 1;
        }
        // Saving runs even when adType is -1 and nothing was granted.
        pd.SaveProgress();
    }
}
