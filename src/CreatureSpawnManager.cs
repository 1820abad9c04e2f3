using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Evmevan;
using UnityEngine;

/// <summary>
/// The creatures in play: the player's crabs where the world is touched, each unlocked queen's and special creature's
/// creatures on their interval, every active creature, and the special bullets they launch. A creature that swims past the top of the world is gone.
/// </summary>
public class CreatureSpawnManager : MonoSingleton<CreatureSpawnManager>
{
    public List<Creature> allActiveCreatures = new List<Creature>();

    // Where the queens' creatures come from.
    public BoxArea autoCreatureSpawnArea;
    public float despawnHeight = 1100f;
    public float extraCreatureSpacing = 60f;

    public event Action OnQueenSpawnUnlock;

    // Whether spawning has started: a special creature unlocked by the saved game waits for StartSpawning.
    private bool isSpawning;

    // Every creature made so far; an inactive one is spawned again for its own slot.
    private readonly List<Creature> spawnedCreatures = new List<Creature>();

    protected override void init()
    {
        base.init();
        MonoSingleton<InputManager>.Instance.OnTap += SpawnPlayerCreature;
        foreach (SpecialCreatureSlot slot in SpecialCreatureSystem.Instance.CreatureSlots.Values)
        {
            slot.OnUnlocked += unlocked =>
            {
                if (isSpawning)
                {
                    StartCoroutine(SpawnOnInterval(slot, slot.FinalSpawnInterval, false));
                }
            };
        }
    }

    /// <summary>Each queen bought before, and each special creature the player has, spawns on its interval.</summary>
    public void StartSpawning()
    {
        isSpawning = true;
        foreach (AutoCreatureSlot slot in AutoCreatureSystem.Instance.CreatureSlots)
        {
            if (!slot.IsLocked)
            {
                StartCoroutine(SpawnOnInterval(slot, slot.SpawnInterval, true));
            }
        }
        foreach (SpecialCreatureSlot slot in SpecialCreatureSystem.Instance.CreatureSlots.Values)
        {
            if (!slot.IsLocked)
            {
                StartCoroutine(SpawnOnInterval(slot, slot.FinalSpawnInterval, false));
            }
        }
    }

    /// <summary>A queen just bought: her banner shows, her first creature comes at once with the unlock effect, then
    /// one on each interval.</summary>
    public void UnlockAutoCreatureSpawn(AutoCreatureSlot slot)
    {
        MonoSingleton<UIManager>.Instance.crabUnlockedMessage.Show(string.Format(Language.Get("ui_textformat_queenunlocked"), slot.CreatureName), slot.CreatureThumbnailSprite);
        Creature creature = SpawnCreature(slot, autoCreatureSpawnArea.GetRandomPosition());
        MonoSingleton<EffectsManager>.Instance.PlayEffect(creature.unlockEffect, creature.Transform.position);
        StartCoroutine(SpawnOnInterval(slot, slot.SpawnInterval, true));
        OnQueenSpawnUnlock?.Invoke();
    }

    private IEnumerator SpawnOnInterval(CreatureSlot slot, float interval, bool isQueen)
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            // One creature, and for a queen one more for each the ExtraAutoCreature stat adds.
            for (int i = 0; i <= (isQueen ? MonoSingleton<GlobalStatSystem>.Instance.ExtraAutoCreature : 0); i++)
            {
                Creature creature = SpawnCreature(slot, autoCreatureSpawnArea.GetRandomPosition());
                MonoSingleton<EffectsManager>.Instance.PlayEffect(creature.spawnEffect, creature.Transform.position);
            }
        }
    }

    private void SpawnPlayerCreature(Vector3 position)
    {
        // In the co-op battle, taps are the battle's.
        if (MonoSingleton<CoopGameManager>.Instance.IsInCoopMode)
        {
            return;
        }
        MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedClicks);
        SpawnPlayerCreatures(position);
    }

    /// <summary>A creature of each of the player's slots that is unlocked, side by side from that point, and an extra
    /// one beside each for each the ExtraPlayerCreature stat adds.</summary>
    public void SpawnPlayerCreatures(Vector3 position)
    {
        int count = 0;
        foreach (CreatureSlot slot in PlayerCreatureSystem.Instance.CreatureSlots.FindAll(slot => !slot.IsLocked))
        {
            for (int i = 0; i <= MonoSingleton<GlobalStatSystem>.Instance.ExtraPlayerCreature; i++)
            {
                Creature creature = SpawnCreature(slot, position + new Vector3(extraCreatureSpacing * count++, 0f, 0f));
                MonoSingleton<EffectsManager>.Instance.PlayEffect(creature.spawnEffect, creature.Transform.position);
            }
        }
    }

    /// <summary>A creature of the slot at that point, facing up and turned to the active monster: a queen's aims
    /// across its body, a crab keeps its line if it would hit.</summary>
    private Creature SpawnCreature(CreatureSlot slot, Vector3 position)
    {
        Creature creature = spawnedCreatures.Find(spawned => spawned.OriginCreatureSlot == slot && !spawned.gameObject.activeSelf);
        if (creature == null)
        {
            creature = Instantiate(slot.Creature, transform).GetComponent<Creature>();
            creature.OriginCreatureSlot = slot;
            spawnedCreatures.Add(creature);
        }
        creature.Transform.DOKill();
        creature.Transform.position = new Vector3(position.x, position.y, 0f);
        creature.Transform.rotation = Quaternion.identity;
        creature.gameObject.SetActive(true);
        creature.RetargetMonster(MonsterSystem.Instance.ActiveMonster, slot.CreatureType == UpgradeSystem.CreatureUpgradeType.AutoCreature);
        return creature;
    }

    /// <summary>A new run: the queens stop spawning and the creatures in play are gone; the special creatures spawn on.</summary>
    public void PrestigeReset()
    {
        StopAllCoroutines();
        StartSpawning();
        foreach (Creature creature in allActiveCreatures.ToArray())
        {
            creature.Die();
        }
    }

    private void Update()
    {
        foreach (Creature creature in allActiveCreatures.ToArray())
        {
            if (creature.Transform.position.y > despawnHeight)
            {
                creature.Die();
            }
        }
    }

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
