/// <summary>
/// The game's sound effects, by id.
/// </summary>
public enum Audio
{
    BUBBLE_SHIELD_POP,
    BUTTON_CLICK,
    BUTTON_DISABLED,
    CHEST_BURST,
    CRAB_CRITICAL_HIT,
    CRAB_DEATH,
    CRAB_HIT_1,
    CRAB_HIT_2,
    CRAB_HIT_3,
    FIREWORK_EXPLORE,
    SHADOW_SWARM_COUNTER,
    SHADOW_SWARM_EXPLODE,
    SPECIAL_TEMPORAL_CRAB
}
