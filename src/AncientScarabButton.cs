using UnityEngine;

/// <summary>
/// The HUD's Ancient Scarab side button: it opens the monthly event's pop-up, and its alert shows the skill points
/// (jade) waiting to be spent on the bingo board.
/// </summary>
public class AncientScarabButton : SpriteButton
{
    public AlertIcon alertIcon;
    public tk2dTextMesh alertText;

    public void UpdateAlertText()
    {
        int skillPoints = MonoSingleton<MonthlySkillManager>.Instance.SkillPoints;
        alertIcon.SetActive(skillPoints > 0);
        alertText.SetText(skillPoints > 0 ? skillPoints.ToString() : string.Empty);
    }
}
