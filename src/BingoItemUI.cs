using UnityEngine;

/// <summary>
/// One square of the monthly bingo board: its background while the rune is not activated, the rune's icon once it
/// is, and a glow while a boosting rune raises it. Its mini popup button tells the rune's name, bonus and state.
/// </summary>
public class BingoItemUI : MonoBehaviour
{
    public tk2dSprite inactiveBackground;
    public tk2dSprite iconSprite;
    public GameObject boostedGlow;
    public MiniPopupButton miniPopupButton;

    protected MonthlySkillManager.MonthlySkill monthlySkill;

    public Transform myTransform
    {
        get { return transform; }
    }

    public void AssignMonthlySkill(MonthlySkillManager.MonthlySkill monthlySkill)
    {
        this.monthlySkill = monthlySkill;
    }

    public virtual void Init()
    {
        iconSprite.SetSprite(monthlySkill.Icon);
        miniPopupButton.popupTitle = monthlySkill.Name;
        // The memory rune's popup (its levels) stands on its own rather than beside the rune.
        miniPopupButton.miniPopupType = monthlySkill.SkillType == MonthlySkillSettings.SkillType.Memory ? MiniPopup.PopupTypes.INDEPENTDENT : MiniPopup.PopupTypes.DEFAULT;
        UpdateUI();
    }

    /// <summary>Shows the rune as it is now.</summary>
    public virtual void UpdateUI()
    {
        bool isBoosted = monthlySkill.IsActivated && monthlySkill.IsBoosted;
        inactiveBackground.gameObject.SetActiveWithCheck(!monthlySkill.IsActivated);
        iconSprite.gameObject.SetActiveWithCheck(monthlySkill.IsActivated);
        boostedGlow.SetActiveWithCheck(isBoosted);
        miniPopupButton.popupDesc = monthlySkill.Description;
        miniPopupButton.bingoRuneState = !monthlySkill.IsActivated ? MiniPopupButton.BingoRuneState.INACTIVE
            : isBoosted ? MiniPopupButton.BingoRuneState.BOOSTEDACTIVE : MiniPopupButton.BingoRuneState.ACTIVE;
    }
}
