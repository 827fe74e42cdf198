/*
 * Shows the number of free spins won by a scatter. Construct reads the tag and flag from the
 * machine settings, caches the text component, stores the win and completion callback, and shows
 * the win amount as the spin count. Start wires the close button, stops the spin sound and plays
 * the pop-up sound.
 */
using UnityEngine;
using System;
using DarkTonic.MasterAudio;

namespace MelriRia {
    [RequireComponent(typeof(Screen))]
    public class WinScatterScreen : MonoBehaviour, IScatterWinScreen
    {
        public System.Action onClosePressed;
        public tk2dUIItem m_CloseButton;
        public GameObject TextFreeSpinsObject;

        private ITextComponent m_TextFreeSpins;
        private Screen screen;
        private string resourceRequestTag;
        private bool mHasScatterSound;
        private System.Action<IWin> onComplete;
        private IWin _win;
    
        public void Construct(MachineSettings machineSettings, IWin win, System.Action<IWin> onComplete) {
            this.resourceRequestTag = machineSettings.MACHINE_TAG;
            this.mHasScatterSound = machineSettings.HAS_SCATTER_SOUND;

            this.m_TextFreeSpins = (ITextComponent) TextFreeSpinsObject.GetComponent(typeof(ITextComponent));
            this.onComplete = onComplete;
            this._win = win;

            FreeSpins = (int)win.getWinAmount();
        }
	    void Start () {
		    this.screen = GetComponent<Screen>();
		    m_CloseButton.OnClick += onClose;

		    SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("SCATTER_POP_UP_SOUND", this.resourceRequestTag));                       
	    }
		
	    /// <summary>
	    /// The setter writes the plain number with ToString; the getter parses the text back.
	    /// </summary>
	    public int FreeSpins
	    {
		    get
		    {
			    return int.Parse(m_TextFreeSpins.text);
		    }
		    set
		    {
			    m_TextFreeSpins.text = value.ToString();
		    }
	    }

	    /// <summary>
	    /// onComplete receives the win right after Close is requested, without waiting for the
	    /// close to finish; onClosePressed and the spin sound follow in the close callback.
	    /// </summary>
	    void onClose()
	    {
		    this.screen.Close( () =>
			    {				    
					if (onClosePressed != null) {
						onClosePressed();
					}
				    SoundManager.sharedManager().playSpinSound();
			    });
            if (onComplete != null) {
                onComplete(_win);
            }
	    }

	    void Update()
	    {
	    }
    }
}
