using UnityEngine;

/// <summary>
/// The creature slots of the game: the player's creatures, the special Evmevan crab and the queens, kept in the CreatureSettings asset under
/// Resources.
/// </summary>
public class CreatureSettings : ScriptableObject
{
    private static CreatureSettings instance;

    public CreatureSlotBaseSetting[] playerCreatureSettings;
    public SpecialCreatureSlotSetting evmevanCrabSetting;
    public AutoCreatureSlotSetting[] autoCreatureSettings;

    public static CreatureSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<CreatureSettings>("CreatureSettings");
            }
            return instance;
        }
    }
}
