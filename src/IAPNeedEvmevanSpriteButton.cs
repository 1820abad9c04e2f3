using UnityEngine;

/// <summary>
/// A button that buys something for the Evmevan crab: its lock shows while the player does not have the crab.
/// </summary>
public class IAPNeedEvmevanSpriteButton : IAPSpriteButton
{
    public GameObject lockedObject;

    private void Update()
    {
        lockedObject.SetActiveWithCheck(!SpecialCreatureSystem.Instance.CheckHasEvmevanCrabs());
    }
}
