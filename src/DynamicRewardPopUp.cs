/*
 * Init subscribes each choice button once to its own index, and Setup stores the reward, callback
 * and index that both PrepareBeforeShowPopUp and the click handler read, so Setup must come before
 * the pop-up shows. Showing hides buttons past the number of choices and labels the rest with the
 * reward's name and amount. A tap gives that choice through RewardManager, plays the gravity
 * effect with any newly acquired crystals, reports the reward index through the callback, then
 * hides.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Offers a selectable reward's choices, one button each; the one tapped is given with its effect, and the claim of
/// that reward index is handed back before the pop-up closes.
/// </summary>
public class DynamicRewardPopUp : PopUp
{
    public SpriteButton[] choiceButtons;
    public tk2dTextMesh[] choiceTexts;

    private SelectableRewardItemData rewardItemData;
    private Action<int> completedCallback;
    private int rewardIndex;

    public override bool Init()
    {
        if (base.Init())
        {
            for (int i = 0; i < choiceButtons.Length; i++)
            {
                // Each lambda needs its own copy of the index; capturing the shared loop variable
                // would hand every button choiceButtons.Length by click time.
                int choice = i;
                choiceButtons[i].OnClick += () => ChoiceButtonClickHandler(choice);
            }
            return true;
        }
        return false;
    }

    /// <summary>Must be called before showing.</summary>
    public void Setup(SelectableRewardItemData rewardItemData, Action<int> completedCallback, int rewardIndex)
    {
        this.rewardItemData = rewardItemData;
        this.completedCallback = completedCallback;
        this.rewardIndex = rewardIndex;
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        for (int i = 0; i < choiceButtons.Length; i++)
        {
            // With four buttons and two choices, buttons 0 and 1 show their choice and buttons 2
            // and 3 are hidden, so choiceTexts must cover every shown button.
            bool isChoice = i < rewardItemData.choices.Length;
            choiceButtons[i].gameObject.SetActiveWithCheck(isChoice);
            if (isChoice)
            {
                RewardItemData choice = rewardItemData.choices[i];
                choiceTexts[i].SetText(string.Format("{0} x{1}", Evmevan.Language.Get("ui_text_reward_" + choice.type.ToString().ToLowerInvariant(), "Game"), choice.GetRewardAmount()));
            }
        }
    }

    private void ChoiceButtonClickHandler(int choice)
    {
        RewardData given = MonoSingleton<RewardManager>.Instance.GiveReward(rewardItemData.choices[choice]);
        List<CrystalData> crystals = MonoSingleton<CrystalManager>.Instance.GetNewAcquiredCrystals();
        // Cleared right after being read so the next reward's effect does not show these crystals
        // again.
        MonoSingleton<CrystalManager>.Instance.ResetNewAcquiredCrystals();
        // Only gem, skill point and chest amounts go to the effect; any other reward type passes
        // zero in all three.
        MonoSingleton<UIManager>.Instance.ShowReceiveRewardGravityEffect(given.type == RewardItemData.RewardType.Gem ? given.amount : 0, 50, crystals,
            given.type == RewardItemData.RewardType.SkillPoint ? given.amount : 0, 0, given.type == RewardItemData.RewardType.Chest ? given.amount : 0, null);
        if (completedCallback != null)
        {
            // The callback gets the reward index from Setup, not the tapped choice.
            completedCallback(rewardIndex);
        }
        HidePopUp();
    }
}
