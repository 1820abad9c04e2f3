/*
 * One crystal slot: an icon toggle for owned or not, an amount label, and an alert icon that Init
 * registers under the menu's crystal-button alert through AddChild.
 */
using UnityEngine;

public class CrystalsPopUpItem : MonoBehaviour
{
    #region Editor Setup
    public tk2dBaseSprite iconSprite;
    public ToggleSprite iconToggleSprite;
    public tk2dTextMesh amountText;

    public Color disabledSolidColor;

    public AlertIcon alertIcon;
    #endregion

    /// <summary>
    /// Requires the MENU pop-up to be a MenuPopUp; the cast throws otherwise.
    /// </summary>
    public void Init()
    {
        MenuPopUp menuPopUp = (MenuPopUp)PopUpManager.Instance.GetPopUp(PopUpManager.PopUpType.MENU);
        menuPopUp.crystalButtonAlertIcon.AddChild(alertIcon);
    }

    public void SetActive(bool active)
    {
        iconToggleSprite.IsEnabled = active;
    }

    public void SetAmount(int amount)
    {
        amountText.SetText(amount.ToString(), true);
    }

    public void SetAlertIconActive(bool active)
    {
        alertIcon.SetActive(active);
    }
}
