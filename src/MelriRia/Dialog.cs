/*
 * Shows a one- or two-button dialog whose text is set through Construct. Construct must run before
 * any button is pressed, because dialogName is only set there. A press runs that button's callback
 * and then raises onDialogClose, which DialogManager uses to forget the dialog. Finally it closes
 * the screen. OnDestroy drops every callback and object reference.
 */
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
	public class Dialog : MonoBehaviour
	{
		/// <summary>
		/// The three text objects are resolved to ITextComponent before their text is set. An
		/// object without that component fails here.
		/// </summary>
		public void Construct (string name, string message, string button1Text, string button2Text)
		{
			button1TextComponent = (ITextComponent)button1TextObject.GetComponent (typeof(ITextComponent));
			button2TextComponent = (ITextComponent)button2TextObject.GetComponent (typeof(ITextComponent));
			messageTextComponent = (ITextComponent)messageTextObject.GetComponent (typeof(ITextComponent));

			messageTextComponent.text = message;
			button1TextComponent.text = button1Text;
			button2TextComponent.text = button2Text;
			
			dialogName = name;
		}
		
		Screen screen;

		public delegate void button1Press ();

		public button1Press onButton1Press;

		public delegate void button2Press ();

		public button2Press onButton2Press;
		
		public delegate void dialogClose (Dialog dialog);
		
		public event dialogClose onDialogClose;
		
		public tk2dUIItem button1;
		public tk2dUIItem button2;
		
		public GameObject button1TextObject;
		ITextComponent button1TextComponent;
		
		public GameObject button2TextObject;
		ITextComponent button2TextComponent;
		
		public GameObject messageTextObject;
		ITextComponent messageTextComponent;
		
		// Use this for initialization
		void Start ()
		{
			screen = GetComponent<Screen> ();
			button1.OnClick += press1;
			button2.OnClick += press2;
		}

        void OnDestroy()
        {
            onDialogClose = null;
            onButton1Press = null;
            onButton2Press = null;

            button1 = null;
            button2 = null;

            button1TextObject = null;
            button2TextObject = null;
            messageTextObject = null;
        }
		
		string dialogNameValue;
		
		public string dialogName {
			get {
				return dialogNameValue;
			}
			private set {
				dialogNameValue = value;
			}
		}
		
		/// <summary>
		/// The order matters: the button callback runs first, then onDialogClose removes the dialog
		/// from DialogManager, and the screen closes last.
		/// </summary>
		void press1 ()
		{
			if (onButton1Press != null) {
				onButton1Press ();
			}
			
			if (onDialogClose != null) {
				onDialogClose (this);
			}
			
			screen.Close ();
		}
		
		void press2 ()
		{
			if (onButton2Press != null) {
				onButton2Press ();
			}
			
			if (onDialogClose != null) {
				onDialogClose (this);
			}
			
			screen.Close ();
		}
		
		void Update ()
		{
			
		}
		

    }
}
