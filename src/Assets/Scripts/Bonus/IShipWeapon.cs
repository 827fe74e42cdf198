namespace MelriRia
{
	// A weapon of the space gems ship (the cannon and its beam): a strength potion makes it pull faster
	public interface IShipWeapon{
		void AddStrength();
		void RemoveStrength();
	}
}
