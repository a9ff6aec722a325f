/*
 * Fills one item card prefab from shop or locker data for shoes, clubs, coins and souvenirs, and
 * connects its button to GameEngine. Awake finds the card's child components by path and the
 * engine by tag, so every setter depends on Awake having run. Each filling setter clears the
 * button's listeners before adding its own, so a reused card does not fire the old item's
 * handlers. Prices come from the IAP controller, and any exception there shows N/A. The click
 * handlers pass productNum, which the setters store, back to the engine.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class ItemCard : MonoBehaviour
{
    public enum ItemCategory { shoe, coin, club, runner, manager, uniform };
    public ItemCategory category;

    // 상점에 진열된, 로커에 넣어둔 카드 객체 구별을 위해
    public string parent;

    /// <summary>
    /// Taken in Awake from the object tagged ENGINE. Every click handler routes through it.
    /// </summary>
    GameEngine engine;          // 객체 통제권
    public Team_Properties teamProp;

    [SerializeField] GameObject productEffect;
    /// <summary>
    /// Item id shown on the card. The shoe, coin and souvenir setters set it and the click handlers
    /// read it; the club setter leaves it unchanged.
    /// </summary>
    int productNum;

    // 구성요소 변수들은 GetComponent<>() 통해 접근해도 되지만 체계 수립을 위해 선언
    [SerializeField] Text productBrand, productName,
         productEffectText, buttonText, tagText, countText;
    [SerializeField] Image productCardImage, productEffectIcon, productImage;
    Button button;

    /// <summary>
    /// Any serialized values of these fields are replaced here by the components at these child
    /// paths. tagText is not set here; the shoe and club setters set it.
    /// </summary>
    private void Awake()
    {
        // 구성요소는 프리팹 형태로 존재하므로 Start() 이전에 생성해줘야 한다.
        productBrand = transform.Find("Pnl_Product Name").Find("Txt_Brand").GetComponent<Text>();
        productName = transform.Find("Pnl_Product Name").Find("Txt_Name").GetComponent<Text>();
        productEffectText = transform.Find("Img_Product Effect").Find("Txt_Product Effect Detail").GetComponent<Text>();
        productEffectIcon = transform.Find("Img_Product Effect").Find("Img_Product Effect Icon").GetComponent<Image>();
        buttonText = transform.Find("Btn_Get Info").Find("Text").GetComponent<Text>();
        countText = transform.Find("Img_Product Image").Find("Txt_Tag").GetComponent<Text>();
        button = transform.Find("Btn_Get Info").GetComponent<Button>();
        productCardImage = transform.Find("Img_Brand Header").GetComponent<Image>();
        productImage = transform.Find("Img_Product Image").GetComponent<Image>();
        // Requires an object tagged ENGINE that carries a GameEngine.
        engine = GameObject.FindWithTag("ENGINE").GetComponent<GameEngine>();
    }

    public void SetShoeCardDetail(Shoe_Properties data, bool isShop)
    {
        // The header color comes from the brand's store resources, and the picture comes from the
        // shoe sprite list indexed by id.
        productCardImage.color
            = Singleton<SoundMgr>.GetInstance.objMgr.GetStoreResources(data.brandIdx).itemCardColor;
        productNum = data.id;
        productBrand.text = data.brand;
        productName.text = data.name;
        productEffectText.text = data.effect;
        // tagText is read again from the product image's first child on each call. The owned tag
        // and RefreshShopClubCard use it later.
        tagText = productImage.transform.GetChild(0).GetComponent<Text>();
        productImage.sprite = Singleton<SoundMgr>.GetInstance.objMgr.shoes[data.id];

        button.onClick.RemoveAllListeners();

        if (isShop)
        {
            string temp;
            try
            {
                // Any exception in the IAP lookup (controller, product or metadata) falls back to
                // N/A. Unlike coin cards, the click handler is added anyway.
                temp = Singleton<PlayerData>.GetInstance.iapMgr.GetController().products.WithID(data.shopID).metadata.localizedPriceString;
            }
            catch
            {
                temp = "N/A";
            }
            
            buttonText.text
                = temp;

            button.onClick.AddListener(TaskOnShoeShopClick);

            // 상점에 가보니 이미 보유하고 있는 신발일 때
            if (Singleton<PlayerData>.GetInstance.currentData.itemPurchasedShoes.Contains(data.id))
            {
                tagText.text 
                    = Singleton<LocalizationData>.GetInstance.gametextTable["owned"];
            }
            else
            {
                tagText.text = string.Empty;
            }
        }

        else    // 락커일 때
        {
            button.onClick.AddListener(TaskOnShoeLockerClick);

            // 현재 착용중인 상태일 때
            if (Singleton<PlayerData>.GetInstance.currentData.equippedShoes == productNum)
            {
                buttonText.text
                    = Singleton<LocalizationData>.GetInstance.gametextTable["equipped"];
            }
            else
            {
                buttonText.text
                    = Singleton<LocalizationData>.GetInstance.gametextTable["equip"];
            }
        }
    }

    public void SetClubCardDescription(Team_Properties data, bool isShop)
    {
        // Stored on the card; club cards pass data.id to the engine instead of using productNum.
        teamProp = data;
        TeamResources temp = Singleton<SoundMgr>.GetInstance.objMgr.GetTeamResources(data.id);
        tagText = productImage.transform.GetChild(0).GetComponent<Text>();
        productCardImage.color
            = temp.teamColor;
        productBrand.text = data.club;
        productName.text = data.nickName;
        productImage.sprite = temp.logo;
        button.onClick.RemoveAllListeners();

        if (isShop)
        {
            productEffectText.text
                = string.Format(Singleton<LocalizationData>.GetInstance.gametextTable["rank"], data.rank);
            // Both branches register the same three listeners in this order: select the team with
            // this id and the shop flag, advance the club info, play the click sound.
            button.onClick.AddListener(() =>
            {
                engine.PlayerTeamSelect(data.id, isShop);
            });
            button.onClick.AddListener(engine.NextClubInfo);
            button.onClick.AddListener(engine.OnClickBtnSfx);

            // 상점에 가보니 이미 팀에 속해 있을 때
            if (Singleton<PlayerData>.GetInstance.currentData.itemPurchasedTeams.Contains(data.id))
            {
                tagText.text 
                    = Singleton<LocalizationData>.GetInstance.gametextTable["owned"];
            }
            else
            {
                tagText.text = string.Empty;
            }
        }

        else    // 클럽 정해주는 창일 때
        {
            button.onClick.AddListener(() =>
            {
                engine.PlayerTeamSelect(data.id, isShop);
            });
            button.onClick.AddListener(engine.NextClubInfo);
            button.onClick.AddListener(engine.OnClickBtnSfx);

            // Shows the team's level rounded down, so a teamLevel of 3.7 shows 3.
            productEffectText.text
                = string.Format(Singleton<LocalizationData>.GetInstance.gametextTable["level"],
                Mathf.FloorToInt(Singleton<PlayerData>.GetInstance.currentData.teamLevel[data.id]));
            tagText.text = string.Empty;
        }
    }

    public void SetCoinCardDescription(Coins_Properties data)
    {
        productNum = data.id;
        productName.text = data.amount.ToString();
        productImage.sprite = Singleton<SoundMgr>.GetInstance.objMgr.coinThumbnails[data.spriteIdx];
        button.onClick.RemoveAllListeners();

        string temp;
        try
        {
            // The click listener is added only when the price lookup succeeds, so a card showing
            // N/A does nothing when clicked.
            temp = Singleton<PlayerData>.GetInstance.iapMgr.GetController().products.WithID(data.googleID).metadata.localizedPriceString;
            button.onClick.AddListener(TaskOnCoinShopClick);
        }
        catch
        {
            temp = "N/A";
        }

        // Written through the button's first child rather than through buttonText.
        button.transform.GetChild(0).GetComponent<Text>().text
            = temp;
    }

    // 클럽 구매 직후, 화면 즉시 갱신을 위한 함수
    public void RefreshShopClubCard(Team_Properties data)
    {
        // Uses the tagText set by the last SetClubCardDescription call on this card, so that call
        // must come first.
        if (Singleton<PlayerData>.GetInstance.currentData.itemPurchasedTeams.Contains(data.id))
        {
            tagText.text 
                = Singleton<LocalizationData>.GetInstance.gametextTable["owned"];
        }
        else
        {
            tagText.text = string.Empty;
        }
    }


    public void SetRunnerCardDescription(Coins_Properties data, bool isShop)
    {

    }

    public void SetManagerCardDescription(Manager_Properties data, bool isShop)
    {

    }

    public void SetSouvenirCardDescription(Souvenir_Properties data, bool isShop, int owningNumber)
    {
        // Souvenir cards use a fixed green header, hide the effect panel and show the owned count.
        productCardImage.color = new Color32(35, 107, 0, 255);
        productNum = data.id;
        productBrand.text = data.rarityString;
        productBrand.color = RarityColor(data.rarity);
        productName.text = data.name;
        productEffect.SetActive(false);
        countText.text = owningNumber.ToString();
        productImage.sprite = Singleton<SoundMgr>.GetInstance.objMgr.souvenirs[data.id];

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(TaskOnSouvenirLockerClick);
    }

    /// <summary>
    /// Maps rarity 0 to 5 to a text color. Rarities 4 and 5 share one color, and any other value
    /// gives white. Every branch assigns color, so the out value is always set.
    /// </summary>
    Color RarityColor(int rarity)
    {
        Color color;
        switch (rarity)
        {
            case 0:
                ColorUtility.TryParseHtmlString("#A0522D", out color);
                break;
            case 1:
                ColorUtility.TryParseHtmlString("#8C8C8C", out color);
                break;
            case 2:
                ColorUtility.TryParseHtmlString("#FFD700", out color);
                break;
            case 3:
                ColorUtility.TryParseHtmlString("#D7D7D7", out color);
                break;
            case 4:
                ColorUtility.TryParseHtmlString("#00FFFF", out color);
                break;
            case 5:
                ColorUtility.TryParseHtmlString("#00FFFF", out color);
                break;
            default:
                ColorUtility.TryParseHtmlString("#FFFFFF", out color);
                break;
        }

        return color;
    }

    void TaskOnShoeLockerClick()
    {
        // Each handler forwards productNum to the engine and plays the click sound.
        engine.OnClickLockerShoeInfoBtn(productNum);
        engine.OnClickBtnSfx();
    }

    void TaskOnShoeShopClick()
    {
        engine.OnClickStoreShoesGetBtn(productNum);
        engine.OnClickBtnSfx();        
    }

    void TaskOnSouvenirLockerClick()
    {
        engine.OnClickLockerSouvenirInfoBtn(productNum);
        engine.OnClickBtnSfx();
    }

    void TaskOnCoinShopClick()
    {
        engine.OnClickBtnSfx();
        button.interactable = false;
        // The button is disabled before buying and passed to BuyConsumable. The product index is 5
        // minus the id, so id 2 buys index 3.
        Singleton<PlayerData>.GetInstance.iapMgr.BuyConsumable(5 - productNum, button);
    }
}
