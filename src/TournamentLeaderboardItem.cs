using UnityEngine;

/// <summary>
/// A row of the tournament leaderboard: a player's rank, name and distance, marked when it is the player's own.
/// </summary>
public class TournamentLeaderboardItem : MonoBehaviour
{
    public tk2dTextMesh rankText;
    public tk2dTextMesh nameText;
    public tk2dTextMesh progressText;
    public GameObject playerHighlightObject;

    public void UpdateItem(TournamentManager.TournamentRankingData rankingData)
    {
        rankText.SetText(string.Format("#{0}", rankingData.rank));
        nameText.SetText(rankingData.name);
        progressText.SetText(string.Format("{0}m", rankingData.progress));
        playerHighlightObject.SetActiveWithCheck(rankingData.isPlayer);
    }
}
