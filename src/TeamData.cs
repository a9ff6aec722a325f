/*
 * Loads every team's gameplay tuning and localized text from the Game_Data XML resource when the
 * component wakes, one Team_Properties per child of the root in file order. List position
 * therefore serves as the team index used by PlayerData and by SavedData's 21-slot arrays.
 * Localized strings come from LocalizationData's club table, which must be loaded before Awake.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Read always sets type to team. cloudColor stays null for teams without clouds.
/// </summary>
[System.SerializableAttribute]
public class Team_Properties
{
    public ShopProductType.Product type;
    public int id;
    public int rank;
    public string club;
    public string nickName;
    public int probability;
    public int defaultEnergy;
    public int maxEnergy;
    public float energyPerSecond;
    public int continentIdx;
    public string description;
    public int price;
    public float targetWidth;
    public float targetVelocity;
    public int shootTargetNum;
    public float shootTargetDistancePivot;
    public float shootTargetDistanceRange;
    public float shootTargetWidthRange;
    public float shootTargetVelocity;
    public float costRate;
    public float rewardRate;
    public int targetSuccessRecover;
    public int targetFailReduction;
    public int maxLevel;
    public int airObjectNum;
    public int bgmIndex;
    public int passportIndex;
	public int ballIndex;
	public float groundSpeed;
    public bool doesCloudExists;
    public bool specialBalloon;
    public string cloudColor;
    public string shopID;
    public bool isTreasureAvailable;
    public int treasureIndex;
}

public class TeamData : MonoBehaviour {

    public List<Team_Properties> teamProperties = new List<Team_Properties>();
    
    // Use this for initialization
    void Awake () {
        // Runs in Awake so the list is ready for PlayerData.LoadProgress, which reads maxLevel for
        // all 21 teams.
        teamProperties = Read("Game_Data");
    }

    /// <summary>
    /// Each element yields one record, so the file's child order fixes every team's index. A
    /// missing numeric or boolean attribute comes back as an empty string, which makes the parse
    /// throw and stops the read.
    /// </summary>
    public static List<Team_Properties> Read(string filepath)
    {
        LocalizationData locData = LocalizationData.GetInstance;

        TextAsset textAsset = (TextAsset)Resources.Load(filepath, typeof(TextAsset));
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(textAsset.text);

        XmlElement root = xmldoc["Game_Data"];
        List<Team_Properties> teamProperties = new List<Team_Properties>();

        foreach (XmlElement element in root.ChildNodes)
        {
            Team_Properties temp = new Team_Properties();

            temp.type = ShopProductType.Product.team;
            temp.id = int.Parse(element.GetAttribute("ID"));
            temp.rank = int.Parse(element.GetAttribute("Rank"));
            // The Club, NickName and Description attributes are keys into the club table, not
            // display text.
            temp.club = locData.clubTable[element.GetAttribute("Club")];
            temp.nickName = locData.clubTable[element.GetAttribute("NickName")];
            // Convert.ToInt32 on a string acts like int.Parse here, including throwing on an empty
            // value.
            temp.probability = Convert.ToInt32(element.GetAttribute("Probability"));
            temp.defaultEnergy = int.Parse(element.GetAttribute("DefaultEnergy"));
            temp.maxEnergy = int.Parse(element.GetAttribute("MaxEnergy"));
            // InvariantCulture keeps a decimal point such as 0.5 readable on devices whose locale
            // uses a comma.
            temp.energyPerSecond = float.Parse(element.GetAttribute("EnergyPerSecond"), CultureInfo.InvariantCulture);
            temp.continentIdx = int.Parse(element.GetAttribute("Continent"));
            temp.description = locData.clubTable[element.GetAttribute("Description")];
            temp.price = int.Parse(element.GetAttribute("Price"));
            temp.targetWidth = float.Parse(element.GetAttribute("TargetWidth"), CultureInfo.InvariantCulture);
            temp.targetVelocity = float.Parse(element.GetAttribute("TargetVelocity"), CultureInfo.InvariantCulture);
            temp.shootTargetNum = int.Parse(element.GetAttribute("ShootTargetNum"));
            temp.shootTargetDistancePivot = float.Parse(element.GetAttribute("ShootTargetDistancePivot"), CultureInfo.InvariantCulture);
            temp.shootTargetDistanceRange = float.Parse(element.GetAttribute("ShootTargetDistanceRange"), CultureInfo.InvariantCulture);
            temp.shootTargetWidthRange = float.Parse(element.GetAttribute("ShootTargetWidthRange"), CultureInfo.InvariantCulture);
            temp.shootTargetVelocity = float.Parse(element.GetAttribute("ShootTargetVelocity"), CultureInfo.InvariantCulture);
            temp.bgmIndex = int.Parse(element.GetAttribute("BGMIdx"));
            temp.costRate = float.Parse(element.GetAttribute("CostRate"), CultureInfo.InvariantCulture);
            temp.rewardRate = float.Parse(element.GetAttribute("RewardRate"), CultureInfo.InvariantCulture);
            temp.targetSuccessRecover = int.Parse(element.GetAttribute("TargetSuccessRecover"));
            temp.targetFailReduction = int.Parse(element.GetAttribute("TargetFailReduction"));
            temp.airObjectNum = int.Parse(element.GetAttribute("AirObjectsNum"));
            // LoadProgress clamps each saved team level to this value.
            temp.maxLevel = int.Parse(element.GetAttribute("MaxLevel"));
            temp.passportIndex = int.Parse(element.GetAttribute("PassportIdx"));
            temp.ballIndex = int.Parse(element.GetAttribute("BallIndex"));
			temp.groundSpeed = float.Parse(element.GetAttribute("GroundSpeed"), CultureInfo.InvariantCulture);
            // bool.Parse accepts True or False in any letter case and throws on anything else.
            temp.doesCloudExists = bool.Parse(element.GetAttribute("Cloud"));
            // The cloud colour is read only for teams that have clouds; the others keep null.
            if (temp.doesCloudExists)
            {
                temp.cloudColor = element.GetAttribute("CloudColor");
            }

            temp.specialBalloon = bool.Parse(element.GetAttribute("SpecialBalloon"));
            temp.shopID = element.GetAttribute("ShopIDGoogle");
            temp.isTreasureAvailable = bool.Parse(element.GetAttribute("NationalTreasure"));
            temp.treasureIndex = int.Parse(element.GetAttribute("TreasureIndex"));
            teamProperties.Add(temp);

        }
        return teamProperties;
    }

}
