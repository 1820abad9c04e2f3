/*
 * A co-op side button that re-checks its state once per second. It is enabled once the player's
 * progress passes the unlock requirement or after any prestige. Its effect shows while a free
 * entry is available, and its alert shows when there are new chests.
 */
using UnityEngine;

public class CoopSideButton : SpriteButton
{
    public GameObject availableEffectObject;
    public AlertIcon alertIcon;
    
    public ToggleSprite toggleSprite;

    protected override void Start()
    {
        base.Start();

        // Start sets no state, so the first update comes with the first interval tick.
        MonoSingleton<PollingHelper>.Instance.OnOneSecondInterval += PollingHelperOneSecondIntervalHandler;
    }

    private void OnDestroy()
    {
        // Unsubscribes only while the polling singleton is ready, so teardown does not touch it
        // otherwise.
        if (MonoSingleton<PollingHelper>.isInstanceReady)
        {
            MonoSingleton<PollingHelper>.Instance.OnOneSecondInterval -= PollingHelperOneSecondIntervalHandler;
        }
    }

    private void PollingHelperOneSecondIntervalHandler()
    {
        this.UpdateButtonState();
    }

    private void UpdateButtonState()
    {
        // Progress is truncated to int and must be strictly greater than the requirement. Any
        // prestige unlocks the button regardless of progress.
        if ((int)PlayerSystem.Instance.Progress > FormulaSettings.Instance.gameVars.coopUnlockProgressRequirement
            || PlayerSystem.Instance.PrestigeCount > 0)
        {
            this.availableEffectObject.SetActiveWithCheck(MonoSingleton<CoopManager>.Instance.IsFreeEntryAvailable);
            this.toggleSprite.IsEnabled = true;
        }
        else
        {
            this.availableEffectObject.SetActiveWithCheck(false);
            this.toggleSprite.IsEnabled = false;
        }

        this.alertIcon.SetActive(MonoSingleton<CoopManager>.Instance.HasNewChests);
    }
}
