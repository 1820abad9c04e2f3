/// <summary>
/// A sign-in button: its text says whether it signs in, links, or is signed in already.
/// </summary>
public class LoginButton : ToggleSpriteButton
{
    public tk2dTextMesh buttonText;

    public void UpdateText(string text)
    {
        buttonText.SetText(text);
    }
}
