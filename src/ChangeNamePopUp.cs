using UnityEngine;

/// <summary>
/// The CHANGE_NAME pop-up: it offers a name, another from the names list at each tap of its dice button, and its
/// confirm button gives the player the name offered.
/// </summary>
public class ChangeNamePopUp : PopUp
{
    public tk2dTextMesh nameText;
    public SpriteButton randomNameButton;
    public SpriteButton confirmButton;
    public string[] names;

    public override bool Init()
    {
        if (base.Init())
        {
            randomNameButton.OnClick += OfferRandomName;
            confirmButton.OnClick += () =>
            {
                PlayerSystem.Instance.Name = nameText.text;
                HidePopUp();
            };
            return true;
        }
        return false;
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        OfferRandomName();
    }

    private void OfferRandomName()
    {
        nameText.SetText(names[Random.Range(0, names.Length)]);
    }
}
