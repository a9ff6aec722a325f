/*
 * Loads the active language's text tables and fonts once at startup. Awake maps the device's
 * system language to a position among the XML root's children and to three fonts from fontTable,
 * then LoadData fills the four string tables from that child's attributes. LocalizedText
 * components later read langFontTable and gametextTable from here and register themselves in
 * textOnScreen.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class LocalizationData : Singleton<LocalizationData> {

    
    public Dictionary<string, string> clubTable = new Dictionary<string, string>();
    public Dictionary<string, string> shoesTable = new Dictionary<string, string>();
    public Dictionary<string, string> souvenirsTable = new Dictionary<string, string>();
    public Dictionary<string, string> gametextTable = new Dictionary<string, string>();
    
    //for test
    public List<string> testKey = new List<string>();
    public List<string> testValue = new List<string>();

    public List<LocalizedText> textOnScreen = new List<LocalizedText>();
    public List<Font> fontTable = new List<Font>();
    /// <summary>
    /// Indexed by LocalizedText.TextType: slot 0 for title, 1 for subtitle, 2 for description.
    /// </summary>
    public Font[] langFontTable = new Font[3];
    
    /// <summary>
    /// Position of the language element under the XML root: English is 0 and Korean is 1, so the
    /// data file must list languages in that order.
    /// </summary>
    int langIndex;

	void Awake() {
        if (instance) {
            Destroy(gameObject);
        }
        else {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        string langName;
        // fontTable needs at least six fonts, with 0–2 for English and 3–5 for Korean; any other
        // system language falls back to English.
        switch (Application.systemLanguage) {
            case SystemLanguage.English:
                langName = "English";
                langIndex = 0;
                langFontTable[0] = fontTable[0];
                langFontTable[1] = fontTable[1];
                langFontTable[2] = fontTable[2];
                break;
            case SystemLanguage.Korean:
                langName = "Korean";
                langIndex = 1;
                langFontTable[0] = fontTable[3];
                langFontTable[1] = fontTable[4];
                langFontTable[2] = fontTable[5];
                break;
            default:
                langName = "English";
                langIndex = 0;
                langFontTable[0] = fontTable[0];
                langFontTable[1] = fontTable[1];
                langFontTable[2] = fontTable[2];
                break;
        }
        // LoadData reads langIndex, so the switch above must run first.
        LoadData(langName);
    }

    void LoadData(string language)
    {
        clubTable.Clear();
        shoesTable.Clear();
        souvenirsTable.Clear();
        
        TextAsset textAsset = Resources.Load<TextAsset>("Localization_Data");

        XmlDocument xmlDoc = new XmlDocument();
        
        xmlDoc.LoadXml(textAsset.text);
        // The order of these children, not their names, selects the language.
        XmlNodeList list = xmlDoc.SelectSingleNode("Localization_Data").ChildNodes;

        XmlNode node = list.Item(langIndex).SelectSingleNode("Club");
        foreach (XmlAttribute xa in node.Attributes)  {
            clubTable.Add(xa.LocalName, xa.Value);
        }

        node = list.Item(langIndex).SelectSingleNode("Shoes");
        foreach (XmlAttribute xa in node.Attributes) {
            shoesTable.Add(xa.LocalName, xa.Value); 
        }

        node = list.Item(langIndex).SelectSingleNode("Souvenirs");
        foreach (XmlAttribute xa in node.Attributes) {
            souvenirsTable.Add(xa.LocalName, xa.Value);
        }

        // These keys are what LocalizedText looks up, namely the authored text of each Text or
        // TextMesh.
        node = list.Item(langIndex).SelectSingleNode("Gametext");
        foreach (XmlAttribute xa in node.Attributes) {
            gametextTable.Add(xa.LocalName, xa.Value);
        }

    }
}
