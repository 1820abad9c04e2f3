using UnityEngine;

public class TournamentMissionPopUp : PopUp {
    public tk2dTextMesh missionDescriptionText;
    public tk2dUIProgressBar missionProgressBar;
    public tk2dTextMesh missionProgressText;
    public tk2dTextMesh missionRewardAmountText;

    protected override void PrepareBeforeShowPopUp() {
        base.PrepareBeforeShowPopUp();

        // Requires a non-null TournamentMission. Only the progress bar value is set here.
        missionProgressBar.Value = MonoSingleton<MissionManager>.Instance.TournamentMission.ProgressRatio;
    }
}
