using DG.Tweening;
using UnityEngine;

/// <summary>
/// A monster the creatures swim at: it takes their damage and dies when its health runs out, is healed by disabled
/// creatures, now and then strikes the nearest creature in its reach, and carries the gold a monster of its level is
/// worth.
/// </summary>
public class Monster : MonoBehaviour
{
    public enum Type
    {
        Normal,
        Boss,
        DailyBoss,
        GoldenBoss,
        MiniBoss,
        CoopNormal,
        CoopBoss,
        XXXLMonster,
        Abysswyrm
    }

    public Type type;

    // Where creatures aim, and how far either side of it they still hit.
    public Transform body;
    public float bodyRadius;

    // How far from its body it strikes, how often, and how long its tongue takes to pull a struck creature in.
    public float attackRange = 350f;
    public float attackInterval = 3f;
    public float tongueDuration = 0.2f;

    public BigNumber maxHealth;
    public BigNumber health;
    public BigNumber gold;

    private float attackTimer;

    public Vector3 GetBodyPosition()
    {
        return body.position;
    }

    public float GetBodyRadius()
    {
        return bodyRadius;
    }

    /// <summary>Takes the damage, up to the health left, and returns what it took; the blow that takes the last of it
    /// kills the monster.</summary>
    public BigNumber ReceiveDamage(BigNumber damage)
    {
        BigNumber damageTaken = BigNumber.Min(damage, health);
        health = health - damageTaken;
        if (damageTaken > BigNumber.ZERO && health <= BigNumber.ZERO)
        {
            MonsterSystem.Instance.MonsterDied(this);
        }
        return damageTaken;
    }

    public void Kill()
    {
        ReceiveDamage(health);
    }

    /// <summary>Heals by the creature's damage, up to full health.</summary>
    public void GainHealth(Creature creature)
    {
        health = BigNumber.Min(health + creature.OriginCreatureSlot.FinalDamage, maxHealth);
    }

    /// <summary>A creature that reaches the body collides with it; on its interval the monster strikes.</summary>
    private void Update()
    {
        foreach (Creature creature in MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures.ToArray())
        {
            if (health <= BigNumber.ZERO)
            {
                return;
            }
            if (creature.CrabCollider.enabled && Vector3.Distance(creature.Transform.position, GetBodyPosition()) <= bodyRadius)
            {
                creature.CollideWithMonster(this);
            }
        }
        attackTimer += Time.deltaTime;
        if (attackTimer >= attackInterval)
        {
            attackTimer = 0f;
            Attack();
        }
    }

    /// <summary>Strikes the nearest living creature in reach; one that is hit is pulled in by the tongue and meets the
    /// body there.</summary>
    private void Attack()
    {
        Creature target = null;
        float nearest = attackRange;
        foreach (Creature creature in MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures)
        {
            float distance = Vector3.Distance(creature.Transform.position, GetBodyPosition());
            if (creature.currentState == Creature.State.Alive && distance <= nearest)
            {
                target = creature;
                nearest = distance;
            }
        }
        if (target != null && target.AttackedByMonster())
        {
            target.Transform.DOMove(GetBodyPosition(), tongueDuration);
        }
    }
}
