using UnityEngine;

/// <summary>
/// The settings' power saving panel, opened and closed by its button: its switch turns the game's power save mode on
/// or off.
/// </summary>
public class PowerSavingUI : MonoBehaviour
{
    public SpriteButton openButton;
    public GameObject panel;
    public SpriteButton switchButton;
    public ToggleSprite switchSprite;

    public void Init()
    {
        openButton.OnClick += () => panel.SetActive(!panel.activeSelf);
        switchButton.OnClick += () =>
        {
            MonoSingleton<GameManager>.Instance.SetPowerSaveMode(!MonoSingleton<GameManager>.Instance.powerSaveMode);
            UpdateUI();
        };
    }

    public void UpdateUI()
    {
        switchSprite.IsEnabled = MonoSingleton<GameManager>.Instance.powerSaveMode;
    }
}
