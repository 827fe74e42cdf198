using UnityEngine;
using MelriRia.Bonuses;

namespace MelriRia{
/// <summary>
/// A chest at the bottom of the mega ball peg wall: the ball that falls in gives its points and extra balls
/// </summary>
public class MegaBallChest : MonoBehaviour
{
	public int			m_ScoreValue;
	public int			m_RoundsValue;
	public GameObject	m_WinEffect;

	private MegaBallBonus m_Bonus;


	void Awake ()
	{
		m_Bonus = GetComponentInParent<MegaBallBonus>();
	}


	/// <summary>
	/// The ball fell in the chest: the bonus adds its values and starts the next round
	/// </summary>
	void OnTriggerEnter2D (Collider2D other)
	{
		// Only bodies with a Rigidbody2D count, so other colliders entering the trigger are
		// ignored.
		if (m_Bonus != null && other.GetComponent<Rigidbody2D>() != null)
		{
			m_Bonus.onChestEnter (this);
		}
	}


	/// <summary>
	/// Shows that the chest was won: a bounce of the chest and its win effect
	/// </summary>
	public void playWin ()
	{
		if (m_WinEffect != null)
		{
			m_WinEffect.SetActive (true);
		}

		Vector3 scale = transform.localScale;
		// Two ping-pong iterations grow the chest to 1.2x and back, 0.3 s in all. The scale is
		// read at call time, so a second call during the tween starts from the enlarged size.
		Go.to (transform, 0.15f, new GoTweenConfig ().scale (scale * 1.2f).setIterations (2, GoLoopType.PingPong));
	}
}
}
