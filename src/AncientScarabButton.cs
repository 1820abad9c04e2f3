using UnityEngine;

/// <summary>
/// The HUD's Ancient Scarab side button: it opens the monthly event's pop-up, and its alert shows the skill points
/// (jade) waiting to be spent on the bingo board.
/// </summary>
public class AncientScarabButton : SpriteButton
{
    public AlertIcon alertIcon;
    public tk2dTextMesh alertText;

    /// <summary>The alert follows the skill points from the first time the button shows.</summary>
    protected override void Awake()
    {
        base.Awake();
        MonoSingleton<MonthlySkillManager>.Instance.OnSkillPointsUpdated += UpdateAlertText;
        UpdateAlertText();
    }

    public void UpdateAlertText()
    {
        int skillPoints = MonoSingleton<MonthlySkillManager>.Instance.SkillPoints;
        alertIcon.SetActive(skillPoints > 0);
        alertText.SetText(skillPoints > 0 ? skillPoints.ToString() : string.Empty);
    }
}
