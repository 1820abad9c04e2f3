/// <summary>
/// A power-up's part of the saved game: its level, whether it is active, and the seconds left of its duration and
/// of its cooldown.
/// </summary>
public class PowerUpSaveData
{
    public int Level;
    public PowerUp.State State;
    public float Duration;
    public float Cooldown;
}
