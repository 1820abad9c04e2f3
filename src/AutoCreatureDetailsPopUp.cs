using System.Text;
using Evmevan;

/// <summary>
/// A queen's details: her name, level and damage a second, and each of her skills with the level it needs.
/// </summary>
public class AutoCreatureDetailsPopUp : PopUp
{
    public tk2dTextMesh nameText;
    public tk2dTextMesh statsText;
    public tk2dTextMesh skillsText;

    public void Show(AutoCreatureSlot slot)
    {
        nameText.SetText(slot.CreatureName);
        statsText.SetText(string.Format(Language.Get("ui_popup_queendetails_textformat_stats"), (int)slot.Level, slot.FinalDPS.ToGameDisplayString()));
        StringBuilder skills = new StringBuilder();
        for (int i = 0; i < slot.CreatureSkills.Length; i++)
        {
            string format = Language.Get(i < slot.CurrentSkillUnlock ? "ui_popup_queendetails_textformat_skill_learned" : "ui_popup_queendetails_textformat_skill");
            skills.AppendLine(string.Format(format, slot.CreatureSkills[i].Name, slot.CreatureSkills[i].levelRequirement));
        }
        skillsText.SetText(skills.ToString().TrimEnd());
        ShowPopUp();
    }
}
