/*
 * A yes/no pop-up that runs a one-shot callback for the chosen answer. ShowPopUp or SetCallbacks
 * store the two actions. Each button disables itself, clears its stored action and then calls it.
 * The close button and CancelPopUp both take the no path, which hides the pop-up afterwards; yes
 * leaves the pop-up open.
 */
using UnityEngine;

public class OptionPopUp : PopUp
{
    public SpriteButton yesButton;
    public SpriteButton noButton;

    System.Action onOptionYesCallback;
    System.Action onOptionNoCallback;

    public override bool Init()
    {
        if (base.Init())
        {
            yesButton.OnClick += YesButtonClickHandler;
            noButton.OnClick += NoButtonClickHandler;

            return true;
        }

        return false;
    }

    protected virtual void YesButtonClickHandler()
    {
        // Yes never hides the pop-up; whatever follows is up to the callback.
        yesButton.IsEnabled = false;

        //--- Callback ---//
        if (onOptionYesCallback != null)
        {
            // Cleared before the call, so callbacks that the handler sets on this pop-up through
            // SetCallbacks or ShowPopUp are kept.
            System.Action callback = onOptionYesCallback;
            onOptionYesCallback = null;
            callback();
        }
        //---------//
    }

    protected virtual void NoButtonClickHandler()
    {
        noButton.IsEnabled = false;

        //--- Callback ---//
        if (onOptionNoCallback != null)
        {
            // The callback runs before HidePopUp, so it sees the pop-up still open.
            System.Action callback = onOptionNoCallback;
            onOptionNoCallback = null;
            callback();
        }
        //---------//

        HidePopUp();
    }

    protected override void CloseButtonClickHandler()
    {
        NoButtonClickHandler();
    }

    public virtual void ShowPopUp(System.Action _onOptionYesCallback, System.Action _onOptionNoCallback = null)
    {
        onOptionYesCallback = _onOptionYesCallback;
        onOptionNoCallback = _onOptionNoCallback;
        // Both callbacks are stored before the base show runs, so they are in place once the
        // pop-up appears.
        ShowPopUp();
    }


    public virtual void SetCallbacks(System.Action _onOptionYesCallback, System.Action _onOptionNoCallback = null)
    {
        onOptionYesCallback = _onOptionYesCallback;
        onOptionNoCallback = _onOptionNoCallback;
    }

    public override void CancelPopUp()
    {
        NoButtonClickHandler();
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();

        // With delayed enabling the buttons keep their state until something else calls
        // EnableButtons.
        if (!delayButtonsEnabling)
        {
            EnableButtons();
        }
    }

    public override void EnableButtons()
    {
        base.EnableButtons();

        yesButton.IsEnabled = true;
        noButton.IsEnabled = true;
    }

    public override void DisableButtons()
    {
        base.DisableButtons();

        yesButton.IsEnabled = false;
        noButton.IsEnabled = false;
    }
}
