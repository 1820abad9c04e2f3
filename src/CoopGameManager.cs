using System;
using System.Collections;
using System.Collections.Generic;
using Evmevan;
using UnityEngine;

/// <summary>
/// The co-op battle mode: entered from the reptile pop-up behind its scene transition, it sets the co-op monster of the
/// chosen difficulty against the player's custom creature, whose lightning strikes it at each tap on a lightning bug,
/// and the helpers' creatures, which strike each second, until it dies or the time runs out. The result tells the war
/// points won and lists the helpers to thank; its button leaves the mode, back to the co-op pop-ups.
/// </summary>
public class CoopGameManager : MonoSingleton<CoopGameManager>
{
    public GameObject coopScene;
    public LightningBug[] lightningBugs;
    public tk2dTextMesh monsterHealthText;
    public tk2dTextMesh timeLeftText;
    public GameObject resultPanel;
    public tk2dTextMesh resultText;
    public CoopHelperListItem[] helperListItems;
    public SpriteButton returnButton;
    public CoopSceneTransitionInEffect transitionInEffect;
    public CoopSceneTransitionOutEffect transitionOutEffect;

    public event Action<Monster> OnCoopMonsterDied;
    public event Action OnEnterCoopMode;

    private bool isBattleRunning;
    private float battleTimeLeft;

    /// <summary>Whether the player is in the co-op battle's scene.</summary>
    public bool IsInCoopMode { get; private set; }

    protected override void init()
    {
        base.init();
        // Co-op monsters die as every monster does; their type tells them apart.
        MonsterSystem.Instance.OnMonsterDied += monster =>
        {
            if (monster.type == Monster.Type.CoopNormal || monster.type == Monster.Type.CoopBoss)
            {
                OnCoopMonsterDied?.Invoke(monster);
                EndBattle(true, MonoSingleton<CoopManager>.Instance.AddCoopMonsterKill(monster));
            }
        };
        Array.ForEach(lightningBugs, bug => bug.OnTap += LightningBugTapHandler);
        MonoSingleton<PollingHelper>.Instance.OnOneSecondInterval += HelpersStrike;
        returnButton.OnClick += LeaveCoopMode;
    }

    /// <summary>Enters the battle: behind the transition, the co-op pop-ups close and the co-op monster of the chosen
    /// difficulty comes (the special boss once five reptiles are killed), with the lightning bugs and the time.</summary>
    public void EnterCoopMode()
    {
        OnEnterCoopMode?.Invoke();
        transitionInEffect.PlayEffect(() =>
        {
            IsInCoopMode = true;
            MonoSingleton<PopUpManager>.Instance.HidePopUp(PopUpManager.PopUpType.COOP_REPTILE, true);
            MonoSingleton<PopUpManager>.Instance.HidePopUp(PopUpManager.PopUpType.COOP_MAIN, true);
            MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
            CoopManager coop = MonoSingleton<CoopManager>.Instance;
            MonsterSystem.Instance.SpawnCoopMonster(coop.SelectedDifficulty, coop.NormalReptileKillCount >= 5);
            coopScene.SetActive(true);
            resultPanel.SetActive(false);
            Array.ForEach(lightningBugs, bug => bug.SetActive(true));
            battleTimeLeft = FormulaSettings.Instance.coopVars.battleTime;
            isBattleRunning = true;
            transitionOutEffect.PlayEffect(null, null);
        }, null);
    }

    /// <summary>Back from the battle, behind the transition, to the co-op pop-up and the reptile pop-up.</summary>
    private void LeaveCoopMode()
    {
        transitionInEffect.PlayEffect(() =>
        {
            IsInCoopMode = false;
            coopScene.SetActive(false);
            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.COOP_MAIN, true);
            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.COOP_REPTILE, true);
            transitionOutEffect.PlayEffect(null, null);
        }, null);
    }

    /// <summary>The tutorial's way in: it counts as entering co-op mode, with no battle.</summary>
    public IEnumerator EnterCoopTutorialCoroutine()
    {
        OnEnterCoopMode?.Invoke();
        yield break;
    }

    private void Update()
    {
        if (!isBattleRunning)
        {
            return;
        }
        battleTimeLeft -= Time.deltaTime;
        UpdateBattleTexts();
        if (battleTimeLeft <= 0f)
        {
            MonsterSystem.Instance.coopMonster.gameObject.SetActive(false);
            EndBattle(false, 0);
        }
    }

    private void UpdateBattleTexts()
    {
        Monster monster = MonsterSystem.Instance.coopMonster;
        monsterHealthText.SetText(string.Format("{0}/{1}", monster.health.ToGameDisplayString(), monster.maxHealth.ToGameDisplayString()));
        timeLeftText.SetText(Mathf.Max(0f, battleTimeLeft).ToString("0.0"));
    }

    /// <summary>A tapped bug's lightning strikes with the player's creature: its damage, critical by its chance.</summary>
    private void LightningBugTapHandler(LightningBug bug)
    {
        if (!isBattleRunning)
        {
            return;
        }
        CustomCreatureSlot slot = MonoSingleton<CustomCreatureManager>.Instance.PlayerCustomCreatureSlot;
        bool isCritical = UnityEngine.Random.Range(0, 100) < slot.FinalCriticalChance;
        Strike(isCritical ? slot.FinalDamage * slot.FinalCriticalDamageMultiplier : slot.FinalDamage, bug.GetTransform().position, isCritical);
    }

    /// <summary>Each second, each helper's creature strikes: the base damage at their rank, raised by the ally damage
    /// bonus.</summary>
    private void HelpersStrike()
    {
        foreach (CoopManager.CoopHelper helper in MonoSingleton<CoopManager>.Instance.Helpers)
        {
            if (isBattleRunning)
            {
                BigNumber damage = CustomCreatureSettings.Instance.baseSetting.baseDamage * helper.Rank * (1d + MonoSingleton<GlobalStatSystem>.Instance.AllyCustomCreatureDamageIncrease / 100d);
                Strike(damage, MonsterSystem.Instance.coopMonster.GetBodyPosition(), false);
            }
        }
    }

    private void Strike(BigNumber damage, Vector3 position, bool isCritical)
    {
        MonoSingleton<UIManager>.Instance.DisplayDamageNumber(damage, position, isCritical);
        MonsterSystem.Instance.coopMonster.ReceiveDamage(damage);
    }

    /// <summary>The battle is over: the bugs go, and the result tells the war points won, or that the time ran out,
    /// with the helpers, each to be thanked once.</summary>
    private void EndBattle(bool isWon, int warPoints)
    {
        isBattleRunning = false;
        UpdateBattleTexts();
        Array.ForEach(lightningBugs, bug => bug.SetActive(false));
        resultText.SetText(isWon ? string.Format(Language.Get("ui_coopbattle_textformat_won"), warPoints) : Language.Get("ui_coopbattle_text_timeup"));
        CoopManager coop = MonoSingleton<CoopManager>.Instance;
        List<CoopManager.CoopHelper> helpers = coop.Helpers;
        for (int i = 0; i < helperListItems.Length; i++)
        {
            helperListItems[i].gameObject.SetActive(i < helpers.Count);
            if (i < helpers.Count)
            {
                helperListItems[i].Init(helpers[i], coop.ThankToken);
            }
        }
        resultPanel.SetActive(true);
        MonoSingleton<GameManager>.Instance.SaveGame(false);
    }
}
