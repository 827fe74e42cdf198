/*
 * Singleton that creates alert and dialog prefabs and tracks the open ones by name, so that one
 * name is shown at most once. Each dialog is added to the dictionary together with a close
 * callback. When the dialog reports closing, the callback unsubscribes and removes the entry,
 * which frees the name for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class DialogManager
	{
		private DialogManager ()
		{
			
		}

		/// <summary>
		/// Maps each open dialog's name to its instance. Entries are removed only through
		/// onDialogClose.
		/// </summary>
		Dictionary<string, Dialog> dialogsDictionary = new Dictionary<string, Dialog> ();
		
		public static readonly string EXIT_DIALOG_NAME = "EXIT_DIALOG";

        public static readonly string PURCHASE_ALERT = "PURCHASE_ALERT";

        private static readonly DialogManager instance = new DialogManager ();

		public static DialogManager sharedManager ()
		{ 
			return instance;
		}
		
		public bool isDialogDisplayed (string name)
		{
			return dialogsDictionary.ContainsKey (name);
		}

        void addDialogAndSetCallback(string key, Dialog newDialog)
        {
            dialogsDictionary.Add(key, newDialog);
            newDialog.onDialogClose += onDialogClose;
        }

		/// <summary>
		/// Returns null and logs a warning if a dialog with this name is already open. Otherwise it
		/// instantiates the "Alert" prefab and registers it under the name.
		/// </summary>
		public Dialog displayAlert (string name, string message, string button1Text, string resourceTag)
		{
			if (isDialogDisplayed (name)) {
				LogManager.sharedManager.LogWarnning ("DIALOG_MANAGER-dialog alearady exists");
				return null;
			}
			
			GameObject recourcePrefab = ResourceManager.sharedManager.LoadPrefab("Alert", resourceTag);

			GameObject dialog = GameObject.Instantiate (recourcePrefab);
			Dialog alert = dialog.GetComponent<Dialog> ();
			alert.Construct (name, message, button1Text, button1Text);

            addDialogAndSetCallback(name, alert);

			return alert;
		}

		/// <summary>
		/// Like displayAlert, but uses the "Dialog" prefab and sets two separate button labels.
		/// </summary>
		public Dialog displayDialog (string name, string message, string button1Text, string button2Text, string resourceTag)
		{
			if (isDialogDisplayed (name)) {
				LogManager.sharedManager.LogWarnning ("DIALOG_MANAGER-dialog alearady exists");
				return null;
			}
			
			GameObject recourcePrefab = ResourceManager.sharedManager.LoadPrefab("Dialog",resourceTag);
			
			GameObject dialog = GameObject.Instantiate (recourcePrefab);
			Dialog normalDialog = dialog.GetComponent<Dialog> ();
			normalDialog.Construct (name, message, button1Text, button2Text);
			
			addDialogAndSetCallback (name, normalDialog);
			
			return normalDialog;
		}
		
		/// <summary>
		/// Unsubscribes before removing the entry, so the manager keeps no handler on a closed
		/// dialog.
		/// </summary>
		void onDialogClose (Dialog dialog)
		{
			dialog.onDialogClose -= onDialogClose;
			
			dialogsDictionary.Remove (dialog.dialogName);
		}
	}

    
}
