/// <summary>
/// A sprite button with three modes, shown by its three-mode sprite: enabled, disabled, or alternate enabled.
/// </summary>
public class ThreeModeSpriteButton : SpriteButton
{
    public ThreeModeSprite buttonThreeModeSprite;

    protected ThreeModeSprite.Mode buttonMode;

    public ThreeModeSprite.Mode ButtonMode
    {
        get { return buttonMode; }
        set { ChangeButtonMode(value); }
    }

    public override bool IsEnabled
    {
        get { return base.IsEnabled; }
        set
        {
            base.IsEnabled = value;
            ChangeButtonMode(value ? ThreeModeSprite.Mode.Enabled : ThreeModeSprite.Mode.Disabled);
        }
    }

    protected virtual void ChangeButtonMode(ThreeModeSprite.Mode mode)
    {
        buttonMode = mode;
        buttonThreeModeSprite.SpriteMode = mode;
    }
}
