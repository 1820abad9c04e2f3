using Evmevan;

/// <summary>
/// A pop-up that only tells the player something, such as an error: its text is the one its pop-up type names.
/// </summary>
public class MessagePopUp : PopUp
{
    public tk2dTextMesh messageText;

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        messageText.SetText(Language.Get("ui_popup_" + gameObject.name.ToLowerInvariant()));
    }
}
