/// <summary>
/// A message to the player: a title, a text and an icon, closed by its close button.
/// </summary>
public class GeneralMessagePopUp : PopUp
{
    public tk2dTextMesh titleText;
    public tk2dTextMesh descriptionText;
    public tk2dSprite iconSprite;

    public void Show(string title, string description, tk2dSpriteData icon)
    {
        titleText.SetText(title);
        descriptionText.SetText(description);
        iconSprite.SetSprite(icon);
        ShowPopUp();
    }
}
