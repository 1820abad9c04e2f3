/// <summary>
/// The game's sound effects, by id.
/// </summary>
public enum Audio
{
    BUTTON_CLICK,
    BUTTON_DISABLED,
    CHEST_BURST
}
