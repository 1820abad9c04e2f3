using UnityEngine;

/// <summary>
/// The power-ups of the game, kept in the PowerUpSettings asset under Resources: those of the HUD's skill buttons, in
/// the order of PowerUpManager.PowerUpType, and the special ones.
/// </summary>
public class PowerUpSettings : ScriptableObject
{
    public PowerUpData[] powerUps;
    public PowerUpData massiveGold;
    public PowerUpData instantKill;
    public PowerUpData refreshSkill;
    public PowerUpData autoTap;
    public PowerUpData monsterGoldBoost;
    public PowerUpData goldenMonsterBoost;
    public PowerUpData speedBoost;
}
