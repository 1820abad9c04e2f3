using Evmevan;

/// <summary>
/// Tells the player when a part of the game unlocks: its message is the text of the key it is given, with the values
/// the key formats.
/// </summary>
public class UnlockAtPopup : PopUp
{
    public tk2dTextMesh messageText;

    public void SetMessageTextId(string textId, string sheet, params object[] args)
    {
        messageText.SetText(string.Format(Language.Get(textId, sheet), args));
    }
}
