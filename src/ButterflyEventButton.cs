using UnityEngine;

/// <summary>
/// The HUD's butterfly event button: it shows while the butterfly event runs, with an alert that counts the event's
/// rewards left to claim, brought up to date as the fairies' fragments reach it.
/// </summary>
public class ButterflyEventButton : SpriteButton
{
    public AlertIcon alertIcon;
    public tk2dTextMesh alertText;

    /// <summary>The rewards left of the event's mission, or of its endless mission once the first is complete.</summary>
    public void UpdateAlertText()
    {
        MissionManager missions = MonoSingleton<MissionManager>.Instance;
        MissionManager.Mission mission = missions.FairyEventMission.IsMissionComplete ? missions.FairyEventEndlessMission : missions.FairyEventMission;
        alertText.SetText(mission.RewardsLeftCount.ToString());
        alertIcon.SetActive(mission.RewardsLeftCount > 0);
    }
}
