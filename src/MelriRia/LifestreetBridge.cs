/*
 * Offers a static Track method that takes a URL and performs no action.
 */
using UnityEngine;

namespace MelriRia
{
	public class LifestreetBridge {

		public static void Track(string url) {
		}
	}
}
