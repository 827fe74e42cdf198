using UnityEngine;
using System;

public class Jar : MonoBehaviour
{
	#region Public Members
	public Action<GameObject> onCoinHit;
	#endregion
	
	// Update is called once per frame
	void Update ()
	{	
	}

	/// <summary>
	/// Method called on coin collision
	/// </summary>
	/// <param name="coll">Coll.</param>
	void OnCollisionEnter2D( Collision2D coll )
	{
		// With no listener the collision is ignored; otherwise every contact is reported,
		// including repeats.
		if ( onCoinHit != null ) {
			onCoinHit( coll.gameObject );
		}
	}
}
