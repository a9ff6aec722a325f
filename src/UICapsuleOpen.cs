/*
 * Builds a twelve-slot souvenir loot table for the current opponent, rolls capsule contents into
 * it, shows the results and banks them in the player's data. Awake fills possibleLoots through
 * SetPossibleLoots. CapsuleAnimationPlay then rolls counts into lootNumber, whose indices line up
 * with possibleLoots and lootList, and calls SetLootList, LootToInventory and SetMainSouvenir in
 * that order. Slots are ordered legend (0), epic (1), rare (2–3), common (4–6), basic (7–9), then
 * two passport slots (10–11).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICapsuleOpen : MonoBehaviour
{
    private GameMgr gameMgr;

    public PlayerData pd;
    public SouvenirPortrait selectedSouvenir;
    public Text selectedName;
    public Text selectedRarity;
    public Text selectedPrice;
    public Animator haloAnim;
    public Sprite selectedFrame;
    public Sprite unselectedFrame;

    public List<SouvenirPortrait> lootList = new List<SouvenirPortrait>();
    /// <summary>
    /// Count won per slot; index i refers to possibleLoots[i] and lootList[i].
    /// </summary>
    public int[] lootNumber = new int[12];
    /// <summary>
    /// Band widths used by AddLoot, read cumulatively from index 0.
    /// </summary>
    public int[] lootProbability = new int[5];
    private List<Souvenir_Properties> possibleLoots;

    public string[] lootNames = new string[12];

    void Awake()
    {
        gameMgr = FindObjectOfType<GameMgr>();
        pd = Singleton<PlayerData>.GetInstance;
        possibleLoots = SetPossibleLoots();
    }

    private void Start()
    {
        // Gives each portrait a back-reference to this component and hides it until SetLootList
        // shows the slots that were won.
        for (int i = 0; i < lootList.Count; i++)
        {
            lootList[i].capsuleUI = this;
            lootList[i].ToggleRendering(false);
        }
    }

    public void CapsuleAnimationPlay(int amount)
    {
        for(int i=0; i<amount; i++)
        {
            AddLoot();
        }

        // The passport slots are not rolled: slot 10 gains the team score and slot 11 always gains
        // one.
        lootNumber[10] += gameMgr.playerTeamScore;
        lootNumber[11]++;

        // SetLootList runs before LootToInventory so that a merge of duplicate passport slots is
        // applied before the counts are saved.
        SetLootList();
        LootToInventory();
        SetMainSouvenir();
    }

    // 기념품 획득
    private void AddLoot()
    {
        // prob is 1..100 and the bands stack. With lootProbability {50, 30, 15, 4}, 1–49 gives a
        // basic slot, 50–79 common, 80–94 rare, 95–98 the epic slot while it holds at most one,
        // and anything else the legend slot.
        int prob = Random.Range(1, 101);
        if (prob < lootProbability[0]) lootNumber[Random.Range(7, 10)]++;
        else if (prob < lootProbability[0] + lootProbability[1]) lootNumber[Random.Range(4, 7)]++;
        else if (prob < lootProbability[0] + lootProbability[1] + lootProbability[2]) lootNumber[Random.Range(2, 4)]++;
        else if (prob < lootProbability[0] + lootProbability[1] + lootProbability[2] + lootProbability[3] && lootNumber[1] <= 1) lootNumber[1]++;
        else lootNumber[0]++;
    }
    
    /// <summary>
    /// For slots that are not rarity 5, the count is added to owned souvenirs, and a positive count
    /// appends the id to newSouvenirList; newSouvenir is raised only when the item was not owned
    /// before. Rarity-5 slots (the legend slot) are shoes: the matching shoe is added once if not
    /// yet purchased, which sets newCleat. Progress is saved after all slots.
    /// </summary>
    private void LootToInventory()
    {
        // 획득한 루트를 인벤토리로
        for (int i = 0; i < lootNumber.Length; i++)
        {
            if (possibleLoots[i].rarity != 5)
            {
                if(pd.currentData.itemOwningSouvenirs[possibleLoots[i].id] == 0 
                    && lootNumber[i] > 0)
                {
                    pd.currentData.newSouvenir = true;
                }
                if (lootNumber[i] > 0) pd.newSouvenirList.Add(possibleLoots[i].id);
                pd.currentData.itemOwningSouvenirs[possibleLoots[i].id] += lootNumber[i];
            }
            else if (possibleLoots[i].rarity == 5 && lootNumber[i] > 0)
            {
                int shoeIdx = pd.GetShoesInfo(possibleLoots[i].shoeID).id;
                if (!pd.currentData.itemPurchasedShoes.Contains(shoeIdx))
                {
                    pd.currentData.itemPurchasedShoes.Add(shoeIdx);
                    pd.currentData.newCleat = true;
                }
            }
        }

        pd.SaveProgress();
    }

    /// <summary>
    /// If both passport slots hold the same souvenir, slot 11's count is folded into slot 10 so one
    /// portrait shows the total. Each slot with a positive count then gets its portrait filled and
    /// shown.
    /// </summary>
    public void SetLootList()
    {
        // 버그처리
        if (possibleLoots[10].id == possibleLoots[11].id)
        {
            lootNumber[10] += lootNumber[11];
            lootNumber[11] = 0;
        }

        for (int i = 0; i < possibleLoots.Count; i++)
        {
            if (lootNumber[i] > 0)
            {
                lootList[i].SetInfo(possibleLoots[i], lootNumber[i]);
                lootList[i].ToggleRendering(true);
            }
        }
    }

    /// <summary>
    /// Shows the first slot with a positive count, which by slot order is the rarest item won, then
    /// highlights its frame and plays the halo.
    /// </summary>
    public void SetMainSouvenir()
    {
        for(int i=0; i< possibleLoots.Count; i++)
        {
            if (lootNumber[i] > 0)
            {
                selectedSouvenir.SetInfo(possibleLoots[i], lootNumber[i]);
                selectedName.text = possibleLoots[i].name;
                selectedRarity.text = possibleLoots[i].rarityString;
                selectedRarity.color = SouvenirPortrait.RarityColor(possibleLoots[i].rarity);
                selectedPrice.text = possibleLoots[i].sellPrice.ToString("#,##");
                SelectFromList(i);
                haloAnim.SetTrigger("Select");
                break;
            }
        }
    }

    /// <summary>
    /// Collects souvenirs for the opponent's country (pd.enemyClubNum) plus entries with country
    /// -1, and buckets them by rarity. It draws one legend, one epic, two rare, three common and
    /// three basic, removing each drawn item so a bucket gives no repeats, and fills the two
    /// passport slots last. Each bucket must hold at least as many items as are drawn from it.
    /// </summary>
    private List<Souvenir_Properties> SetPossibleLoots()
    {
        int countryIdx = pd.enemyClubNum;
        List<Souvenir_Properties> soList = pd.GetComponent<ItemData>().souvenirProperties;

        // 만들수있는 기념품 목록
        List<Souvenir_Properties> legendList = new List<Souvenir_Properties>();
        List<Souvenir_Properties> epicList = new List<Souvenir_Properties>();
        List<Souvenir_Properties> rareList = new List<Souvenir_Properties>();
        List<Souvenir_Properties> commonList = new List<Souvenir_Properties>();
        List<Souvenir_Properties> basicList = new List<Souvenir_Properties>();

        List<Souvenir_Properties> passportList = new List<Souvenir_Properties>() { null, null };

        for(int i = 0; i < soList.Count; i++)
        {
            if(soList[i].countryIdx == countryIdx || soList[i].countryIdx == -1)
            {
                // Legend
                if (soList[i].rarity == 5 && soList[i].rarity < 6)
                {
                    legendList.Add(soList[i]);
                }
                // Epic
                else if (soList[i].rarity == 3)
                {
                    epicList.Add(soList[i]);
                }
                // Rare
                else if (soList[i].rarity == 2)
                {
                    rareList.Add(soList[i]);
                }
                // Common
                else if (soList[i].rarity == 1)
                {
                    commonList.Add(soList[i]);
                }
                else if(soList[i].rarity == 0)
                {
                    basicList.Add(soList[i]);
                }
            }

            // 승리여권
            if(soList[i].rarity == 6 && soList[i].countryIdx == countryIdx)
            {
                // When the opponent's passport is the one PlayersTeamInfo(true) points to, slot 0
                // instead takes the rarity-6 souvenir whose country matches that team's id.
                if(soList[i].id == pd.PlayersTeamInfo(true).passportIndex)
                {
                    for (int j = 0; j < soList.Count; j++)
                    {
                        if (soList[j].rarity == 6 && soList[j].countryIdx == pd.PlayersTeamInfo(true).id)
                        {
                            passportList[0] = soList[j];
                        }
                    }
                }
                else
                {
                    passportList[0] = soList[i];
                }
            }

            // Regardless of country, slot 1 holds the souvenir whose id is that passportIndex.
            if (soList[i].id == pd.PlayersTeamInfo(true).passportIndex)
            {
                passportList[1] = soList[i];
            }
        }

        // 확률 머지
        List<Souvenir_Properties> returnList = new List<Souvenir_Properties>();

        returnList.Add(legendList[Random.Range(0, legendList.Count)]);
        returnList.Add(epicList[Random.Range(0, epicList.Count)]);

        for (int i = 0; i < 2; i++)
        {
            int randize = Random.Range(0, rareList.Count);
            returnList.Add(rareList[randize]);
            rareList.RemoveAt(randize);
        }

        for (int i = 0; i < 3; i++)
        {
            int randize = Random.Range(0, commonList.Count);
            returnList.Add(commonList[randize]);
            commonList.RemoveAt(randize);
        }

        for (int i = 0; i < 3; i++)
        {
            int randize = Random.Range(0, basicList.Count);
            returnList.Add(basicList[randize]);
            basicList.RemoveAt(randize);
        }

        // An empty slot 0 makes slot 1 fill both passport places, and an empty slot 1 makes slot 0
        // fill both.
        if (passportList[0] == null)
        {
            returnList.Add(passportList[1]);
            returnList.Add(passportList[1]);
        }
        else
        {
            returnList.Add(passportList[0]);
            if(passportList[1] == null)
            {
                returnList.Add(passportList[0]);
            }
            else
            {
                returnList.Add(passportList[1]);
            }
        }

        // lootNames mirrors the twelve picked names in slot order.
        for(int i=0; i<returnList.Count; i++)
        {
            lootNames[i] = returnList[i].name;
        }

        return returnList;
    }

    /// <summary>
    /// Marks lootList[index] with the selected frame and every other portrait with the unselected
    /// one.
    /// </summary>
    public void SelectFromList(int index)
    {
        for (int i = 0; i < lootList.Count; i++)
        {
            if (index == i)
            {
                lootList[i].frame.sprite = selectedFrame;
            }
            else
            {
                lootList[i].frame.sprite = unselectedFrame;
            }
        }
    }
}
