/*
 * Shows a popup for a locked machine, with a header naming the requirement not yet met, and closes
 * the popup's own Screen when either the OK or the close button is clicked.
 */
using System;
using UnityEngine;
using TMPro;

namespace MelriRia
{

	[RequireComponent(typeof(Screen))]
	public class LockedMachinePopup: MonoBehaviour
	{
		//
		// Fields
		//
		private Screen _screen;

		public tk2dUIItem okButton;

		public tk2dUIItem closeButton;

		public TextMeshPro HeaderText;

		private Action _onCloseAction;

		//
		// Methods
		//
		public void configure(StageRequirements stageRequirments)
		{
			// With requiredLevel 10 the header reads "Level 10". If neither requirement is
			// positive, the header keeps whatever text it already had.
			if (0 < stageRequirments.requiredLevel)
			{
				this.HeaderText.text = "Level " + stageRequirments.requiredLevel;
			}
			// This is checked after the level, so a positive balance overwrites any level text
			// already set.
			if (0L < stageRequirments.requiredBalance)
			{
				this.HeaderText.text = "Balance " + Tools.getNumericFormatString(stageRequirments.requiredBalance);
			}
		}

		private void Start()
		{
			// RequireComponent guarantees a Screen on this GameObject, so the lookup has a
			// component to find.
			this._screen = base.GetComponent<Screen>();
			this.okButton.OnClick += new Action(this.onClose);
			this.closeButton.OnClick += new Action(this.onClose);
		}

		private void onClose()
		{
			this._screen.Close(delegate
			{
			});
		}

		private void Update()
		{
		}
	}
}
