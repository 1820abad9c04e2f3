using Evmevan;

/// <summary>
/// The final rune beside the bingo board: each point spent past a full card raises its level, shown beside it.
/// </summary>
public class UpgradeBingoItemUI : BingoItemUI
{
    public tk2dTextMesh levelText;

    public override void Init()
    {
        AssignMonthlySkill(MonoSingleton<MonthlySkillManager>.Instance.FinalSkill);
        base.Init();
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
        MonthlySkillManager.MonthlyUpgradeSkill finalSkill = (MonthlySkillManager.MonthlyUpgradeSkill)monthlySkill;
        levelText.SetText(finalSkill.UpgradeLevel > 0 ? string.Format(Language.Get("ui_textformat_monthly_final_level"), finalSkill.UpgradeLevel) : string.Empty);
    }
}
