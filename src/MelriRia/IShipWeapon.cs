/*
 * Marker interface for a ship weapon; it declares no members.
 */
namespace MelriRia {
	public interface IShipWeapon{
	}
}
