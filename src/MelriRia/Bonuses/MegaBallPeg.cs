using UnityEngine;

namespace MelriRia.Bonuses{
/// <summary>
/// Script that represents each of the pegs in the bonus
/// </summary>
public class MegaBallPeg : MonoBehaviour
{
	/// <summary>
	/// Must be assigned in the scene; every exit from this peg notifies it.
	/// </summary>
	public MegaBallBonus m_Bonus;


	/// <summary>
	/// Callback that handles when the ball leaves a peg
	/// </summary>
	void OnCollisionExit2D (Collision2D other)
	{
		//Script will call the information of the hitting step to the parent script
		m_Bonus.onPegCollosion (this);
	}
}
}
