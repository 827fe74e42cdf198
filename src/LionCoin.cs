using UnityEngine;
using System;

public class LionCoin : MonoBehaviour
{
	#region Public Members
	public Action<GameObject> onCoinHit;
	#endregion

	#region Private Members
	private bool m_bCollided = false;
	private bool m_CanCollide = false;	
	private float m_fTimer = 0;
	#endregion

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		// Counts frames, not seconds, so the 30-frame delay shortens or lengthens with frame rate.
		m_fTimer++;
		if (m_fTimer > 30)
			m_CanCollide = true;
	}	

	/// <summary>
	/// Method called on coin collision
	/// </summary>
	/// <param name="coll">Coll.</param>
	void OnCollisionEnter2D( Collision2D coll )
	{
		if ( onCoinHit != null ) {
			// Contacts before the delay are dropped, not queued; after the first reported hit, no
			// more follow.
			if( !m_bCollided && m_CanCollide )
			{
				m_bCollided = true;
				onCoinHit( coll.gameObject );
			}
		}
	}
}
