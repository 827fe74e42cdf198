using System;

namespace MelriRia
{
	// Popup shown when a stage download fails; closes by itself and then calls onPopupClose
	public interface IDownloadFailedPopup
	{
		void Show(Action onPopupClose);
	}
}
