using UnityEngine;

/// <summary>
/// The settings' notifications panel, opened and closed by its button: its switch turns the game's notifications on
/// or off, which the device's settings keep.
/// </summary>
public class NotificationUI : MonoBehaviour
{
    private const string NOTIFICATIONS_KEY = "Notifications";

    public SpriteButton openButton;
    public GameObject panel;
    public SpriteButton switchButton;
    public ToggleSprite switchSprite;

    public void Init()
    {
        openButton.OnClick += () => panel.SetActive(!panel.activeSelf);
        switchButton.OnClick += () =>
        {
            PlayerPrefs.SetInt(NOTIFICATIONS_KEY, switchSprite.IsEnabled ? 0 : 1);
            UpdateUI();
        };
    }

    public void UpdateUI()
    {
        switchSprite.IsEnabled = PlayerPrefs.GetInt(NOTIFICATIONS_KEY, 1) == 1;
    }
}
