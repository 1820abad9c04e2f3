using DG.Tweening;
using UnityEngine;

/// <summary>
/// A fairy flying across the screen along the path FairyManager gives it. A tap picks it up: a normal fairy gives its
/// bonus, a premium one offers its bonus for a video, an offer fairy opens its offer and an event fairy its event
/// reward. Its look follows its type.
/// </summary>
public class Fairy : MonoBehaviour
{
    public enum Type
    {
        Normal,
        Premium,
        Offer,
        Event
    }

    public enum Bonus
    {
        Player_GoldSmall,
        Player_GoldLarge,
        Player_GemSmall,
        Player_GemLarge,
        Skill_AutoSpawn,
        Skill_Critical,
        Skill_ExtraAutoCreature,
        Skill_ExtraPlayerCreature,
        Skill_Gold,
        StatBoost_Speed,
        Modifier_GoldenMonster
    }

    public enum Offer
    {
        Gem_GoldenRay,
        Gem_PrestigeNoReset,
        IAP_GemBundle1,
        IAP_GemBundle2,
        IAP_GemBundle3,
        IAP_GemOffer1,
        IAP_GemOffer2
    }

    public Type type;
    public tk2dSprite fairySprite;
    public tk2dUIItem uiItem;
    /// <summary>The fairy's look; a premium fairy wears premiumSprite instead.</summary>
    public tk2dSpriteData sprite;
    public tk2dSpriteData premiumSprite;

    private void Awake()
    {
        uiItem.OnClick += Tap;
    }

    /// <summary>Dresses the fairy for its type before it flies.</summary>
    public void Init()
    {
        fairySprite.SetSprite(type == Type.Premium ? premiumSprite : sprite);
    }

    private void Tap()
    {
        MonoSingleton<FairyManager>.Instance.PickUpFairy(this);
        Kill();
    }

    /// <summary>The fairy stops flying and goes back to its pool.</summary>
    public void Kill()
    {
        DOTween.Kill(transform);
        gameObject.SetActive(false);
    }
}
