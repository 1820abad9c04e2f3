using System;

/// <summary>
/// A button that opens a mini popup beside itself through its MiniPopupController: the popup shows its title and
/// description, coloured for the state of the rune it stands for. While IsMyPopupEnabled is off a tap opens nothing.
/// </summary>
public class MiniPopupButton : SpriteButton
{
    public enum BingoRuneState
    {
        INACTIVE,
        ACTIVE,
        BOOSTEDACTIVE
    }

    /// <summary>Set by the board that owns the button.</summary>
    [NonSerialized]
    public MiniPopupController miniPopupController;

    public MiniPopup.PopupTypes miniPopupType;
    /// <summary>The object pool of the popup to open, when it is not the controller's own.</summary>
    public string customMiniPopupPool;
    /// <summary>How far above the button the popup opens.</summary>
    public float offsetY;
    public string popupTitle;
    public string popupDesc;
    public BingoRuneState bingoRuneState;

    private bool isMyPopupEnabled = true;

    public bool IsMyPopupEnabled
    {
        get { return isMyPopupEnabled; }
        set { isMyPopupEnabled = value; }
    }

    public void Init(MiniPopupController controller)
    {
        miniPopupController = controller;
        Init();
    }

    /// <summary>Lets the controller open this button's popup when it is tapped.</summary>
    public void Init()
    {
        miniPopupController.RegisterPopupButton(this);
    }
}
