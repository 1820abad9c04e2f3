using Evmevan;

/// <summary>
/// Joining the tournament, which begins with a prestige (ecdysis): the pop-up tells the relics it gives; yes takes a room
/// on the server, starts the new run, whose progress goes up to the room, and the tournament's mission.
/// </summary>
public class TournamentPrestigePopUp : OptionPopUp
{
    public tk2dTextMesh messageText;

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        int relics = FormulaCalculations.CalculateTotalRelicsAmount(AutoCreatureSystem.Instance.GetTotalLevels(), PlayerSystem.Instance.Progress, MonoSingleton<ArtifactManager>.Instance.ArtifactsCount, false);
        messageText.SetText(string.Format(Language.Get("ui_popup_tournament_prestige_textformat"), relics));
    }

    protected override void YesButtonClickHandler()
    {
        base.YesButtonClickHandler();
        HidePopUp();
        MonoSingleton<TournamentManager>.Instance.JoinTournament(result =>
        {
            if (result == TournamentManager.ServerResult.SUCCESS)
            {
                MonoSingleton<GameManager>.Instance.Prestige(true, false);
                MonoSingleton<MissionManager>.Instance.CreateTournamentMission(MonoSingleton<TournamentManager>.Instance.TournamentDate);
            }
            else
            {
                // Without a connection the server is out of reach; else joining has closed meanwhile.
                MonoSingleton<PopUpManager>.Instance.ShowPopUp(result == TournamentManager.ServerResult.NO_INTERNET ? PopUpManager.PopUpType.TOURNAMENT_INTERNET_REQUIRED : PopUpManager.PopUpType.ERROR);
            }
        });
    }
}
