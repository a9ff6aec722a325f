/*
 * Fills one souvenir slot in the capsule screen. SetInfo stores the data and count, colours the
 * frame by rarity and takes the portrait sprite from ObjMgr through the SoundMgr singleton.
 * Hovering over a list slot pushes its data into the detail panel of capsuleUI, and the focused
 * slot is the one that panel fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class SouvenirPortrait : MonoBehaviour
{
    public Image frame;
    public Image portrait;
    public Text numberText;
    int number;

    public Souvenir_Properties data;

    public UICapsuleOpen capsuleUI;

    public bool isFocus = false;//false for left 20 panel, true for right focused item panel.

    /// <summary>
    /// The two layouts differ in child order, with the focused panel holding its portrait and count
    /// one child later than list slots, so the hierarchy must match these indices.
    /// </summary>
    private void Awake()
    {
        if (isFocus)
        {
            portrait = transform.GetChild(1).GetComponent<Image>();
            numberText = transform.GetChild(2).GetComponent<Text>();
        }
        else
        {
            portrait = transform.GetChild(0).GetComponent<Image>();
            numberText = transform.GetChild(1).GetComponent<Text>();
        }

    }

    public void ToggleRendering(bool on)
    {
        gameObject.SetActive(on);
    }

    /// <summary>
    /// Must run after Awake has found portrait and numberText; data.id is used directly as an index
    /// into objMgr.souvenirs.
    /// </summary>
    public void SetInfo(Souvenir_Properties passingData, int number)
    {
        data = passingData;
        this.number = number;
        numberText.text = number.ToString();
        frame.color = RarityColor(data.rarity);
        portrait.sprite = SoundMgr.GetInstance.objMgr.souvenirs[data.id];
    }

    /// <summary>
    /// Codes 5 to 7 share this mapping with tiers 0 to 4, and any other value falls through to the
    /// default.
    /// </summary>
    public static Color RarityColor(int rarity)
    {
        Color color;
        switch (rarity)
        {
            case 0:         //BROWN  
                ColorUtility.TryParseHtmlString("#A0522D", out color);
                return color;

            case 1:         //SILVER  
                ColorUtility.TryParseHtmlString("#8C8C8C", out color);
                return color;

            case 2:         //GOLD
                ColorUtility.TryParseHtmlString("#FFD700", out color);
                return color;

            case 3:         //PLATINUM
                ColorUtility.TryParseHtmlString("#D7D7D7", out color);
                return color;

            case 4:         //DIAMOND
                ColorUtility.TryParseHtmlString("#00FFFF", out color);
                return color;

            case 5:         //EASY MODE
                ColorUtility.TryParseHtmlString("#00FFFF", out color);
                return color;

            case 6:         //NORMAL MODE
                ColorUtility.TryParseHtmlString("#FFFFFF", out color);
                return color;

            case 7:         //HARD MODE
                ColorUtility.TryParseHtmlString("#FFFFFF", out color);
                return color;

            default:        //default case: white color
                ColorUtility.TryParseHtmlString("#FFFFFF", out color);
                return color;
        }
    }

    /// <summary>
    /// Unity sends this only to objects with a collider; the focused slot ignores hover because it
    /// is the panel being filled.
    /// </summary>
    private void OnMouseEnter()
    {
        if (!isFocus)
        {
            capsuleUI.selectedName.text = data.name;
            capsuleUI.selectedRarity.text = data.rarityString;
            capsuleUI.selectedRarity.color = RarityColor(data.rarity);
            // The "#,##" format groups thousands, so 12500 is shown as 12,500.
            capsuleUI.selectedPrice.text = data.sellPrice.ToString("#,##");
            capsuleUI.selectedSouvenir.SetInfo(data, number);
            capsuleUI.SelectFromList(transform.GetSiblingIndex());
            capsuleUI.haloAnim.SetTrigger("Select");
        }
    }

}
