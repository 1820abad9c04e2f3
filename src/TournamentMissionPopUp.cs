/*
 * Refills the mission pop-up from MissionManager each time it is shown: progress ratio,
 * description, a current/target counter and the skill point reward.
 */
using UnityEngine;

/// <summary>
/// The tournament mission: what it asks, its progress and its skill point reward.
/// </summary>
public class TournamentMissionPopUp : PopUp {
    public tk2dTextMesh missionDescriptionText;
    public tk2dUIProgressBar missionProgressBar;
    public tk2dTextMesh missionProgressText;
    public tk2dTextMesh missionRewardAmountText;

    protected override void PrepareBeforeShowPopUp() {
        base.PrepareBeforeShowPopUp();

        // Requires a non-null TournamentMission.
        MissionManager.Mission mission = MonoSingleton<MissionManager>.Instance.TournamentMission;
        missionProgressBar.Value = mission.ProgressRatio;
        // The description template receives only the target; the separate counter shows e.g. "3 /
        // 10".
        missionDescriptionText.SetText(string.Format(((TournamentMissionData)mission.Data).descriptionKey.GetText(), mission.Target));
        missionProgressText.SetText(string.Format("{0} / {1}", mission.CurrentProgress, mission.Target));
        // With several skill point rewards the last one wins; with none, the text keeps its
        // previous value.
        for (int i = 0; i < mission.Rewards.Length; i++) {
            if (mission.Rewards[i].type == RewardItemData.RewardType.SkillPoint) {
                missionRewardAmountText.SetText(mission.Rewards[i].GetRewardAmount().ToString());
            }
        }
    }
}
