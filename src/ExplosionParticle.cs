using System;
using UnityEngine;

/// <summary>
/// A pooled particle that bursts out along a direction and slows to a stop, then flies to its target. On arrival
/// it raises OnTargetReached and switches itself off, ready to be handed out again. One given gravity instead flies
/// as thrown, falling, and arrives when it has fallen to its lower limit.
/// </summary>
public class ExplosionParticle : MonoBehaviour
{
    // Seconds the burst takes to slow from its force to a stop.
    private const float explosionDuration = 0.4f;

    // Units per second toward the target once the burst has stopped.
    private const float homingSpeed = 1500f;

    private Transform target;
    private Vector3 velocity;
    private float explosionTime;
    private float gravity;
    private float positionLimitY;

    public event Action<ExplosionParticle> OnTargetReached;

    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    /// <summary>Falls at gravity units per second squared, with no target.</summary>
    public void SetGravity(float gravity)
    {
        this.gravity = gravity;
        target = null;
    }

    /// <summary>The height at which a falling particle arrives.</summary>
    public void SetPositionLimitY(float positionLimitY)
    {
        this.positionLimitY = positionLimitY;
    }

    /// <summary>Starts a new flight: out along direction, at force units per second.</summary>
    public void SetExplosion(Vector3 direction, float force)
    {
        velocity = direction * force;
        explosionTime = 0f;
    }

    private void Update()
    {
        if (gravity != 0f)
        {
            velocity += Vector3.down * gravity * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
            if (transform.position.y <= positionLimitY)
            {
                // Landed: handed out again, it flies as a plain particle unless given gravity anew.
                gravity = 0f;
                if (OnTargetReached != null)
                {
                    OnTargetReached(this);
                }
                gameObject.SetActive(false);
            }
            return;
        }
        if (explosionTime < explosionDuration)
        {
            // The speed falls evenly to zero over the burst.
            transform.position += velocity * (1f - explosionTime / explosionDuration) * Time.deltaTime;
            explosionTime += Time.deltaTime;
            return;
        }
        // Without a target the particle stays where its burst left it.
        if (target == null)
        {
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, target.position, homingSpeed * Time.deltaTime);
        if (transform.position == target.position)
        {
            if (OnTargetReached != null)
            {
                OnTargetReached(this);
            }
            gameObject.SetActive(false);
        }
    }
}
