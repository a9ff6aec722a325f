/*
 * Loads character names from the Game_Data XML resource, one entry per child of the root, in file
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class CharacterNameData
{
    public string manager;
    public string numberOne;
    public string numberTwo;
    public string numberTen;
}

public class MyClubInfo : MonoBehaviour
{
    public List<CharacterNameData> characterList = new List<CharacterNameData>();

    void Awake()
    {

        characterList = Read("Game_Data");

    }

    /// <summary>
    /// Walks the same Game_Data children as TeamData.Read, so entry i here and team i there come
    /// from the same element. A missing attribute yields an empty string rather than null, because
    /// GetAttribute returns string.Empty for it.
    /// </summary>
    public static List<CharacterNameData> Read(string filepath)
    {
        TextAsset textAsset = (TextAsset)Resources.Load(filepath, typeof(TextAsset));
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(textAsset.text);

        XmlElement root = xmldoc["Game_Data"];
        List<CharacterNameData> characterList = new List<CharacterNameData>();

        foreach (XmlElement element in root.ChildNodes)
        {
            CharacterNameData temp = new CharacterNameData();

            temp.manager = System.Convert.ToString(element.GetAttribute("Manager"));
            temp.numberOne = System.Convert.ToString(element.GetAttribute("NumberOne"));
            temp.numberTwo = System.Convert.ToString(element.GetAttribute("NumberTwo"));
            temp.numberTen = System.Convert.ToString(element.GetAttribute("NumberTen"));

            characterList.Add(temp);

        }
        return characterList;

    }

}
