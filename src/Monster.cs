using UnityEngine;

/// <summary>
/// A monster the creatures swim at: it takes their damage, is healed by disabled creatures, and carries the gold
/// a monster of the current level is worth.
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

    public BigNumber maxHealth;
    public BigNumber health;
    public BigNumber gold;

    public Vector3 GetBodyPosition()
    {
        return body.position;
    }

    public float GetBodyRadius()
    {
        return bodyRadius;
    }

    /// <summary>Takes the damage, up to the health left, and returns what it took.</summary>
    public BigNumber ReceiveDamage(BigNumber damage)
    {
        BigNumber damageTaken = BigNumber.Min(damage, health);
        health = health - damageTaken;
        return damageTaken;
    }

    /// <summary>Heals by the creature's damage, up to full health.</summary>
    public void GainHealth(Creature creature)
    {
        health = BigNumber.Min(health + creature.OriginCreatureSlot.FinalDamage, maxHealth);
    }
}
