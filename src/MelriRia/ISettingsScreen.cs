/*
 * A settings screen set up with a resource tag, device id and player, plus a close action.
 */
namespace MelriRia {
	public interface ISettingsScreen {
		void Construct(string resourceRequestTag, string device_id, IPlayer player);
		System.Action OnCloseAction { set; }
	}
}
