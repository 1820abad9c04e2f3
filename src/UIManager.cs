using UnityEngine;

/// <summary>
/// The HUD over the game world, with the button that opens the menu.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    public SpriteButton menuButton;

    protected override void init()
    {
        base.init();

        menuButton.OnClick += ShowMenu;
    }

    public void ShowMenu()
    {
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.MENU);
    }
}
