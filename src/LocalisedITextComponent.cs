/*
 * Shows localised text on a sibling ITextComponent. The English text serves as the lookup key, and
 * LocalisedText.Localise supplies the translation or falls back to the key itself.
 */
using UnityEngine;

public class LocalisedITextComponent : MonoBehaviour, ILocalisedText
{
    public string englishText;
    private ITextComponent textComponent;

    void Awake()
    {
        textComponent = (ITextComponent)GetComponent(typeof(ITextComponent));
        // With no key set in the inspector, the text already on the component becomes the key.
        if (string.IsNullOrEmpty(englishText) && textComponent != null)
        {
            englishText = textComponent.text;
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
        if (textComponent == null)
        {
            textComponent = (ITextComponent)GetComponent(typeof(ITextComponent));
        }
        if (textComponent != null)
        {
            textComponent.text = LocalisedText.Localise(englishText);
        }
    }
}
