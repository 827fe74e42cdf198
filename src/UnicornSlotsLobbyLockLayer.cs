/*
 * Lock overlay for a lobby machine button. It writes the lock text and required level into text
 * components found on the assigned objects, looking them up again on every call. `Show` starts a
 * coroutine that only waits one frame.
 */
using UnityEngine;
using System.Collections;

public class UnicornSlotsLobbyLockLayer : MonoBehaviour {
    public GameObject _text;
    public GameObject _levelNum;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

    public void Show()
    {
        StartCoroutine(ShowPopupCoroutine());
    }


    private IEnumerator ShowPopupCoroutine()
    {
        yield return null;
    }

    public void SetText(string text)
    {
        ITextComponent tc = (ITextComponent)(_text.GetComponent(typeof(ITextComponent)));
        tc.text = text;
    }

    public void SetLevel(int level)
    {
        ITextComponent tc = (ITextComponent)(_levelNum.GetComponent(typeof(ITextComponent)));
        tc.text = level.ToString();
    }


}
