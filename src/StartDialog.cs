using UnityEngine;
using System;

public class StartDialog : MonoBehaviour
{
	public GoButton _goButton;

	public EventHandler OnDialogClose;

	// Use this for initialization
	void Start()
	{
		_goButton.OnClick += GoButtonClicked;
	}

	// Update is called once per frame
	void Update()
	{

	}

	void GoButtonClicked(object sender, EventArgs args)
	{
		// Hides itself before notifying, so handlers already see the dialog inactive.
		gameObject.SetActive(false);

		if (OnDialogClose != null)
		{
			OnDialogClose(this, EventArgs.Empty);
		}
	}
}
