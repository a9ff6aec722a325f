/*
 * Builds an ad board of up to five cards from fixed lists of free and paid team and cleat ids.
 * Items in the free lists are offered through ads, and items in the paid lists through purchase.
 * Start first strips every id the player already owns. ConfigureAdBoard then deals the cards in
 * order, hides unused slots, and sends the player to the lobby if nothing is left. After a
 * rewarded video, AdBlockCard calls SetAdPrize to fill the acquire panel with the granted item.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using System;

public class AdBoard : MonoBehaviour {
    public GameObject adBoardPanel;
    public GameObject acquirePanel;
    public GameObject cleatEffect;

    public AdBlockCard[] adBlockCards;
    public Image productImage;
    public Text brandName;
    public Text productName;
    public Text productEffect;

    PlayerData pd;

    /// <summary>
    /// Start trims these four id lists and ConfigureAdBoard consumes them, so they hold what is
    /// left to offer for this board's lifetime.
    /// </summary>
    System.Collections.Generic.List<int> freeTeams = new System.Collections.Generic.List<int>() { 0, 1, 3, 10, 14, 18, 19, 20};

    System.Collections.Generic.List<int> paidTeams = new System.Collections.Generic.List<int>() { 2, 4, 5, 6, 7, 8, 9, 12, 15, 16, 17};

    System.Collections.Generic.List<int> freeCleats = new System.Collections.Generic.List<int>() { 1, 2, 3, 11,12,13,21,22,23,31,32,33,41,42,43 };
    System.Collections.Generic.List<int> paidCleats = new System.Collections.Generic.List<int>() { 0,10,20,30,40 };

    void Start() {
        pd = Singleton<PlayerData>.GetInstance;

        // Owned ids are collected first and removed afterwards because removing from a List while
        // a foreach walks it throws.
        System.Collections.Generic.List<int> invalid = new System.Collections.Generic.List<int>();
        // List manipulation 1
        foreach (int num in freeTeams) {
            if (pd.currentData.itemPurchasedTeams.Contains(num))
                invalid.Add(num);
        }
        foreach (int num in invalid)
            freeTeams.Remove(num);

        // List manipulation 2
        invalid = new System.Collections.Generic.List<int>();
        foreach (int num in paidTeams) {
            if (pd.currentData.itemPurchasedTeams.Contains(num))
                invalid.Add(num);
        }
        foreach (int num in invalid)
            paidTeams.Remove(num);

        // List manipulation 3
        invalid = new System.Collections.Generic.List<int>();
        foreach(int num in freeCleats) {
            if (pd.currentData.itemPurchasedShoes.Contains(num))
                invalid.Add(num);
        }
        foreach (int num in invalid)
            freeCleats.Remove(num);

        // List manipulation 4
        invalid = new System.Collections.Generic.List<int>();
        foreach (int num in paidCleats) {
            if (pd.currentData.itemPurchasedShoes.Contains(num))
                invalid.Add(num);
        }
        foreach (int num in invalid)
            paidCleats.Remove(num);

        // Filtering must come first so that owned items are never dealt. The panels are hidden
        // right after, and the configured cards wait for ShowAdBoardPanel.
        ConfigureAdBoard();

        adBoardPanel.SetActive(false);
        acquirePanel.SetActive(false);
    }

    public void ConfigureAdBoard() {
        // Index of the next free card slot. Dealing at most two free cleats plus one of each other
        // kind gives at most five cards, the count the hide loop assumes.
        int numOfAdBlock = 0;

        if (freeCleats.Count > 0) {
            int count = freeCleats.Count;

            for (int i = 0; i < count; i++) {
                // Picks without replacement. For example, with freeCleats {1,2,3}, rand 1 deals
                // cleat 2, the list becomes {1,3}, and the second pick comes from those two.
                int rand = UnityEngine.Random.Range(0, freeCleats.Count);
                adBlockCards[numOfAdBlock++].SetAsCleatCard(freeCleats[rand], false, this);
                freeCleats.RemoveAt(rand);
                // Stops after two cleat cards so the remaining slots go to the other kinds.
                if (numOfAdBlock == 2)
                    break;
            }
        }

        if (freeTeams.Count > 0) {
            int rand = UnityEngine.Random.Range(0, freeTeams.Count);
            adBlockCards[numOfAdBlock++].SetAsCountryCard(freeTeams[rand], false, this);
        }

        if (paidCleats.Count > 0) {
            int rand = UnityEngine.Random.Range(0, paidCleats.Count);
            adBlockCards[numOfAdBlock++].SetAsCleatCard(paidCleats[rand], true, this);
        }

        if (paidTeams.Count > 0) {
            int rand = UnityEngine.Random.Range(0, paidTeams.Count);
            adBlockCards[numOfAdBlock++].SetAsCountryCard(paidTeams[rand], true, this);
        }

        // When everything is owned no card was dealt, so the player is sent to the lobby; the hide
        // loop below still runs.
        if (numOfAdBlock == 0)
            FindObjectOfType<GameMgr>().GoToLobby();

        // Deactivates slots from numOfAdBlock up to 4. With three cards dealt, slots 3 and 4 are
        // hidden.
        if (numOfAdBlock < 5) {   //  hide the unused cards
            for (int i = numOfAdBlock; i < 5; i++) {
                adBlockCards[i].gameObject.SetActive(false);
            }
        }
    }

    public void ShowAdBoardPanel() {
        adBoardPanel.SetActive(true);        
    }
    
    /// <summary>
    /// Uses the same 0/1 coding as AdBlockCard's adType; any other value leaves the panel
    /// unchanged.
    /// </summary>
    public void SetAdPrize(int prizeType, int id) {      //prizeType 0: cleats    prizeType 1: teams
        if (prizeType == 0) {
            Shoe_Properties data = pd.GetShoesInfo(id);
            productImage.sprite = Singleton<SoundMgr>.GetInstance.objMgr.shoes[id];
            brandName.text = data.brand;
            productName.text = data.name;
            productEffect.text = data.effect;
            cleatEffect.SetActive(true);
            acquirePanel.SetActive(true);
        } 
        else if (prizeType == 1) {
            Team_Properties data = pd.GetTeamInfo(id);
            productImage.sprite = Singleton<SoundMgr>.GetInstance.objMgr.boxes[id];
            brandName.text = data.club;
            productName.text = data.nickName;
            cleatEffect.SetActive(false);
            acquirePanel.SetActive(true);
        }
    }
}
