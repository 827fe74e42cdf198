using System.Collections;
using UnityEngine;

public class PandaSlotsLobbyMachineLockLayer : MonoBehaviour
{
    public GameObject _text;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Show()
    {
        // Unity starts coroutines only on an active object. This one waits one frame and then
        // ends.
        StartCoroutine(ShowPopupCoroutine());
    }

    // Action sequence for showing / hiding the popup
    private IEnumerator ShowPopupCoroutine()
    {
        yield return null;
    }

    public void SetText(string text)
    {
        // _text must carry a component implementing ITextComponent, or the assignment below
        // throws.
        var textObj = (ITextComponent)_text.GetComponent(typeof(ITextComponent));
        textObj.text = text;
    }
}
