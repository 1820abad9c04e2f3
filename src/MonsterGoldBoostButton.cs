/// <summary>
/// The HUD's monster gold boost button: it opens the boost pop-up. Its alert shows while the boost is off and again
/// when it runs out; the pop-up clears it.
/// </summary>
public class MonsterGoldBoostButton : SpriteButton
{
    public AlertIcon alertIcon;

    protected override void Awake()
    {
        base.Awake();
        OnClick += () => UIManager.Instance.monsterGoldBoostPopUp.ShowPopUp();
    }

    private void Start()
    {
        PowerUp boost = PowerUpManager.Instance.monsterGoldBoostSpecialPowerUp;
        alertIcon.SetActive(!boost.IsActive);
        boost.OnDeactivated += () => alertIcon.SetActive(true);
    }
}
