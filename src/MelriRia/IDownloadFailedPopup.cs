/*
 * A popup for a failed download that calls back when it closes.
 */
using System;

namespace MelriRia
{
	public interface IDownloadFailedPopup
	{
		void Show(Action onPopupClose);
	}
}
