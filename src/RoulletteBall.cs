/*
 * Ball that keeps its separate sprite on its physics position and raises OnEnterSpike on collision
 * with an object tagged Spike.
 */
using UnityEngine;
using System;

public class RoulletteBall : SphereWorldGameObject 
{
	public GameObject mySprite;

	public Action OnEnterSpike;

	void Start () {
		base.Start();
	}
	
	void FixedUpdate () {
		base.FixedUpdate();
		mySprite.transform.position = transform.position;
	}

	void OnCollisionEnter2D(Collision2D collision) 
	{
		if (collision.gameObject.tag == "Spike")
		{
			if (OnEnterSpike != null)
				OnEnterSpike();
		}
	}
}
