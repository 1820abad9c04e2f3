/// <summary>
/// A sprite button whose toggle sprite shows whether it is enabled.
/// </summary>
public class ToggleSpriteButton : SpriteButton
{
    public ToggleSprite buttonToggleSprite;

    public override bool IsEnabled
    {
        get { return base.IsEnabled; }
        set
        {
            base.IsEnabled = value;
            buttonToggleSprite.IsEnabled = value;
        }
    }
}
