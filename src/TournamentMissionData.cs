/// <summary>
/// A tournament's mission: a mission with the description and icon its pop-up shows. The description has a {0} for
/// the progress, such as "12 / 20".
/// </summary>
public class TournamentMissionData : MissionData
{
    public LanguageKey descriptionKey;
    public tk2dSpriteData icon;
}
