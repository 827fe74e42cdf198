/*
 * Turns clicks, animation state and trigger contacts on a coin into three events, each raised with
 * the coin's GameObject as sender and only when a handler is attached.
 */
using System;
using UnityEngine;

public class CoinScript : MonoBehaviour
{
  private Animator animator;
  public EventHandler CoinCollected;
  public EventHandler CoinHitGround;
  public EventHandler CoinClicked;

  private void Start()
  {
    this.animator = this.GetComponentInChildren<Animator>();
    this.animator.speed = UnityEngine.Random.Range(0.3f, 0.5f);
  }

  private void Update()
  {
    if (Input.GetMouseButtonDown(0))
    {
      Vector2 vector2 = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
      // A zero direction makes the raycast a point test at the clicked world position, so only the
      // collider under the cursor can match.
      RaycastHit2D raycastHit2D = Physics2D.Raycast((Vector2) Camera.main.ScreenToWorldPoint((Vector3) vector2), Vector2.zero);
      if ((bool) raycastHit2D && raycastHit2D.collider.gameObject == gameObject && this.CoinClicked != null)
        this.CoinClicked(gameObject, null);
    }
    // Checked every frame, so CoinHitGround fires once per frame for as long as layer 0 stays in
    // the fall state.
    if (!this.animator.GetCurrentAnimatorStateInfo(0).IsName("CoinStack_fall") || this.CoinHitGround == null)
      return;
    this.CoinHitGround(gameObject, EventArgs.Empty);
  }

  private void OnTriggerEnter2D(Collider2D other)
  {
    if (!(other.tag == "CoinBucket") || this.CoinCollected == null)
      return;
    this.CoinCollected(gameObject, EventArgs.Empty);
  }

  private void OnDestroy()
  {
  }
}
