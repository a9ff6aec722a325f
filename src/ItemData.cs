/*
 * Loads the shop catalogue from the Item_Data XML resource into lists of shoe, coin and souvenir
 * records when the component wakes. Each reader loads and parses the whole file again, then walks
 * one section of the root chosen by position: the first child for shoes, the fourth for coins and
 * the fifth for souvenirs. Reordering sections in the XML therefore shifts what each reader sees.
 * Display text comes from LocalizationData tables, which must be filled before Awake runs.
 * PlayerData looks records up in these lists by id or by index.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Shoe record. ReadShoe always sets type to shoe, and shopID stays null unless ShowInShop is true.
/// </summary>
public class Shoe_Properties
{
    public ShopProductType.Product type;
    public int id;
    public string brand;
    public int brandIdx;
    public string name;
    public string effect;
    public string address;
    public string description;
    public Color dispColor;
    public int energyPool;
    public int chance;
    public int energyRestore;
    public int particleIndex;
    public int goldPrice;
    public bool isVisibleOnShop;
    public string shopID;
}

/// <summary>
/// Coin pack record built by ReadCoin; both store identifiers are copied as raw strings.
/// </summary>
public class Coins_Properties
{
    public ShopProductType.Product type;
    public int id;
    public int amount;
    public int spriteIdx;
    public string storeID;
    public string googleID;
}

/// <summary>
/// Holds no data; ReadManager only ever produces an empty list of these.
/// </summary>
public class Manager_Properties
{
}

/// <summary>
/// Souvenir record. rarityString is the localized label picked from rarity, and shoeID is kept as
/// the raw number from the file.
/// </summary>
public class Souvenir_Properties
{
    public ShopProductType.Product type;
    public int id;
    public string name;
    public string country;
    public int countryIdx;
    public int rarity;
    public string rarityString;
    public string description;
    public int sellPrice;
    public int shoeID;
}
public class ItemData : MonoBehaviour {
    /// <summary>
    /// The field initializers give empty lists, so lookups made before Awake see zero items rather
    /// than null. Awake never refills managerProperties, so it stays empty.
    /// </summary>
    public List<Shoe_Properties> shoesProperties = new List<Shoe_Properties>();
    public List<Coins_Properties> coinProperties = new List<Coins_Properties>();
    public List<Manager_Properties> managerProperties = new List<Manager_Properties>();
    public List<Souvenir_Properties> souvenirProperties = new List<Souvenir_Properties>();

    // Use this for initialization
    void Awake () {
        // Each call reloads and reparses the same resource. All three need
        // LocalizationData.GetInstance to hold its tables already.
        shoesProperties = ReadShoe("Item_Data", LocalizationData.GetInstance);
        coinProperties = ReadCoin("Item_Data");
        souvenirProperties = ReadSouvenir("Item_Data", LocalizationData.GetInstance);
	}
	
    /// <summary>
    /// Parses the shoe section into one record per child element, in file order. For a missing
    /// attribute GetAttribute returns an empty string, which int.Parse and bool.Parse reject with a
    /// FormatException, aborting the whole read.
    /// </summary>
    public static List<Shoe_Properties> ReadShoe(string filepath, LocalizationData locData)
    {
        TextAsset textAsset = (TextAsset)Resources.Load(filepath, typeof(TextAsset));
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(textAsset.text);

        List<Shoe_Properties> shoesProperties = new List<Shoe_Properties>();

        // The indexer returns the first child element named Item_Data, or null when the root has
        // another name.
        XmlElement root = xmldoc["Item_Data"];

        // Section 0 of the root holds the shoes.
        foreach (XmlElement element in root.ChildNodes[0].ChildNodes)
        {
            Shoe_Properties temp = new Shoe_Properties();

            temp.type = ShopProductType.Product.shoe;
            temp.id = int.Parse(element.GetAttribute("ID"));
            temp.brand = locData.shoesTable[element.GetAttribute("Brand")];
            temp.brandIdx = int.Parse(element.GetAttribute("BrandIdx"));
            temp.name = locData.shoesTable[element.GetAttribute("Name")];
            // Parsed before effect because the localized effect template receives this value as
            // its {0} argument; a restore of 15 puts 15 into the template.
            temp.energyRestore = int.Parse(element.GetAttribute("EnergyRestore"));
            temp.effect = string.Format(locData.gametextTable[element.GetAttribute("Effect")],temp.energyRestore);
            temp.address = element.GetAttribute("Address");
            temp.description = locData.shoesTable[element.GetAttribute("Description")];
            ColorUtility.TryParseHtmlString(element.GetAttribute("DisplayColor"), out temp.dispColor);
            temp.energyPool = int.Parse(element.GetAttribute("Energy"));
            temp.chance = int.Parse(element.GetAttribute("Chance"));
            temp.particleIndex = int.Parse(element.GetAttribute("Particle"));
            temp.goldPrice = int.Parse(element.GetAttribute("PriceGold"));
            temp.isVisibleOnShop = bool.Parse(element.GetAttribute("ShowInShop"));
            // Only shoes shown in the shop get a store id; hidden ones keep null.
            if(temp.isVisibleOnShop)
            {
                temp.shopID = element.GetAttribute("ShopIDGoogle");
            }
            shoesProperties.Add(temp);
        }
        return shoesProperties;
    }

    /// <summary>
    /// Follows the same loading pattern as ReadShoe but reads section 3. It needs no localization,
    /// since every coin field is a number or a raw id.
    /// </summary>
    public static List<Coins_Properties> ReadCoin(string filePath)
    {
        TextAsset textAsset = (TextAsset)Resources.Load(filePath, typeof(TextAsset));
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(textAsset.text);

        List<Coins_Properties> coinsProperties = new List<Coins_Properties>();

        XmlElement root = xmldoc["Item_Data"];

        foreach (XmlElement element in root.ChildNodes[3].ChildNodes)
        {
            Coins_Properties temp = new Coins_Properties();

            temp.type = ShopProductType.Product.coins;
            temp.id = int.Parse(element.GetAttribute("ID"));
            temp.amount = int.Parse(element.GetAttribute("Amount"));
            temp.spriteIdx = int.Parse(element.GetAttribute("Sprite"));
            temp.storeID = element.GetAttribute("StoreID");
            temp.googleID = element.GetAttribute("GoogleID");

            coinsProperties.Add(temp);

        }
        return coinsProperties;
    }

    /// <summary>
    /// Builds and returns a new empty list without loading any resource.
    /// </summary>
    public static List<Manager_Properties> ReadManager(string filePath)
    {
        List<Manager_Properties> managerProperties = new List<Manager_Properties>();
        return managerProperties;
    }

    /// <summary>
    /// Reads section 4. The rarity must be parsed before rarityString, because the label key is
    /// derived from it.
    /// </summary>
    public static List<Souvenir_Properties> ReadSouvenir(string filepath, LocalizationData locData)
    {
        TextAsset textAsset = (TextAsset)Resources.Load(filepath, typeof(TextAsset));
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(textAsset.text);

        List<Souvenir_Properties> souvenirProperties = new List<Souvenir_Properties>();

        XmlElement root = xmldoc["Item_Data"];

        foreach (XmlElement element in root.ChildNodes[4].ChildNodes)
        {
            Souvenir_Properties temp = new Souvenir_Properties();

            temp.type = ShopProductType.Product.souvenir;
            temp.id = int.Parse(element.GetAttribute("ID"));
            temp.name = locData.souvenirsTable[element.GetAttribute("Name")];
            temp.country = element.GetAttribute("Country");
            temp.countryIdx = int.Parse(element.GetAttribute("CountryIdx"));
            temp.rarity = int.Parse(element.GetAttribute("Rarity"));
            temp.description = locData.souvenirsTable[element.GetAttribute("Description")];
            temp.sellPrice = int.Parse(element.GetAttribute("SellPrice"));
            // Rarity 2 gives the key Rare, which is then looked up in the souvenir table; values
            // outside 0 to 7 give an empty key.
            temp.rarityString = locData.souvenirsTable[GetRarityString(temp.rarity)];
            temp.shoeID = int.Parse(element.GetAttribute("ShoeID"));

            souvenirProperties.Add(temp);
        }
        return souvenirProperties;
    }

    /// <summary>
    /// Maps a rarity number to its localization key. Rarities 4 and 5 share the same key, and
    /// anything outside 0 to 7 returns string.Empty.
    /// </summary>
    private static string GetRarityString(int rarity)
    {
        switch (rarity)
        {
            case 0:
                return "Common";
            case 1:
                return "Uncommon";
            case 2:
                return "Rare";
            case 3:
                return "Treasure";
            case 4:
                return "Mythical";
            case 5:
                return "Mythical";
            case 6:
                return "Passport";
            case 7:
                return "Secret";
            default:
                return string.Empty;
        }
    }
}
