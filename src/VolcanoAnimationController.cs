/*
 * Plays volcano effects on request. play records the requested animation, then starts one particle
 * system, shakes the object's transform by a small or big magnitude, or, for NONE, stops the shake
 * and every particle system. Only NONE stops anything: starting one effect leaves the others
 * running, and currentAnimation holds just the last request. Each particle reference may be left
 * empty and is checked for null. Shakes rely on the rest position taken in Awake.
 */
using UnityEngine;

public class VolcanoAnimationController : MonoBehaviour
{
    public enum AnimationType
    {
        NONE,
        ERUPTION,
        SHAKE_SMALL,
        SHAKE_BIG,
        BIRDS,
        SMOKE,
        METEORS
    }

    public ParticleSystem m_EruptionParticles;
    public ParticleSystem m_BirdsParticles;
    public ParticleSystem m_SmokeParticles;
    public ParticleSystem m_MeteorsParticles;
    public Vector3 m_SmallShakeMagnitude = new Vector3(4f, 4f, 0f);
    public Vector3 m_BigShakeMagnitude = new Vector3(12f, 12f, 0f);
    public float m_ShakeDuration = 1f;

    private Vector3 m_RestPosition;

    public AnimationType currentAnimation { get; private set; }

    /// <summary>
    /// Taken once, before any shake, so stopShake can restore it. If the object is moved after
    /// Awake, a stop snaps it back to this earlier spot.
    /// </summary>
    private void Awake()
    {
        m_RestPosition = transform.localPosition;
    }

    public void play(AnimationType animationType)
    {
        currentAnimation = animationType;
        switch (animationType)
        {
            case AnimationType.NONE:
                stopShake();
                if (m_EruptionParticles != null)
                    m_EruptionParticles.Stop();
                foreach (ParticleSystem particles in new ParticleSystem[] { m_BirdsParticles, m_SmokeParticles, m_MeteorsParticles })
                    if (particles != null)
                        particles.Stop();
                break;
            case AnimationType.ERUPTION:
                if (m_EruptionParticles != null)
                    m_EruptionParticles.Play();
                break;
            case AnimationType.SHAKE_SMALL:
                shake(m_SmallShakeMagnitude);
                break;
            case AnimationType.SHAKE_BIG:
                shake(m_BigShakeMagnitude);
                break;
            case AnimationType.BIRDS:
                if (m_BirdsParticles != null)
                    m_BirdsParticles.Play();
                break;
            case AnimationType.SMOKE:
                if (m_SmokeParticles != null)
                    m_SmokeParticles.Play();
                break;
            case AnimationType.METEORS:
                if (m_MeteorsParticles != null)
                    m_MeteorsParticles.Play();
                break;
        }
    }

    private void shake(Vector3 magnitude)
    {
        // Clearing the previous tween first means a new shake always starts from the rest
        // position. For example, SHAKE_BIG during a small shake starts from rest with magnitude
        // (12, 12, 0).
        stopShake();
        GoTweenConfig config = new GoTweenConfig().addTweenProperty(new ShakeTweenProperty(magnitude, GoShakeType.Position, 1, true));
        Go.to(transform, m_ShakeDuration, config);
    }

    private void stopShake()
    {
        // This kills every tween on this transform, not only shakes.
        Go.killAllTweensWithTarget(transform);
        transform.localPosition = m_RestPosition;
    }
}
