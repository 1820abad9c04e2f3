/// <summary>
/// A power-up's part of the saved game: its level, whether it is active, the seconds left of its duration and of its
/// cooldown, and its chosen talent (-1 for none).
/// </summary>
public class PowerUpSaveData
{
    public int Level;
    public PowerUp.State State;
    public float Duration;
    public float Cooldown;
    public int Talent = -1;
}
