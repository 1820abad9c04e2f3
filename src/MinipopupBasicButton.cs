/// <summary>
/// A button with a mini popup of its own, placed beside it in the scene: a tap opens it, with the button's title and
/// description, through its BasicMiniPopupController, which closes any other first; a second tap closes it.
/// </summary>
public class MinipopupBasicButton : SpriteButton
{
    public BasicMiniPopupController miniPopupController;
    public MiniPopup miniPopup;
    public string popupTitle;
    public string popupDesc;

    /// <summary>Lets the controller open this button's popup when it is tapped.</summary>
    public void Init()
    {
        miniPopupController.RegisterPopupButton(this);
    }
}
