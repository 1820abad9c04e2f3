/// <summary>
/// Asks before the player leaves the tournament; yes leaves it and closes the tournament pop-up too.
/// </summary>
public class TournamentLeaveConfirmPopUp : OptionPopUp
{
    protected override void YesButtonClickHandler()
    {
        // Leaving also closes the main tournament pop-up, not just this confirmation.
        base.YesButtonClickHandler();

        MonoSingleton<TournamentManager>.Instance.LeaveTournament();
        MonoSingleton<PopUpManager>.Instance.HidePopUp(PopUpManager.PopUpType.TOURNAMENT);
        HidePopUp();
    }
}
