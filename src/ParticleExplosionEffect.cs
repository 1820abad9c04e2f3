using System;
using UnityEngine;

/// <summary>
/// Bursts particleAmount particles from ParticlePool out of this object's position; each then flies to
/// particleDestination. The trigger handler runs as each one lands, the complete handler once the last has landed (at
/// once when there are none).
/// </summary>
public class ParticleExplosionEffect : VisualEffect
{
    public Transform particleDestination;

    public int particleAmount;

    public float explosionForce = 1000f;

    public float explosionForceVariance = 100f;

    public float startAngle;

    public float endAngle = 360f;

    public ObjectPool ParticlePool { get; set; }

    /// <summary>Each burst keeps its own handlers, so a burst started while another is still flying ends on its own.</summary>
    public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
    {
        base.PlayEffect(onCompleteHandler, onTriggerHandler);
        int particlesLeft = particleAmount;
        if (particlesLeft <= 0)
        {
            onCompleteHandler?.Invoke();
            return;
        }
        Action<ExplosionParticle> landed = null;
        landed = particle =>
        {
            particle.OnTargetReached -= landed;
            onTriggerHandler?.Invoke();
            if (--particlesLeft == 0)
            {
                onCompleteHandler?.Invoke();
            }
        };
        for (int i = 0; i < particleAmount; i++)
        {
            GameObject particleObject = ParticlePool.RequestObject();
            ExplosionParticle particle = particleObject.GetComponent<ExplosionParticle>();
            particle.OnTargetReached += landed;
            particle.transform.position = transform.position;
            particle.SetTarget(particleDestination);
            Vector3 direction = Quaternion.AngleAxis(UnityEngine.Random.Range(startAngle, endAngle), Vector3.forward) * Vector3.up;
            particle.SetExplosion(direction, explosionForce + UnityEngine.Random.Range(-explosionForceVariance, explosionForceVariance));
            particleObject.SetActive(true);
        }
    }
}
