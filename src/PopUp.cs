using UnityEngine;

/// <summary>
/// A pop-up window: set up once by Init, filled by PrepareBeforeShowPopUp each time it shows, closed by its close
/// button. With delayButtonsEnabling its buttons come on only delayDuration seconds after it shows.
/// </summary>
public class PopUp : MonoBehaviour
{
    public enum State
    {
        Closed,
        Opened,
        SentToBack
    }

    public SpriteButton closeButton;
    public bool delayButtonsEnabling;
    public float delayDuration = 0.5f;

    protected bool isInit;

    public State currentState { get; protected set; }

    /// <summary>Raised once the pop-up has shown, after its show effect when it has one.</summary>
    public event System.Action OnPopUpShown;

    protected GameObject thisGameObject
    {
        get { return gameObject; }
    }

    /// <summary>True the first time only: overrides set up their parts when it is.</summary>
    public virtual bool Init()
    {
        if (isInit)
        {
            return false;
        }
        isInit = true;
        closeButton.OnClick += CloseButtonClickHandler;
        return true;
    }

    protected virtual void Start()
    {
    }

    public virtual void ShowPopUp(bool isSilent = false)
    {
        Init();
        gameObject.SetActive(true);
        PrepareBeforeShowPopUp();
        currentState = State.Opened;
        if (delayButtonsEnabling)
        {
            DisableButtons();
            Invoke("EnableButtons", delayDuration);
        }
    }

    /// <summary>Shows the pop-up through its show effect; a pop-up without one shows at once.</summary>
    public virtual void ShowPopUpWithEffect(bool isSilent = false)
    {
        ShowPopUp(isSilent);
        ExternalOnPopUpShown();
    }

    protected void ExternalOnPopUpShown()
    {
        if (OnPopUpShown != null)
        {
            OnPopUpShown();
        }
    }

    public virtual void HidePopUp(bool isSilent = false)
    {
        CancelInvoke("EnableButtons");
        currentState = State.Closed;
        gameObject.SetActive(false);
    }

    public virtual void CancelPopUp()
    {
        HidePopUp();
    }

    protected virtual void PrepareBeforeShowPopUp()
    {
    }

    protected virtual void CloseButtonClickHandler()
    {
        HidePopUp();
    }

    public virtual void EnableButtons()
    {
        closeButton.IsEnabled = true;
    }

    public virtual void DisableButtons()
    {
        closeButton.IsEnabled = false;
    }

    /// <summary>Waits until the pop-up is closed.</summary>
    public CustomYieldInstruction WaitUntilStateClosed()
    {
        return new WaitUntil(() => currentState == State.Closed);
    }

    /// <summary>A tap on the pop-up's overlay, outside its window.</summary>
    protected virtual void OverlayClickHandler()
    {
    }

    /// <summary>Another pop-up on top of this one has closed.</summary>
    public virtual void BringToFront()
    {
    }

    /// <summary>Another pop-up has opened on top of this one.</summary>
    public virtual void SendToBack()
    {
    }
}
