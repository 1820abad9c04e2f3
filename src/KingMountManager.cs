using System.Collections;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The jade beetle mount of the monthly event, with the king crab on its back: whether the player has it summoned
/// (kept in the saved game), whether it is on the field, and the moves that take it between its place on the field
/// and its place in the Ancient Scarab pop-up. While it is summoned and on the field (not in the pop-up) it strikes
/// the monster on a cooldown, once per laser, each strike the crab's damage raised by the KingMountDamageIncrease stat;
/// Pause waits for a strike to end and holds the next until InstantResume.
/// </summary>
public class KingMountManager : MonoSingleton<KingMountManager>, ISaveGameDataHandler
{
    private class SaveData
    {
        public bool HasKingMount;
    }

    public KingMount kingMount;
    /// <summary>The king crab on its back, built from the player's custom creature.</summary>
    public KingMountKingCrab kingCrab;
    /// <summary>Where the mount stands on the field, and in the pop-up.</summary>
    public Vector3 gamePosition;
    public Vector3 uiPosition;
    public float switchDuration = 0.5f;
    /// <summary>Seconds between strikes, before the KingMountSkillCooldownReduce stat.</summary>
    public float attackCooldown = 10f;
    public float attackDuration = 1f;

    private SaveData data = new SaveData();
    private bool isPaused;
    private bool isInUi;
    private float attackCooldownLeft;

    public bool HasKingMount
    {
        get { return data.HasKingMount; }
        set { data.HasKingMount = value; }
    }

    /// <summary>Whether the mount is shown; shown again, it is whole (undissolved).</summary>
    public bool IsKingMountActive
    {
        get { return kingMount.gameObject.activeSelf; }
        set
        {
            if (value)
            {
                kingMount.bodySprite.SetAlpha(1f);
            }
            kingMount.gameObject.SetActive(value);
        }
    }

    public bool IsAttacking { get; private set; }

    public Transform KingMountTransform
    {
        get { return kingMount.transform; }
    }

    private float AttackCooldown
    {
        get { return attackCooldown * (100 - MonoSingleton<GlobalStatSystem>.Instance.KingMountSkillCooldownReduce) / 100f; }
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("KingMount", this);
        KingMountTransform.position = gamePosition;
        IsKingMountActive = HasKingMount;
        ResetAttackSkillCooldown();
        kingCrab.Init();
    }

    /// <summary>Holds the strikes; the yield waits for a strike under way to end.</summary>
    public CustomYieldInstruction Pause()
    {
        isPaused = true;
        return new WaitUntil(() => !IsAttacking);
    }

    /// <summary>Lets the strikes go on at once, from the cooldown where it stood.</summary>
    public void InstantResume()
    {
        isPaused = false;
    }

    public void ResetAttackSkillCooldown()
    {
        attackCooldownLeft = AttackCooldown;
    }

    /// <summary>Takes the mount off the field, ending any strike.</summary>
    public void UnsummonKingMount()
    {
        StopAllCoroutines();
        IsAttacking = false;
        IsKingMountActive = false;
    }

    public void ToggleKingCrabVisible(bool isVisible)
    {
        kingCrab.gameObject.SetActive(isVisible);
    }

    public void ToggleMountLightningPoints(bool isVisible)
    {
        foreach (GameObject lightningPoint in kingMount.lightningPoints)
        {
            lightningPoint.SetActive(isVisible);
        }
    }

    /// <summary>From the field to its place in the pop-up, where it does not strike.</summary>
    public Sequence SwitchToUiSequence()
    {
        isInUi = true;
        return DOTween.Sequence().Append(KingMountTransform.DOMove(uiPosition, switchDuration).SetEase(Ease.InOutCubic));
    }

    /// <summary>From the pop-up back to its place on the field, where it strikes again.</summary>
    public Sequence SwitchToGameSequence()
    {
        return DOTween.Sequence().Append(KingMountTransform.DOMove(gamePosition, switchDuration).SetEase(Ease.InOutCubic))
            .AppendCallback(() => isInUi = false);
    }

    /// <summary>Comes down from flight onto its place.</summary>
    public Sequence LandSequence()
    {
        return DOTween.Sequence().Append(kingMount.body.DOLocalMoveY(0f, 0.5f).SetEase(Ease.InCubic));
    }

    /// <summary>Closes its shell.</summary>
    public Sequence ShellSequence()
    {
        return DOTween.Sequence().Append(kingMount.shell.DOLocalRotate(Vector3.zero, 0.3f));
    }

    /// <summary>Fades the mount away over the duration.</summary>
    public Sequence DissolveMountSequence(float duration)
    {
        return DOTween.Sequence().Append(kingMount.bodySprite.DOToAlpha(0f, duration));
    }

    private void Update()
    {
        if (HasKingMount && IsKingMountActive && !isInUi && !isPaused && !IsAttacking)
        {
            attackCooldownLeft -= Time.deltaTime;
            if (attackCooldownLeft <= 0f)
            {
                StartCoroutine(Attack());
            }
        }
    }

    private IEnumerator Attack()
    {
        IsAttacking = true;
        GlobalStatSystem stats = MonoSingleton<GlobalStatSystem>.Instance;
        BigNumber damage = PlayerCreatureSystem.Instance.CreatureSlots[0].FinalDamage * ((100 + stats.KingMountDamageIncrease) / 100d);
        for (int i = 0; i < 1 + stats.KingMountLaserIncrease && MonsterSystem.Instance.ActiveMonster != null; i++)
        {
            MonsterSystem.Instance.ActiveMonster.ReceiveDamage(damage);
        }
        yield return new WaitForSeconds(attackDuration);
        IsAttacking = false;
        ResetAttackSkillCooldown();
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        data = JsonConvert.DeserializeObject<SaveData>(dataString);
        IsKingMountActive = HasKingMount;
    }
}
