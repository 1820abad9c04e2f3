/*
 * Drives one spawned creature. Each frame it moves along its up axis at a speed taken from its
 * CreatureSlot, or from its own moveSpeed when it has no slot. It reacts to monsters through the
 * state held in currentState. CollideWithMonster picks DealDamage, RecoverHealth or a plain
 * deactivation from that state, and both damage paths end in Die. AttackedByMonster runs when a
 * monster strikes the creature. It may return thorn damage, then asks CheckHitResult whether the
 * blow lands; on a hit it stops the creature and switches it to Bomb or Disabled, so the next
 * collision settles it. OnEnable and OnDisable keep the spawn manager's active list and the
 * per-spawn flags in step with activation.
 */
using UnityEngine;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public class Creature : MonoBehaviour
{
    public tk2dBaseSprite sprite;
    public tk2dSpriteAnimator animator;

    public Transform thisTransform;
    public State currentState;

    /// <summary>
    /// Cleared in OnDisable. A clone is tinted in OnEnable, earns the auto-spawn gold bonus on
    /// collision, and cannot mutate, earn critical gold or fire the garnet bullet.
    /// </summary>
    [HideInInspector]
    public bool isClone = false;
    /// <summary>
    /// Spent by CheckHitResult to block one hit. Until then DealDamage multiplies its damage by
    /// GetBubbleShieldMultiplier.
    /// </summary>
    [HideInInspector]
    public bool hasBubbleShield = false;
    /// <summary>
    /// Absorbs exactly one hit in CheckHitResult, and is tested before the bubble shield.
    /// </summary>
    [HideInInspector]
    public bool isInvincible = false;
    /// <summary>
    /// Set only by MutateCreature. DealDamage doubles damage while it is set.
    /// </summary>
    [HideInInspector]
    public bool isMutated = false;

    /// <summary>
    /// Read only when OriginCreatureSlot is null; otherwise the slot's FinalSpeed drives movement.
    /// </summary>
    public float moveSpeed;

    /// <summary>
    /// DealDamage, CheckHitResult, AttackedByMonster and MutateCreature read this without a null
    /// check, so it must be assigned before any collision.
    /// </summary>
    public CreatureSlot OriginCreatureSlot { get; set; }

    public Transform Transform
    {
        get { return thisTransform; }
    }

    private const float SPEED_MULTIPLIER = 2;
    /// <summary>
    /// Example: FinalSpeed 100 with both multipliers at their defaults gives currentSpeed 200, so
    /// ClipFps = (200 / 2) * 0.05 = 5.
    /// </summary>
    private const float CLIP_FPS_MULTIPLIER = 0.05f;

    /// <summary>
    /// Scales the slot or moveSpeed speed on top of SPEED_MULTIPLIER; 1 leaves the speed unchanged.
    /// </summary>
    public float variableSpeedMultiplier = 1;

    // Effect to play when spawned
    public EffectsManager.Effects spawnEffect = EffectsManager.Effects.Creature_Spawn_A;

    // Effect to play when unlocked
    public EffectsManager.Effects unlockEffect = EffectsManager.Effects.QueenUnlock_A;

    /// <summary>
    /// Holds the parent from before the first ChangeParent, so ResetParent returns there even after
    /// several reparentings.
    /// </summary>
    Transform previousParent;

    /// <summary>
    /// Filled lazily by CrabCollider rather than in Awake.
    /// </summary>
    Collider2D crabCollider;

    public Vector3 frozenScale = Vector3.one;

    /// <summary>
    /// Refreshed on every OnEnable: hit effects are skipped while the game is in power save mode.
    /// </summary>
    private bool hasHitEffect = true;

    public enum Family
    {
        None = 0,
        Krill = 1,
        Crab = 2,
        Lobster = 3
    }

    public enum HitResult
    {
        Hit,
        Dodged,
        Blocked,
        Invincible
    }

    /// <summary>
    /// Alive and Bomb creatures deal damage on contact, Disabled ones heal the monster, and
    /// Cinematic ones simply vanish. Dead and Frozen are ignored by CollideWithMonster.
    /// </summary>
    public enum State
    {
        Alive,
        Disabled,
        Dead,
        Bomb,
        Cinematic,
        Frozen
    }

    /// <summary>
    /// Gets the triggering collider of the creature
    /// </summary>
    public Collider2D CrabCollider
    {
        get
        {
            // The GetComponent lookup runs once, on the first access.
            if (crabCollider == null)
            {
                crabCollider = GetComponent<Collider2D>();
            }

            return crabCollider;
        }
    }

        private bool isMoveEnabled = true;

    /// <summary>
    /// Moves the creature only while movement is enabled. PauseCreature, Freeze, AttackedByMonster
    /// hits and OnDisable all clear that flag.
    /// </summary>
    protected virtual void Update()
    {
        if (isMoveEnabled)
        {
            // The transform's up vector is the heading, so rotating the creature through LookAt
            // steers it.
            Vector3 direction = thisTransform.up;

            float currentSpeed = 1;

            if (OriginCreatureSlot != null)
            {
                currentSpeed = OriginCreatureSlot.FinalSpeed * SPEED_MULTIPLIER * variableSpeedMultiplier;
            }
            else
            {
                currentSpeed = moveSpeed * SPEED_MULTIPLIER * variableSpeedMultiplier;
            }

            if (animator != null)
            {
                // The animation rate follows the movement speed, so faster creatures animate
                // faster.
                animator.ClipFps = (currentSpeed / 2) * CLIP_FPS_MULTIPLIER;
            }

            direction *= currentSpeed;

            // Scaling by deltaTime makes currentSpeed a distance per second that does not depend
            // on frame rate.
            thisTransform.position += direction * Time.deltaTime;
        }
    }

    /// <summary>
    /// Make the creature look at a target position
    /// </summary>
    /// <param name="targetPosition"></param>
    public void LookAt(Vector3 targetPosition)
    {
        // Atan2 takes (dx, dy), so the angle is measured from +Y toward +X. For a target directly
        // to the right, dx = 1 and dy = 0 give 90°; rotating by -90° about Z turns the up axis to
        // +X.
        float targetRotationAngle = Mathf.Atan2(targetPosition.x - thisTransform.position.x, targetPosition.y - thisTransform.position.y) * Mathf.Rad2Deg;
        thisTransform.rotation = Quaternion.AngleAxis(-targetRotationAngle, Vector3.forward);
    }

    /// <summary>
    /// Creature death
    /// </summary>
    public void Die()
    {
        // Effects are removed before deactivation. SetActive(false) runs OnDisable, which removes
        // the creature from the active list and clears its flags. Only afterwards is the state set
        // to Dead, so OnDisable still sees the previous state, for example Frozen.
        RemoveAllEffects();

        gameObject.SetActive(false);

        currentState = State.Dead;
    }

    #region Movement
    /// <summary>
    /// Start movement
    /// </summary>
    public void EnableMovement()
    {
        isMoveEnabled = true;
    }

    /// <summary>
    /// Stop movement
    /// </summary>
    public void DisableMovement()
    {
        isMoveEnabled = false;
    }

    public bool IsMovementEnabled
    {
        get { return isMoveEnabled; }
    }
    #endregion Movement

    #region Unity Life Cycle
    /// <summary>
    /// Registers the creature with the spawn manager only once the manager exists. Movement
    /// restarts on every activation.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (MonoSingleton<CreatureSpawnManager>.isInstanceReady)
        {            
            MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures.Add(this);
        }

        EnableMovement();

        // A Cinematic creature keeps its state through reactivation; every other state is reset to
        // Alive.
        if (currentState != State.Cinematic)
        {
            currentState = State.Alive;
        }

        hasHitEffect = !MonoSingleton<GameManager>.Instance.powerSaveMode;

        if (sprite != null)
        {
            if (isClone)
            {
                // Clones are drawn as half-transparent black; all others get their normal white
                // tint.
                sprite.color = new Color(0f, 0f, 0f, 0.5f);
            }
            else
            {
                sprite.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Clears the per-spawn flags so a reactivated object starts without shield, invincibility,
    /// mutation or clone status.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (MonoSingleton<CreatureSpawnManager>.isInstanceReady)
        {
            MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures.Remove(this);
        }

        DisableMovement();

        isClone = false;
        hasBubbleShield = false;
        isInvincible = false;
        isMutated = false;

        // Undoes what Freeze turned off. The Frozen state itself stays until OnEnable overwrites
        // it.
        if (currentState == State.Frozen)
        {
            CrabCollider.enabled = true;

            EnableAnimation();
        }
    }
    #endregion Unity Life Cycle

    #region Targeting   
    /// <summary>
    /// Change the state of the creature to retarget a monster
    /// </summary>
    /// <param name="monster"></param>
    /// <param name="forceRetarget">Whether to force retarget even if the current target is on range</param>
    public virtual void RetargetMonster(Monster monster, bool forceRetarget = false, bool useFakeYPosition = false)
    {
        if (monster == null)
        {
            return;
        }

        Vector3 targetMonsterPosition = monster.GetBodyPosition();

        Vector3 targetPosition;

        if (!useFakeYPosition)
        {
            targetPosition = MathUtils.CalculateLinearPositionAtY(thisTransform.position, thisTransform.up, targetMonsterPosition.y);
        }
        else
        {
            targetPosition = MathUtils.CalculateLinearPositionAtY(thisTransform.position, thisTransform.up, MonoSingleton<GameManager>.Instance.bossSpawnPosition.position.y + 200f);
        }

        float monsterRadius = monster.GetBodyRadius();

        if (forceRetarget)
        {
            targetPosition.x = Random.Range(targetMonsterPosition.x - monsterRadius, targetMonsterPosition.x + monsterRadius);
            LookAt(targetPosition);
        }
        else
        {
            if (targetPosition.x > targetMonsterPosition.x + monsterRadius)
            {
                targetPosition.x = Random.Range(targetMonsterPosition.x, targetMonsterPosition.x + monsterRadius);
                LookAt(targetPosition);
            }
            else if (targetPosition.x < targetMonsterPosition.x - monsterRadius)
            {
                targetPosition.x = Random.Range(targetMonsterPosition.x - monsterRadius, targetMonsterPosition.x);
                LookAt(targetPosition);
            }
        }
    }
    #endregion Targeting

    #region Collision
    /// <summary>
    /// Applies modifiers in a fixed order. Example: FinalDamage 100, a crit with multiplier 1.5 and
    /// extra 10 gives 160. Bomb with SelfDestruct 50 gives 80, the shield ×1.25 gives 100, mutation
    /// gives 200, and a boss with FinalDamageVsBoss 20 gives ×1.2 = 240. The creature always dies
    /// at the end.
    /// </summary>
    public void DealDamage(Monster monster)
    {
        bool criticalHit = false;
        BigNumber damage = OriginCreatureSlot.FinalDamage;

        // The slot's FinalCriticalChance is passed to RandomEx.Chance against 100.
        criticalHit = RandomEx.Chance(OriginCreatureSlot.FinalCriticalChance, 100);

        if (criticalHit)
        {
            float extraCriticalMultiplier = 0;

            damage = damage * (OriginCreatureSlot.FinalCriticalDamageMultiplier + extraCriticalMultiplier) + OriginCreatureSlot.FinalCriticalExtraDamage;

            CriticalShakeCamera();

            MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedCriticals, 1);
        }

        if (currentState == State.Bomb)
        {
            // SelfDestruct is a percentage of the damage already computed.
            damage *= (OriginCreatureSlot.SelfDestruct / 100f);
        }

        if (hasBubbleShield)
        {
            damage *= GetBubbleShieldMultiplier();
        }

        if (isMutated)
        {
            damage *= 2f;
        }

        if (monster.type == Monster.Type.Boss || monster.type == Monster.Type.DailyBoss || monster.type == Monster.Type.GoldenBoss || monster.type == Monster.Type.MiniBoss || monster.type == Monster.Type.CoopBoss || monster.type == Monster.Type.Abysswyrm)
        {
            // The multiplier exceeds 1 only when FinalDamageVsBoss is positive, so zero or
            // negative values never reduce boss damage.
            if (OriginCreatureSlot.FinalDamageVsBossMultiplier > 1)
            {
                damage *= OriginCreatureSlot.FinalDamageVsBossMultiplier;
            }
        }

        // Only a positive result from ReceiveDamage shows a damage number.
        BigNumber trueDamageDealt = monster.ReceiveDamage(damage);

        if (trueDamageDealt > BigNumber.ZERO)
        {
            MonoSingleton<UIManager>.Instance.DisplayDamageNumber(trueDamageDealt, thisTransform.position, criticalHit);
        }

        switch (currentState)
        {
            case State.Alive:
                if (criticalHit)
                {
                    MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.CRAB_CRITICAL_HIT);
                }
                else
                {
                    MonoSingleton<AudioManager>.Instance.PlaySoundEffect(RandomEx.Choice(CRAB_HIT_SOUNDS));
                }
                break;
            case State.Bomb:
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SHADOW_SWARM_EXPLODE);
                break;
        }

        // Critical hits by non-clone Crab-family creatures during gameplay pay gold equal to a
        // percentage of the current level's monster gold.
        if (MonoSingleton<GameManager>.Instance.CurrentGameState == GameManager.State.GAMEPLAY && !isClone && criticalHit
            && OriginCreatureSlot.CreatureFamily == Family.Crab && MonoSingleton<GlobalStatSystem>.Instance.EmeraldSpecialSkillGoldOnCritical > 0)
        {
            BigNumber gold = PlayerSystem.Instance.GetCurrentLevelMonsterGold() * (MonoSingleton<GlobalStatSystem>.Instance.EmeraldSpecialSkillGoldOnCritical / 100f);

            // Rounds tiny payouts up to at least one gold.
            gold = BigNumber.Max(gold, BigNumber.ONE);

            PlayerSystem.Instance.AddGold(gold);

            MonoSingleton<CoinManager>.Instance.CreateCoinDrop(gold, thisTransform.position, MonoSingleton<CoinManager>.Instance.coinDropArea.GetRandomPosition());
        }

        // Die runs before the hit effect; the effect reads only the position, which deactivation
        // does not change.
        Die();
        // Play hit effect
        if (hasHitEffect)
        {
            // LookRotation points the effect away from the monster's body center.
            MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.Creature_Hit, thisTransform.position, Quaternion.LookRotation(thisTransform.position - monster.GetBodyPosition()));
        }
    }

    /// <summary>
    /// A creature disabled by a monster hit feeds health back to the monster on contact, then dies
    /// with the death effect.
    /// </summary>
    public void RecoverHealth(Monster monster)
    {
        monster.GainHealth(this);

        Die();

        MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.Creature_Death, thisTransform.position, Quaternion.LookRotation(thisTransform.position - monster.GetBodyPosition()));
    }

    /// <summary>
    /// Frozen and Dead creatures fall through the switch and are left untouched.
    /// </summary>
    public void CollideWithMonster(Monster monster)
    {
        switch (currentState)
        {
            case State.Alive:
                // A clone colliding while Alive during gameplay grants a percentage of the level's
                // monster gold, at least one, before dealing damage.
                if (MonoSingleton<GameManager>.Instance.CurrentGameState == GameManager.State.GAMEPLAY && isClone && MonoSingleton<GlobalStatSystem>.Instance.SkillAutoSpawnEnhance > 0)
                {
                    BigNumber gold = PlayerSystem.Instance.GetCurrentLevelMonsterGold() * (MonoSingleton<GlobalStatSystem>.Instance.SkillAutoSpawnEnhance / 100f);

                    gold = BigNumber.Max(gold, BigNumber.ONE);

                    PlayerSystem.Instance.AddGold(gold);

                    if (MonoSingleton<GameManager>.Instance.CurrentGameState == GameManager.State.GAMEPLAY)
                    {
                        MonoSingleton<CoinManager>.Instance.CreateCoinDrop(gold, thisTransform.position, MonoSingleton<CoinManager>.Instance.coinDropArea.GetRandomPosition());
                    }
                    else
                    {
                        PlayerSystem.Instance.AddDisplayedGold(gold);
                    }
                }

                DealDamage(monster);
                break;
            case State.Bomb:
                DealDamage(monster);
                break;
            case State.Disabled:
                RecoverHealth(monster);
                break;
            case State.Cinematic:
                gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Check if the monster attack successfully hit the creature
    /// </summary>
    /// <returns>Whether the attack hit, was dodged, was blocked or met invincibility</returns>
    public HitResult CheckHitResult()
    {
        if (isInvincible)
        {
            isInvincible = false;
            return HitResult.Invincible;
        }
        else if (hasBubbleShield)
        {
            hasBubbleShield = false;
            RemoveEffect("GeneticSplit_BubbleShield");
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.BUBBLE_SHIELD_POP);
            return HitResult.Blocked;
        }

        int dodgeChance = OriginCreatureSlot.FinalDodgeChance;

        bool dodged = RandomEx.Chance(dodgeChance, 100);

        if (dodged)
        {
            return HitResult.Dodged;
        }
        else
        {
            return HitResult.Hit;
        }
    }

    /// <summary>
    /// Behaviour when the creature is attacked by a monster
    /// </summary>
    public virtual bool AttackedByMonster()
    {
        bool applyAutoReturn = true;

        if (currentState == State.Cinematic)
        {
            return true;
        }
        else if (currentState != State.Alive)
        {
            return false;
        }

        // Thorn returns a percentage of FinalDamage to the active monster before the hit roll.
        // Example: FinalDamage 200 with Thorn 25 deals 50.
        if (OriginCreatureSlot.Thorn > 0)
        {
            BigNumber damage = OriginCreatureSlot.FinalDamage;

            damage *= (OriginCreatureSlot.Thorn / 100f);

            // Thorn damage below one is skipped entirely, including its sound.
            if (damage >= BigNumber.ONE)
            {
                BigNumber trueDamageDealt = MonsterSystem.Instance.ActiveMonster.ReceiveDamage(damage);

                if (trueDamageDealt > BigNumber.ZERO)
                {
                    MonoSingleton<UIManager>.Instance.DisplayDamageNumber(trueDamageDealt, thisTransform.position, false);
                }

                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SHADOW_SWARM_COUNTER);
            }
        }

        Creature.HitResult hitResult = CheckHitResult();

        // Dodge and invincibility share the dodge text. Non-clone Lobsters may also fire the
        // garnet bullet along their heading.
        if (hitResult == HitResult.Dodged || hitResult == HitResult.Invincible)
        {
            applyAutoReturn = false;
            MonoSingleton<UIManager>.Instance.DisplayDodgeText(thisTransform.position);

            if (!isClone && OriginCreatureSlot.CreatureFamily == Family.Lobster && MonoSingleton<GlobalStatSystem>.Instance.GarnetSpecialSkillDamageOnDodge > 0)
            {
                MonoSingleton<CreatureSpawnManager>.Instance.LaunchGarnetSpecialBullet(thisTransform.position, thisTransform.up, OriginCreatureSlot);
            }
        }
        else if (hitResult == HitResult.Blocked)
        {
            applyAutoReturn = false;
            MonoSingleton<UIManager>.Instance.DisplayBlockText(thisTransform.position);
        }
        else
        {
            // Any positive SelfDestruct turns a hit creature into a bomb that still deals reduced
            // damage on contact; otherwise it becomes a Disabled creature that heals the monster.
            DisableMovement();

            if (OriginCreatureSlot.SelfDestruct > 0)
            {
                currentState = State.Bomb;
            }
            else
            {
                currentState = State.Disabled;
            }
        }

        return applyAutoReturn;
    }
    #endregion Collision

    #region Parenting
    /// <summary>
    /// SetParent with worldPositionStays true keeps the creature where it is on screen while
    /// changing its parent.
    /// </summary>
    public void ChangeParent(Transform newParent)
    {
        if (previousParent == null)
        {
            previousParent = thisTransform.parent;
        }

        thisTransform.SetParent(newParent, true);
    }

    public void ResetParent()
    {
        if (previousParent != null && thisTransform != null)
        {
            thisTransform.SetParent(previousParent, true);
        }
    }
    #endregion Parenting

    #region Attached Effects
    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each key must be removed before it is attached
    /// again.
    /// </summary>
    public void AttachEffect(string key, AttachedEffect effect, bool followRotation = false)
    {
        attachedEffects.Add(key, effect);
        effect.AttachTo(thisTransform, followRotation);
    }

    /// <summary>
    /// Every effect is told to remove itself before the dictionary is emptied; Die and Freeze rely
    /// on this.
    /// </summary>
    public void RemoveAllEffects()
    {
        foreach (var effect in attachedEffects)
        {
            effect.Value.Remove();
        }

        attachedEffects.Clear();
    }

    public void RemoveEffect(string key)
    {
        if (attachedEffects.ContainsKey(key))
        {
            attachedEffects[key].Remove();
            attachedEffects.Remove(key);
        }
    }

    private Dictionary<string, AttachedEffect> attachedEffects = new Dictionary<string, AttachedEffect>();

    #endregion Attached Effects

    /// <summary>
    /// Only non-clone Main and AutoCreature slots mutate, and only once per spawn. Each type takes
    /// its own smokescreen from the object pool. The smokescreen follows rotation and is activated
    /// after it is attached.
    /// </summary>
    public void MutateCreature()
    {
        if (isClone || isMutated)
        {
            return;
        }

        if (OriginCreatureSlot.CreatureType == UpgradeSystem.CreatureUpgradeType.Main || OriginCreatureSlot.CreatureType == UpgradeSystem.CreatureUpgradeType.AutoCreature)
        {
            isMutated = true;

            if (OriginCreatureSlot.CreatureType == UpgradeSystem.CreatureUpgradeType.Main)
            {
                var mutatedSmokescreenPool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("Smokescreen_Mutated");
                var smokescreenInstance = mutatedSmokescreenPool.RequestObject();

                AttachEffect("Smokescreen_Mutated", smokescreenInstance.GetComponent<AttachedEffect>(), true);

                smokescreenInstance.SetActive(true);
            }
            else
            {
                var mutatedSmokescreenPool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("Smokescreen_Mutated_Queen");
                var smokescreenInstance = mutatedSmokescreenPool.RequestObject();

                AttachEffect("Smokescreen_Mutated_Queen", smokescreenInstance.GetComponent<AttachedEffect>(), true);

                smokescreenInstance.SetActive(true);
            }
        }
    }

    public void PauseCreature()
    {
        DisableMovement();
    }

    public void ResumeCreature()
    {
        EnableMovement();
    }

    /// <summary>
    /// Override point for subclasses that shake differently on critical hits.
    /// </summary>
    protected virtual void CriticalShakeCamera()
    {
        MonoSingleton<GameManager>.Instance.ShakeCamera(0.2f, 15f, 20, 40f);
    }

    /// <summary>
    /// Override point; DealDamage applies this factor while hasBubbleShield is set.
    /// </summary>
    protected virtual float GetBubbleShieldMultiplier()
    {
        return 1.25f;
    }

    static Audio[] CRAB_HIT_SOUNDS = { Audio.CRAB_HIT_1, Audio.CRAB_HIT_2, Audio.CRAB_HIT_3 };

    /// <summary>
    /// Removes the creature from collisions by disabling its collider and stops its animation;
    /// OnDisable restores both.
    /// </summary>
    public void Freeze()
    {
        currentState = State.Frozen;
        DisableMovement();

        RemoveAllEffects();
        DisableAnimation();

        CrabCollider.enabled = false;
    }

    /// <summary>
    /// Shrinks the sprite to nothing and halts movement; AbyssWarpEnd reverses both.
    /// </summary>
    public void AbyssWarpStart()
    {
        DisableMovement();

        RemoveAllEffects();

        sprite.DOToScale(Vector3.zero, 0.3f);
    }

    public void AbyssWarpEnd(Vector3 pos)
    {
        EnableMovement();

        sprite.DOToScale(Vector3.one, 0.3f);

        // The integer Random.Range excludes its upper bound, so each offset falls in -200..199
        // around pos.
        thisTransform.position = new Vector3(pos.x + Random.Range(-200, 200), pos.y + Random.Range(-200, 200), thisTransform.position.z);

        // Retargets with the fake boss y, not the monster's body y.
        RetargetMonster(MonsterSystem.Instance.ActiveMonster, false, true);
    }
	
	public virtual void EnableAnimation() {
		animator.Play();
	}
	
	public virtual void DisableAnimation() {
		animator.Stop();
	}
}
