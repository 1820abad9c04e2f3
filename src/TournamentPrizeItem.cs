using UnityEngine;

/// <summary>
/// A tournament prize as the pop-up lists it: the ranks that win it and its trophies, gems, crystals and skill
/// points. A value below zero is not known yet and shows as a dash.
/// </summary>
public class TournamentPrizeItem : MonoBehaviour
{
    public tk2dTextMesh rankText;
    public tk2dTextMesh trophyText;
    public tk2dTextMesh gemText;
    public tk2dTextMesh crystalText;
    public tk2dTextMesh skillPointText;

    /// <summary>One rank, or the ranks from one to the other.</summary>
    public void UpdateRankText(int fromRank, int toRank)
    {
        if (fromRank < 0)
        {
            rankText.SetText("-");
        }
        else if (fromRank == toRank)
        {
            rankText.SetText(string.Format("#{0}", fromRank));
        }
        else
        {
            rankText.SetText(string.Format("#{0}-{1}", fromRank, toRank));
        }
    }

    public void UpdateTrophyText(int amount)
    {
        trophyText.SetText(AmountString(amount));
    }

    public void UpdateGemText(int amount)
    {
        gemText.SetText(AmountString(amount));
    }

    public void UpdateCrystalText(int amount)
    {
        crystalText.SetText(AmountString(amount));
    }

    public void UpdateSkillPointText(int amount)
    {
        skillPointText.SetText(AmountString(amount));
    }

    private static string AmountString(int amount)
    {
        return amount < 0 ? "-" : amount.ToString();
    }
}
