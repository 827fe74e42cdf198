/*
 * Adds a separate auto-spin toggle button to the base machine GUI. A shared flag is set by
 * showAutoSpin and cleared by disableAutoSpin. While it is set, manual spin requests are dropped
 * and the auto-spin button is not disabled during spins, so a press can still stop auto-spin.
 */
using UnityEngine;
using MelriRia;

public class MachineGUIVertical : MachineGUI
{
	public AutoSpinButton AutoSpinBtn;
	protected bool f_isAutoSpinInProgress;
	public GameObject payTableForGroundGO;

	protected override void Start()
	{
		base.Start();
		AutoSpinBtn.onPress += onAutoSpinPressed;
	}

	/// <summary>
	/// Overrides the base wiring so spin presses go through SpinPressed below, which ignores them
	/// while auto-spin runs.
	/// </summary>
	protected override void initSpinButton()
	{
		spinButton.onSpin += SpinPressed;
	}

	public override void SpinPressed(SPIN_SPEED_SETTINGS speed)
	{
		if(!f_isAutoSpinInProgress)
			base.SpinPressed(speed);
	}

	public override void setButtonsToInSpinState(bool isInSpin, MelriRia.MachineType machineType, bool enableStopSpin)
	{
		base.setButtonsToInSpinState(isInSpin, machineType, enableStopSpin);

		if(isInSpin)
		{
			// During auto-spin the button is left as it is, so the player can still press it to
			// end auto-spin.
			if(!f_isAutoSpinInProgress)
				MelriRia.Tools.disableButton(AutoSpinBtn.UIButton, "machineGui.v.btn.autospin");
		}
		else if (!f_isAutoSpinInProgress)
		{
			MelriRia.Tools.enableButton(AutoSpinBtn.UIButton, "machineGui.v.btn.autospin");
		}
	}

	/// <summary>
	/// Toggles on the flag. Starting sets the pressed look, then the flag and particles through
	/// showAutoSpin, then calls onAutoSpin. Stopping undoes each step in the same order and then
	/// calls onAutoSpinStopped.
	/// </summary>
	void onAutoSpinPressed()
	{
		if (!f_isAutoSpinInProgress)
		{
			AutoSpinBtn.setButtonPressedState(true);
			showAutoSpin();
			onAutoSpin();
		}
		else
		{
			AutoSpinBtn.setButtonPressedState(false);
			disableAutoSpin();
			onAutoSpinStopped();
		}
	}

	public override void showAutoSpin()
	{
		f_isAutoSpinInProgress = true;
		AutoSpinBtn.SetParticleState(true);
	}

	public override void disableAutoSpin()
	{
		f_isAutoSpinInProgress = false;
		AutoSpinBtn.SetParticleState(false);
	}
}
