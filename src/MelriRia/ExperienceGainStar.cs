/*
 * Holds a star's sprite renderer and particle system for other code to drive.
 */
using UnityEngine;

namespace MelriRia
{
    public class ExperienceGainStar : MonoBehaviour
    {
        public SpriteRenderer starSprite;
        public ParticleSystem particleSystem;
    }
}
