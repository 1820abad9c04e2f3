/// <summary>
/// The tutorial's part of the saved game: whether each step is done, under the short names it has always been saved
/// with.
/// </summary>
public class TutorialManagerSaveData
{
    public bool StartedGame;
    public bool FirstCrab;
    public bool TenCrab;
    public bool FirstQueen;
    public bool FirstPowerUp;
    public bool FirstBossExpired;
    public bool FirstRelic;
    public bool FirstFairy;
    public bool FirstPrestige;
    public bool FirstEvolution;
    public bool FirstTalent;
    public bool GiftedGold;
    public bool FirstCrystal;
    public bool SkillTree;
    public bool FirstTournamentAvailable;
    public bool FirstTournamentJoin;
    public bool RemindVipSubscription;
    public bool GeneLabUnlock;
    public bool CoopUnlock;
    public bool DgnUnlock;
    public bool FirstDgn;
    /// <summary>The first monthly event step.</summary>
    public bool FirstJade;
}
