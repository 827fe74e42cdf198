/*
 * Turns a click on its tk2dUIItem, taken from the same object if none is set, into an
 * onWeaponSelect event with the button's weapon and object, unless Disable has turned the item
 * off.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class WeaponSelectButton : MonoBehaviour
	{
		public WeaponTypes weaponType;
		public tk2dUIItem button;

		public event Action<WeaponTypes, GameObject> onWeaponSelect;

		private void Awake()
		{
			if (button == null)
			{
				button = GetComponent<tk2dUIItem>();
			}
			button.OnClick += onButtonClick;
		}

		private void onButtonClick()
		{
			if (!button.enabled)
			{
				return;
			}

			if (onWeaponSelect != null)
			{
				onWeaponSelect(weaponType, gameObject);
			}
		}

		public void Enable()
		{
			button.enabled = true;
		}

		public void Disable()
		{
			button.enabled = false;
		}
	}
}
