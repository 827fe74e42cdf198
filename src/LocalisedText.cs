/*
 * Shows localised text on a tk2d text mesh, keyed by its English text. The static Localise helper,
 * also used by LocalisedITextComponent, returns the translation when the language manager has the
 * key and otherwise returns the key itself.
 */
using UnityEngine;
using SmartLocalization;

public class LocalisedText : MonoBehaviour, ILocalisedText
{
    public string englishText;
    private tk2dTextMesh textMesh;

    void Awake()
    {
        textMesh = GetComponent<tk2dTextMesh>();
        // An empty key falls back to the mesh's current text, so a mesh typed in the editor
        // localises without extra setup.
        if (string.IsNullOrEmpty(englishText) && textMesh != null)
        {
            englishText = textMesh.text;
        }
        Refresh();
    }

    public void SetText(string text)
    {
        englishText = text;
        Refresh();
    }

    public void Refresh()
    {
        if (textMesh == null)
        {
            textMesh = GetComponent<tk2dTextMesh>();
        }
        if (textMesh != null)
        {
            textMesh.text = Localise(englishText);
        }
    }

    public static string Localise(string englishText)
    {
        if (string.IsNullOrEmpty(englishText) || !LanguageManager.Instance.HasKey(englishText))
        {
            // Localise(null) returns an empty string, and a key absent from the language manager
            // is returned unchanged.
            return englishText ?? string.Empty;
        }
        return LanguageManager.Instance.GetTextValue(englishText);
    }

    // Tokens a localised text may hold, each with its value (see NGUIText.ReplaceTokens).
    public static System.Collections.Generic.Dictionary<string, string> GetLocalizedTokens()
    {
        var tokens = new System.Collections.Generic.Dictionary<string, string>();
        // Without loaded game config the token map is returned empty.
        if (MelriRia.GameConfig.data != null)
        {
            tokens["[APP_NAME]"] = MelriRia.GameConfig.data.APP_NAME;
        }
        return tokens;
    }
}
