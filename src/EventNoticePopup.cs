/*
 * Announces one carnival event: it shows the current-event text while the event runs, or the start
 * date while it is upcoming, and opens with a scale-up of its content.
 */
using UnityEngine;
using DG.Tweening;

public class EventNoticePopup : PopUp {
    public GameObject currentText;
    public GameObject futureText;

    public tk2dTextMesh dateText;

    public Transform contentTransform;

    protected override void Start() {
        base.Start();

    }        

    protected override void CloseButtonClickHandler(){
        base.CloseButtonClickHandler();            
    }

    protected override void PrepareBeforeShowPopUp(){
        base.PrepareBeforeShowPopUp();

        // If the event is neither active nor upcoming, both text objects keep whatever state they
        // had.
        if (MonoSingleton<EventsManager>.Instance.CheckIsEventActive("CARNIVAL2019_BFLY")){
            currentText.SetActive(true);
            futureText.SetActive(false);
        } else if (MonoSingleton<EventsManager>.Instance.CheckIsEventFromTheFuture("CARNIVAL2019_BFLY")){
            EventsManager.Event ev = MonoSingleton<EventsManager>.Instance.GetFutureEventByEventCode("CARNIVAL2019_BFLY");
            currentText.SetActive(false);
            futureText.SetActive(true);
            // Month, day and year are shown as plain unpadded numbers separated by spaced dots.
            dateText.SetText(string.Format("{0} . {1} . {2}", ev.startDate.Month, ev.startDate.Day, ev.startDate.Year));
        }
    }

    /// <summary>
    /// Does the lazy Init, preparation, Opened state and optional delayed EnableButtons itself,
    /// then scales contentTransform from zero over 0.3 s; ExternalOnPopUpShown runs when the scale
    /// ends.
    /// </summary>
    public override void ShowPopUpWithEffect(bool isSilent = false){            

        if (!isInit){
            Init();
        }
        PrepareBeforeShowPopUp();           

        currentState = State.Opened;               
        if (delayButtonsEnabling){
            Invoke("EnableButtons", delayDuration);
        }                

		thisGameObject.SetActive(true);
		contentTransform.localScale = Vector3.zero;
		contentTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InSine).OnComplete(OnPopUpEffectDone);

		// The sound plays only when the show is not silent and the AudioManager instance is ready.
		if (!isSilent && MonoSingleton<AudioManager>.isInstanceReady){
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.POPUP_SHOW);
		}
	}

    private void OnPopUpEffectDone(){               
        ExternalOnPopUpShown();
    }
}
