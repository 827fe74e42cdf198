/*
 * A bat that swings when Hit is called. Animation events open and close its collider, so only a
 * contact inside that window pushes the struck body along the normalized hit direction and raises
 * OnHit. The end of the swing animation raises OnHitMissed whether or not a hit happened.
 */
using System;
using UnityEngine;

public class BatScript : MonoBehaviour {

    public Vector2 _hitDirection;

    public EventHandler OnHit;
    public EventHandler OnHitMissed;

    private Animator _anim;

    void Start()
    {
        _anim = GetComponent<Animator>();
        // Normalizing once here means only the constant multiplier sets the force's size. A zero
        // vector stays zero, so nothing gets pushed.
        _hitDirection.Normalize();
        // The collider starts off, so the bat collides only between the animation events that turn
        // it on and off.
        SetColliderStatus(false);
    }
	void Update ()
	{
	    
	}

    void SetColliderStatus(bool enabled)
    {
        GetComponent<Collider2D>().enabled = enabled;
    }

    public void Hit()
    {
        // Contact is cleared before each swing so the animator starts from the not-yet-hit state;
        // a collision sets it back to true.
        _anim.SetBool("Contact", false);
        _anim.SetTrigger("Hit");
    }

    // The animation triggers it
    public void OnBatIsAboutToHit ()
    {
        SetColliderStatus(true);
    }

    // The animation triggers it
    public void OnHitAnimationCompleted()
    {
        SetColliderStatus(false);

        if (OnHitMissed != null)
            OnHitMissed(this, EventArgs.Empty);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        _anim.SetBool("Contact", true);

        Rigidbody2D rb = collision.collider.GetComponent<Rigidbody2D>();
        rb.AddForceAtPosition(500000 * _hitDirection, collision.contacts[0].point, ForceMode2D.Impulse);
        // Turning the collider off right after the first contact keeps one swing from pushing the
        // body again.
        SetColliderStatus(false);

        if (OnHit != null)
            OnHit(this, new BatHitEventArgs { HitPosition = collision.contacts[0].point });
    }
}

public class BatHitEventArgs : EventArgs
{
    public Vector2 HitPosition;
}
