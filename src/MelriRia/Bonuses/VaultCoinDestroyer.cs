/*
 * Destroys any object that enters this object's trigger, such as falling rewards that miss the
 * vault.
 */
namespace MelriRia.Bonuses
{
    using System;
    using UnityEngine;

    public class VaultCoinDestroyer : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D other)
        {
            UnityEngine.Object.Destroy(other.gameObject);
        }

        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
