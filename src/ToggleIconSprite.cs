/// <summary>
/// An icon with two looks, such as a heart that is full until it has been given: the enabled sprite while it is
/// enabled, else the disabled one.
/// </summary>
public class ToggleIconSprite : ToggleSprite
{
}
