/*
 * Runs a series of event chests. Each tap on the chest opens it and rolls three creature parts
 * into the part slots, and the next tap closes it, until the count given to Setup runs out. Setup
 * must be called before showing, because PrepareBeforeShowPopUp copies chestCount into
 * totalChestCount and clears the gathered parts. Rolled parts wait in acquiredChestParts and are
 * handed to CustomCreatureManager together after the last chest opens, with the statistic update
 * and the completion callback. uiItem stays disabled during the intro, open and close animations
 * and is re-enabled by each one's completion callback.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class EventInstantChestPopUp : PopUp {
    public Transform chestSpriteTransform;

    public tk2dBaseSprite chestButtonGlowSprite;
    public AlphaLoopTween chestButtonGlowLoopTween;

    public tk2dUIItem uiItem;
    public OpenChestEffect openChestEffect;

    public ChestCustomCreaturePartUI[] chestCustomCreatureParts;

    public tk2dTextMesh setCompleteText;

    private int totalChestCount;
    private int chestCount;
    private System.Action<int> completedCallback;
    private int rewardIndex;

    /// <summary>
    /// Chooses what the next tap does: false opens a chest, true closes it.
    /// </summary>
    private bool isChestOpen;

    /// <summary>
    /// Accumulates every part rolled across all chests of one run; emptied on each show.
    /// </summary>
    private List<CustomCreaturePartSettings> acquiredChestParts = new List<CustomCreaturePartSettings>();

    public override bool Init() {
        if (base.Init()) {
            uiItem.OnClick += UiItemClickHandler;
            setCompleteText.gameObject.SetActiveWithCheck(false);
            return true;
        } else {
            return false;
        }
    }

    private void UiItemClickHandler() {
        if (!isChestOpen) {
            OpenChest();
        } else {
            CloseChest();
        }
    }

    /// <summary>
    /// Only stores the values; rewardIndex is passed back unchanged to completedCallback once the
    /// last chest has opened.
    /// </summary>
    public void Setup(int chestCount, System.Action<int> completedCallback, int rewardIndex) {
        this.chestCount = chestCount;
        this.completedCallback = completedCallback;
        this.rewardIndex = rewardIndex;
    }

    protected override void PrepareBeforeShowPopUp() {
        base.PrepareBeforeShowPopUp();
        this.totalChestCount = this.chestCount;
        this.acquiredChestParts.Clear();

        chestSpriteTransform.localScale = Vector3.one;

        // The glow loop waits for the intro fade below, which starts it again when it ends.
        DOTween.Kill(this.chestButtonGlowLoopTween, false);
        this.isChestOpen = false;

        this.uiItem.enabled = false;
        this.chestSpriteTransform.localScale = Vector3.zero;

        if (setCompleteText != null) {
            setCompleteText.gameObject.SetActiveWithCheck(false);
        }

        for (int i = 0; i < chestCustomCreatureParts.Length; i++) {
            chestCustomCreatureParts[i].gameObject.SetActiveWithCheck(false);
            chestCustomCreatureParts[i].transform.localScale = Vector3.one;
        }

        // The chest grows from zero to full size over 0.3 s while the glow fades to the loop's
        // minimum alpha; the tap area is enabled only when the whole sequence ends.
        Sequence sequence = DOTween.Sequence();
        chestButtonGlowSprite.SetAlpha(0f);
        this.chestSpriteTransform.localScale = Vector3.zero;

        sequence.Append(chestSpriteTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutSine));
        sequence.Join(DOTweenUtils.DOToAlpha(this.chestButtonGlowSprite, this.chestButtonGlowLoopTween.minAlpha, 0.2f)
            .SetEase(Ease.InOutSine)
            .OnComplete(
            delegate () {
                this.chestButtonGlowLoopTween.StartTween();
            }
        ));

        sequence.OnComplete(
            delegate () {
                this.uiItem.enabled = true;
            }
        );
    }

    private void OpenChest() {
        // Does nothing when no chests remain, leaving uiItem and isChestOpen unchanged.
        if (this.chestCount > 0) {
            this.isChestOpen = true;
            this.uiItem.enabled = false;
            this.setCompleteText.gameObject.SetActive(false);

            GiveChestParts();

            // Example: with 2 chests, the first open rolls 3 parts and leaves 1 chest, and the
            // second rolls 3 more and leaves 0. All six parts are then acquired and the statistic
            // grows by 2.
            this.chestCount--;
            if (this.chestCount <= 0) {
                for (int i = 0; i < this.acquiredChestParts.Count; i++) {
                    MonoSingleton<CustomCreatureManager>.Instance.AcquireNewPart(this.acquiredChestParts[i]);
                }

                MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedEventChestsRewarded, this.totalChestCount);
                if (this.completedCallback != null) {
                    this.completedCallback(rewardIndex);
                }
            }

            // Read after any AcquireNewPart calls above, so on the last chest it can include sets
            // this run completed; the text shows only when the count is above zero.
            int newSetCount = MonoSingleton<CustomCreatureManager>.Instance.ThisChestNewSetCount;
            setCompleteText.SetText(string.Format(Evmevan.Language.Get("ui_text_collection_complete", "Game"), newSetCount));
            this.setCompleteText.gameObject.SetActive(newSetCount > 0);

            this.openChestEffect.PlayEffect(
                delegate () {
                    uiItem.enabled = true;
                }
            );
        }
    }

    private void CloseChest() {
        this.isChestOpen = false;
        this.uiItem.enabled = false;

        this.chestSpriteTransform.localScale = Vector3.zero;

        Sequence sequence = DOTween.Sequence();
        
        for (int i = 0; i < chestCustomCreatureParts.Length; i++) {
            ChestCustomCreaturePartUI chestCreaturePartUi = chestCustomCreatureParts[i];

            // Inserting at time 0 runs every part's shrink and move tweens in parallel, pulling
            // each part back to the chest position.
            sequence.Insert(0, chestCreaturePartUi.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InOutSine));
            sequence.Insert(0, chestCreaturePartUi.transform.DOLocalMove(this.chestSpriteTransform.localPosition, 0.3f, false).SetEase(Ease.InOutSine));
        }

        // With chests left, the chest and glow come back after the parts vanish; otherwise the
        // popup hides at that point.
        if (this.chestCount > 0) {
            sequence.Append(chestSpriteTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutSine));
            sequence.Join(DOTweenUtils.DOToAlpha(this.chestButtonGlowSprite, this.chestButtonGlowLoopTween.minAlpha, 0.2f)
            .SetEase(Ease.InOutSine)
            .OnComplete(
            delegate () {
                this.chestButtonGlowLoopTween.StartTween();
            }
        ));
        } else {
            sequence.AppendCallback(
               delegate () {
                   HidePopUp(true);
               }
           );
        }

        // Resets the part slots to hidden at full scale, the same state PrepareBeforeShowPopUp
        // leaves them in, so the next open starts clean.
        sequence.OnComplete(
            delegate () {
                for (int i = 0; i < chestCustomCreatureParts.Length; i++) {
                    chestCustomCreatureParts[i].gameObject.SetActiveWithCheck(false);
                    chestCustomCreatureParts[i].transform.localScale = Vector3.one;
                }

                this.uiItem.enabled = true;
            }
        );
    }

    protected void GiveChestParts() {
        // Fills exactly the first three slots, so chestCustomCreatureParts needs at least three
        // entries.
        for (int i = 0; i < 3; i++) {
            var part = MonoSingleton<CustomCreatureManager>.Instance.GetRandomCustomCreaturePartSettings(1, 0, 0);
            this.acquiredChestParts.Add(part);

            chestCustomCreatureParts[i].UpdateItem(part);
        }
    }
}
