using UnityEngine;

/// <summary>
/// A small popup opened beside a MiniPopupButton: a title and a description on a background, with an arrow that points
/// at the button. One that adjusts itself is kept inside the controller's bounds; its close button closes every mini
/// popup of the controller.
/// </summary>
public class MiniPopup : MonoBehaviour
{
    public enum PopupTypes
    {
        DEFAULT,
        INDEPENTDENT
    }

    public tk2dTextMesh titleText;
    public tk2dTextMesh descText;
    public tk2dSlicedSprite background;
    public Transform arrow;
    public tk2dUIItem closeButton;
    /// <summary>Off for a popup placed by its own rules rather than moved inside the bounds.</summary>
    public bool isAutoAdjust = true;
    /// <summary>Shown while the rune the popup tells of is not activated.</summary>
    public GameObject inactiveLabel;

    private MiniPopupController controller;

    public bool IsEnabled
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public void InitClosePopupButton(MiniPopupController controller)
    {
        if (this.controller == null)
        {
            closeButton.OnClick += CloseButtonClickHandler;
        }
        this.controller = controller;
    }

    private void CloseButtonClickHandler()
    {
        controller.CloseAllPopup();
    }

    /// <summary>The popup's edges if it were centred at that position: x left, y right, z top, w bottom.</summary>
    public Vector4 GetPreCalculatedBorders(Vector3 position)
    {
        Vector2 halfSize = background.dimensions / 2f;
        return new Vector4(position.x - halfSize.x, position.x + halfSize.x, position.y + halfSize.y, position.y - halfSize.y);
    }

    /// <summary>Centres the popup offsetY above the position; its arrow keeps pointing at the button, except on an
    /// independent popup, which has none.</summary>
    public void RelocatePopup(Vector3 position, Vector3 buttonPosition, float offsetY, PopupTypes popupType)
    {
        transform.position = new Vector3(position.x, position.y + offsetY, position.z);
        arrow.gameObject.SetActive(popupType != PopupTypes.INDEPENTDENT);
        arrow.SetPositionX(buttonPosition.x);
    }

    public void SetTitle(string title)
    {
        titleText.SetText(title);
    }

    public void SetDesc(string desc)
    {
        descText.SetText(desc);
    }

    public void UpdateUIBasedOnState(MiniPopupButton.BingoRuneState state)
    {
        inactiveLabel.SetActiveWithCheck(state == MiniPopupButton.BingoRuneState.INACTIVE);
    }

    public void SetColorBasedOnConfig(MiniPopupConfig.ColorConfig config)
    {
        titleText.color = config.titleColor;
        descText.color = config.descColor;
        background.color = config.backgroundColor;
    }
}
