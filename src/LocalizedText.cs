/*
 * Swaps a UI Text or 3D TextMesh to the active language. On Awake the component's authored text
 * becomes the lookup key and its font comes from LocalizationData.langFontTable by TextType. Each
 * enable registers the component in textOnScreen and replaces the text from gametextTable.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {

    public Text localizingText;
    public TextMesh localizingTextMesh;
    public TextType type;
    public string textKey;

    public enum TextType {title, subtitle, description}

	void Awake () {

        // Either component may be absent; when both exist, the TextMesh text becomes the key
        // because it is read second.
        localizingText = GetComponent<Text>();
        localizingTextMesh = GetComponent<TextMesh>();

        if (localizingText)
        {
            textKey = localizingText.text;

            // title uses font slot 0, subtitle uses slot 1, and description uses slot 2.
            if (type.Equals(TextType.title)) {
                localizingText.font = LocalizationData.GetInstance.langFontTable[0];
            }
            else if (type.Equals(TextType.subtitle)) {
                localizingText.font = LocalizationData.GetInstance.langFontTable[1];

            }
            else {
                localizingText.font = LocalizationData.GetInstance.langFontTable[2];
            }
        }

        if (localizingTextMesh)
        {
            textKey = localizingTextMesh.text;
            if (type.Equals(TextType.title))
            {
                localizingTextMesh.font = LocalizationData.GetInstance.langFontTable[0];
            }
            else if (type.Equals(TextType.subtitle))
            {
                localizingTextMesh.font = LocalizationData.GetInstance.langFontTable[1];

            }
            else
            {
                localizingTextMesh.font = LocalizationData.GetInstance.langFontTable[2];
            }
        }
    }

    void OnEnable()
    {
        // Awake runs before the first OnEnable, so textKey has already been read from the
        // component here.
        LocalizationData.GetInstance.textOnScreen.Add(this);
        SetText();
    }
    void OnDisable()
    {
        LocalizationData.GetInstance.textOnScreen.Remove(this);
    }

    public void SetText()
    {
        // A key that is missing from gametextTable leaves the displayed text unchanged.
        if (LocalizationData.GetInstance.gametextTable.ContainsKey(textKey)) {
            if (localizingText) {
                localizingText.text = LocalizationData.GetInstance.gametextTable[textKey];
            }

            if (localizingTextMesh) {
                localizingTextMesh.text = LocalizationData.GetInstance.gametextTable[textKey];
            }
        }
    }

    /// <summary>
    /// Changes the key and refreshes at once, so a key present in gametextTable shows its
    /// translation immediately.
    /// </summary>
    public void SetText(string newKey) {
        textKey = newKey;
        SetText();
    }
}
