using UnityEngine;

/// <summary>
/// The rewards' side of the game: after the player's first prestige, a rewarding moment (a fairy's tap) asks the
/// player to rate the game, once; the device keeps whether it was asked.
/// </summary>
public class RewardManager : MonoSingleton<RewardManager>
{
    private const string RATING_ASKED_KEY = "RatingAsked";

    public bool ShouldAskForRating
    {
        get { return PlayerSystem.Instance.PrestigeCount > 0 && PlayerPrefs.GetInt(RATING_ASKED_KEY, 0) == 0; }
    }

    /// <summary>The rating pop-up has shown: it is not asked again.</summary>
    public void RecordRatingAsked()
    {
        PlayerPrefs.SetInt(RATING_ASKED_KEY, 1);
        PlayerPrefs.Save();
    }
}
