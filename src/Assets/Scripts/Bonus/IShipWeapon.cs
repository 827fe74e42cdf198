namespace MelriRia {
	public interface IShipWeapon{
		void AddStrength();
		void RemoveStrength();
	}
}
