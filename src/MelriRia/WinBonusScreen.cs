/*
 * Shows a bonus result amount and raises onClosePressed after the screen closes. Create loads the
 * prefab by name under the resource tag, instantiates it, runs Construct to cache the text
 * component and parents it under the given object. Start then wires the close button, stops the
 * spin sound and plays the result sound.
 */
using UnityEngine;
using System;

namespace MelriRia {
    [RequireComponent(typeof(Screen))]
    public class WinBonusScreen : MonoBehaviour
    {
	    public tk2dUIItem m_CloseButton;
	    public GameObject TextBonusWinObject;
	    private ITextComponent m_TextBonusWin;
	    private Screen screen;
	    private string resourceRequestTag;

        public delegate void closePressed();
        public event closePressed onClosePressed;

        public static WinBonusScreen Create(string resourceRequestTag, GameObject parent)
	    {
		    GameObject prefab = ResourceManager.sharedManager.LoadPrefab("winBonusScreen", resourceRequestTag);
		    GameObject instance = GameObject.Instantiate(prefab);
		    WinBonusScreen win  = instance.GetComponent<WinBonusScreen>();
		    win.Construct(resourceRequestTag);
		    instance.transform.parent = parent.transform;
		    return win;
	    }
	    
	    private void Construct(string resourceRequestTag)
	    {
		    this.resourceRequestTag = resourceRequestTag;
		    this.m_TextBonusWin = (ITextComponent) TextBonusWinObject.GetComponent(typeof(ITextComponent));
	    }

	    void Start () {
		    this.screen = GetComponent<Screen>();
		    m_CloseButton.OnClick += onClose;

		    SoundManager.sharedManager().stopSpinSound();
		    SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("BonusResultSoundWav01", this.resourceRequestTag));
	    }

	    /// <summary>
	    /// The setter formats and logs the amount; the getter parses the displayed text back.
	    /// </summary>
	    public long BonusWin
	    {
		    get
		    {
			    return long.Parse(m_TextBonusWin.text);
		    }
		    set
		    {
			    m_TextBonusWin.text = Tools.getNumericFormatString(value);
			    LogManager.sharedManager.Log(String.Format("Bonus Win {0}", value));
		    }
	    }

	    void onClose()
	    {
		    this.screen.Close( () =>
			    {
				    // Subscribers are notified after the close finishes and before the spin sound
				    // resumes.
				    this.onClosePressed();
				    SoundManager.sharedManager().playSpinSound();
				    
			    });
	    }

    }
}
