using Evmevan;
using UnityEngine;

/// <summary>
/// The mini popup of the memory rune: its name, its jade level and what each of its stats gives at that level. Its
/// prefab does not adjust itself (isAutoAdjust off): the controller places it in front of its button rather than
/// moving it inside the bounds.
/// </summary>
public class MemoryPopup : MiniPopup
{
    public tk2dTextMesh levelText;
    public tk2dTextMesh[] statTexts;

    public void UpdateUI(MonthlySkillManager.MonthlySkill monthlySkill)
    {
        MonthlySkillManager.MonthlyMultiLevelSkill skill = monthlySkill as MonthlySkillManager.MonthlyMultiLevelSkill;
        SetTitle(skill.Name);
        levelText.SetText(string.Format(Language.Get("ui_textformat_monthly_memory_level"), skill.Level));
        float[] amounts = skill.GetLevelStatAmounts();
        for (int i = 0; i < statTexts.Length; i++)
        {
            statTexts[i].SetText(skill.SkillStats.HasIndex(i) ? new Stat(skill.SkillStats[i].type, (int)amounts[i]).GetDescription(true) : string.Empty);
        }
    }
}
