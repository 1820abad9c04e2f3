/// <summary>
/// The butterfly event's endless milestone, once the ladder is done: the milestone to claim, the target of the round
/// after it, and an alert with the rewards left to claim.
/// </summary>
public class EventMissionEndlessItem : EventMissionItem
{
    public tk2dTextMesh endlessTargetText;
    public AlertIcon alertIcon;
    public tk2dTextMesh alertText;

    public void InitEndlessPart(int target)
    {
        endlessTargetText.SetLanguageFormatText("ui_textformat_event_next_target", "Game", target);
    }

    public void UpdateAlertText(int rewardsLeftCount)
    {
        alertText.SetText(rewardsLeftCount.ToString());
        alertIcon.SetActive(rewardsLeftCount > 0);
    }
}
