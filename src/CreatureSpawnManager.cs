using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The creatures in play: every active creature, and the special bullets they launch.
/// </summary>
public class CreatureSpawnManager : MonoSingleton<CreatureSpawnManager>
{
    public List<Creature> allActiveCreatures = new List<Creature>();

    /// <summary>
    /// The garnet skill's bullet, launched when a lobster dodges: it deals that skill's percentage of the slot's
    /// damage to the active monster. It hits at once; its flight is art.
    /// </summary>
    public void LaunchGarnetSpecialBullet(Vector3 position, Vector3 direction, CreatureSlot creatureSlot)
    {
        Monster monster = MonsterSystem.Instance.ActiveMonster;
        if (monster == null)
        {
            return;
        }

        BigNumber damage = creatureSlot.FinalDamage * (MonoSingleton<GlobalStatSystem>.Instance.GarnetSpecialSkillDamageOnDodge / 100f);
        BigNumber trueDamageDealt = monster.ReceiveDamage(damage);
        if (trueDamageDealt > BigNumber.ZERO)
        {
            MonoSingleton<UIManager>.Instance.DisplayDamageNumber(trueDamageDealt, monster.GetBodyPosition(), false);
        }
    }
}
