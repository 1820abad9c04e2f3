using UnityEngine;

/// <summary>
/// A custom creature drawn in the UI from its parts: the body, a leg on each side and the two claws.
/// </summary>
public class CustomCreatureUI : MonoBehaviour
{
    public tk2dBaseSprite bodySprite;
    public tk2dBaseSprite leftLegSprite;
    public tk2dBaseSprite rightLegSprite;
    public tk2dBaseSprite leftClawSprite;
    public tk2dBaseSprite rightClawSprite;

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>Shows the creature of those parts; with none, shows no creature.</summary>
    public void AssembleCustomCreatureUI(CustomCreatureData customCreatureData)
    {
        SetActive(customCreatureData != null);
        if (customCreatureData == null)
        {
            return;
        }
        bodySprite.SetSprite(customCreatureData.bodyPartSettings.sprite);
        leftLegSprite.SetSprite(customCreatureData.legsPartSettings.sprite);
        rightLegSprite.SetSprite(customCreatureData.legsPartSettings.sprite);
        leftClawSprite.SetSprite(customCreatureData.leftClawPartSettings.sprite);
        rightClawSprite.SetSprite(customCreatureData.rightClawPartSettings.sprite);
    }

    /// <summary>Tints every part, such as to dim a creature the player does not have.</summary>
    public void SetColorAll(Color color)
    {
        bodySprite.color = color;
        leftLegSprite.color = color;
        rightLegSprite.color = color;
        leftClawSprite.color = color;
        rightClawSprite.color = color;
    }
}
