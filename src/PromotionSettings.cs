using UnityEngine;

/// <summary>
/// The timed offers of the game, kept in the PromotionSettings asset under Resources.
/// </summary>
public class PromotionSettings : ScriptableObject
{
    public PromotionManager.Promotion[] promotions;
}
