/// <summary>
/// A tab's button in a menu: disabled while its tab shows, which its toggle sprite shows.
/// </summary>
public class MenuTabButton : ToggleSpriteButton
{
}
