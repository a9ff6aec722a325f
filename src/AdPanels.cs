/*
 * Picks stadium ad-panel materials and seat colors for the current opponent, read once in Awake
 * from the player's enemyClubNum. Three opponent ids swap every panel to a localized material set,
 * and other ids keep the panels' existing materials. Seat colors start from fixed red and blue
 * defaults, and several opponent ids override one or both.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdPanels : MonoBehaviour
{
    public Renderer[] adPanels;
    public Material[] normalAds;
    public Material[] chineseADs;
    public Material[] koreanAds;
    public Material[] russianAds;
    public Material redSeat;
    public Material blueSeat;

    void Awake() {
        int enemyNum = Singleton<PlayerData>.GetInstance.enemyClubNum;

        if (enemyNum == 1) {//chinese team
            // The localized array is indexed by panel index, so it needs at least as many entries
            // as adPanels.
            for (int i = 0; i < adPanels.Length; i++) {
                adPanels[i].sharedMaterial = chineseADs[i];
            }
        }
        else if (enemyNum == 19) {//south korea
            for (int i = 0; i < adPanels.Length; i++) {
                adPanels[i].sharedMaterial = koreanAds[i];
            }
        }
        else if (enemyNum == 3) {//russian
            for (int i = 0; i < adPanels.Length; i++) {
                adPanels[i].sharedMaterial = russianAds[i];
            }
        }
        Color temRedSeatColor;
        Color temBlueSeatColor;
        // Default red and blue seat colors, replaced below for the listed opponent ids.
        ColorUtility.TryParseHtmlString("#B71616FF", out temRedSeatColor);
        ColorUtility.TryParseHtmlString("#2C62A3FF", out temBlueSeatColor);

        if (enemyNum == 1)
            ColorUtility.TryParseHtmlString("#f7c612", out temBlueSeatColor); //chinese
        else if (enemyNum == 20)
            temBlueSeatColor = Color.white;//  Y
        else if (enemyNum == 19)
            temRedSeatColor = Color.white;
        else if (enemyNum == 5)
        {
            ColorUtility.TryParseHtmlString("#21592d", out temBlueSeatColor);//  I
            ColorUtility.TryParseHtmlString("#e02937", out temRedSeatColor);  //  I
        }
        else if (enemyNum == 17)
        {
            ColorUtility.TryParseHtmlString("#e02937", out temRedSeatColor);      //  SP
            ColorUtility.TryParseHtmlString("#0036be", out temBlueSeatColor);    // SP
        }
        else if (enemyNum == 6)
        {
            ColorUtility.TryParseHtmlString("#e02937", out temRedSeatColor);        //  IN
            ColorUtility.TryParseHtmlString("#f7c612", out temBlueSeatColor);      //  IN
        }
        else if (enemyNum == 12)
        {
            ColorUtility.TryParseHtmlString("#f7c612", out temBlueSeatColor);   //  AT
        }

        // redSeat and blueSeat are Material references, so the new color applies to every renderer
        // that shares them.
        redSeat.color = temRedSeatColor;
        blueSeat.color = temBlueSeatColor;        
    }
}
