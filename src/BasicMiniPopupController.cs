using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the mini popups that buttons keep beside themselves (MinipopupBasicButton), one at a time: a tap on a button
/// opens its popup and closes the others; a tap on the open one's button closes it.
/// </summary>
public class BasicMiniPopupController : MonoBehaviour
{
    private readonly List<MinipopupBasicButton> buttons = new List<MinipopupBasicButton>();
    private MinipopupBasicButton openButton;

    public void RegisterPopupButton(MinipopupBasicButton button)
    {
        if (!buttons.Contains(button))
        {
            buttons.Add(button);
            button.OnClick += () => TogglePopup(button);
        }
    }

    public void CloseAllPopup()
    {
        foreach (MinipopupBasicButton button in buttons)
        {
            button.miniPopup.IsEnabled = false;
        }
        openButton = null;
    }

    private void TogglePopup(MinipopupBasicButton button)
    {
        bool wasOpen = openButton == button;
        CloseAllPopup();
        if (!wasOpen)
        {
            button.miniPopup.IsEnabled = true;
            openButton = button;
        }
    }
}
