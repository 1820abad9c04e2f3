/*
 * Walks through an event reward one tap at a time. A currency panel swaps through three icons,
 * each showing its amount, and each tap bursts the current reward into the UI; after that a crab
 * skin is revealed and then dismissed. The step field drives PlayEffectStep. Each tap disables the
 * overlay, and only the end of that step's tweens enables it again, so taps cannot skip ahead
 * during an animation. Step 5 hides the object and fires the complete event.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class EasterEventRewardEffect : VisualEffect
{
	private void Awake()
	{
		// Both glows spin endlessly at 30 degrees per second, separately from the step tweens that
		// scale them.
		this.currencyGlowEffectContainer.DORotate(new Vector3(0f, 0f, -30f), 1f, RotateMode.Fast).SetRelative().SetLoops(-1, LoopType.Incremental);
		this.crabGlowEffectContainer.DORotate(new Vector3(0f, 0f, -30f), 1f, RotateMode.Fast).SetRelative().SetLoops(-1, LoopType.Incremental);
		this.overlay.OnClick += this.OverlayClickHandler;
	}

	private void OverlayClickHandler()
	{
		this.overlay.enabled = false;
		// Each tap advances the step by one, from 1 through 5, and step 5 ends the effect.
		this.step++;
		this.PlayEffectStep(this.step);
	}

	public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
	{
		base.PlayEffect(onCompleteHandler, onTriggerHandler);
		// The crab skin's art and name are filled in on every play, looked up in the special
		// creature system with a fixed skin key.
		SpecialCreatureSlot specialCreatureSlot = SpecialCreatureSystem.Instance.GetCreatureSlotByCreatureType(SpecialCreatureSystem.CreatureType.EvmevanCrab);
		CreatureSkinData skinData = specialCreatureSlot.GetSkinData("CARNIVAL2019");
		this.crabSkinSprite.SetSprite(skinData.upgradeThumbnail);
		this.crabSkinNameText.SetText(Evmevan.Language.Get(skinData.nameKey, "SpecialCreatures"), true);
		this.overlay.enabled = false;
		this.step = 1;
		// When there is no currency to give, the first three steps are skipped and play opens on
		// step 4, the crab reveal; the next tap then runs step 5.
		if (this.gemAmount == 0 && this.crystalAmount == 0 && this.skillPointAmount == 0)
		{
			this.step = 4;
		}
		base.gameObject.SetActive(true);
		this.PlayEffectStep(this.step);
	}

	private void PlayEffectStep(int step)
	{
		// Each step builds its own sequence. The callback appended after the switch enables the
		// overlay again only once everything queued for that step has played.
		Sequence sequence = DOTween.Sequence();
		switch (step)
		{
		case 1:
			this.currencyGlowEffectContainer.localScale = Vector3.zero;
			this.currencyIconContainer.localScale = Vector3.zero;
			this.crabGlowEffectContainer.localScale = Vector3.zero;
			this.crabIconContainer.localScale = Vector3.zero;
			this.currencyContainerTransform.gameObject.SetActiveWithCheck(true);
			this.crabContainerTransform.gameObject.SetActiveWithCheck(true);
			this.pearlIconObject.SetActiveWithCheck(true);
			this.gemIconObject.SetActiveWithCheck(false);
			this.genePointIconObject.SetActiveWithCheck(false);
			// AMOUNT_FORMAT puts an x in front of the number, so 50 is shown as x50.
			this.currencyAmountText.SetText(string.Format(AMOUNT_FORMAT, this.gemAmount.ToString()), true);
			// The 1 s interval keeps the overlay disabled for 1.3 s in total before the first tap
			// is accepted.
			sequence.Append(this.currencyGlowEffectContainer.DOScale(1f, 0.3f)).Join(this.currencyIconContainer.DOScale(1f, 0.3f)).AppendInterval(1f);
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ARTIFACT_BOUGHT, false, 1f);
			break;
		case 2:
			// The second argument is a tenth of the gem amount using integer division; for
			// example, 250 gives 25 and 9 gives 0.
			MonoSingleton<UIManager>.Instance.ShowGemExplosionEffect(this.gemAmount, this.gemAmount / 10, new Vector3?(this.currencyIconContainer.position), new float?(-40f));
			// The panel scales out, the icon and text are swapped while it is at zero scale, and
			// it scales back in, taking 0.6 s in all.
			sequence.Append(this.currencyGlowEffectContainer.DOScale(0f, 0.3f)).Join(this.currencyIconContainer.DOScale(0f, 0.3f)).AppendCallback(delegate()
			{
				this.pearlIconObject.SetActiveWithCheck(false);
				this.gemIconObject.SetActiveWithCheck(true);
				this.genePointIconObject.SetActiveWithCheck(false);
				this.currencyAmountText.SetText(string.Format(AMOUNT_FORMAT, this.crystalAmount.ToString()), true);
			}).Append(this.currencyGlowEffectContainer.DOScale(1f, 0.3f)).Join(this.currencyIconContainer.DOScale(1f, 0.3f));
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ARTIFACT_BOUGHT, false, 1f);
			break;
		case 3:
			// A new list built from crystalDataList is passed instead of the array itself.
			MonoSingleton<UIManager>.Instance.ShowCrystalExplosionEffect(new List<CrystalData>(this.crystalDataList), new Vector3?(this.currencyIconContainer.position), new float?(-40f));
			sequence.Append(this.currencyGlowEffectContainer.DOScale(0f, 0.3f)).Join(this.currencyIconContainer.DOScale(0f, 0.3f)).AppendCallback(delegate()
			{
				this.pearlIconObject.SetActiveWithCheck(false);
				this.gemIconObject.SetActiveWithCheck(false);
				this.genePointIconObject.SetActiveWithCheck(true);
				this.currencyAmountText.SetText(string.Format(AMOUNT_FORMAT, this.skillPointAmount.ToString()), true);
			}).Append(this.currencyGlowEffectContainer.DOScale(1f, 0.3f)).Join(this.currencyIconContainer.DOScale(1f, 0.3f));
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ARTIFACT_BOUGHT, false, 1f);
			break;
		case 4:
			MonoSingleton<UIManager>.Instance.ShowSkillPointExplosionEffect(this.skillPointAmount, new Vector3?(this.currencyIconContainer.position), new float?(-40f));
			// All four tweens are joined, so the currency panel shrinks while the crab panel grows
			// over the same 0.3 s.
			sequence.Append(this.currencyGlowEffectContainer.DOScale(0f, 0.3f)).Join(this.currencyIconContainer.DOScale(0f, 0.3f)).Join(this.crabGlowEffectContainer.DOScale(1f, 0.3f)).Join(this.crabIconContainer.DOScale(1f, 0.3f));
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ARTIFACT_BOUGHT, false, 1f);
			break;
		case 5:
			sequence.Append(this.crabGlowEffectContainer.DOScale(0f, 0.3f)).Join(this.crabIconContainer.DOScale(0f, 0.3f));
			// When the crab scale-out ends, the object is hidden and the complete event is fired.
			sequence.OnComplete(delegate()
			{
				base.gameObject.SetActive(false);
				this.InvokeCompleteEvent();
			});
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ARTIFACT_BOUGHT, false, 1f);
			break;
		}
		sequence.AppendCallback(delegate()
		{
			this.overlay.enabled = true;
		});
	}

	private const string AMOUNT_FORMAT = "x{0}";

	public tk2dUIItem overlay;

	public Transform currencyContainerTransform;

	public Transform currencyGlowEffectContainer;

	public Transform currencyIconContainer;

	public Transform crabContainerTransform;

	public Transform crabGlowEffectContainer;

	public Transform crabIconContainer;

	public GameObject pearlIconObject;

	public GameObject gemIconObject;

	public GameObject genePointIconObject;

	public tk2dTextMesh currencyAmountText;

	public tk2dBaseSprite crabSkinSprite;

	public tk2dTextMesh crabSkinNameText;

	public int gemAmount;

	public int crystalAmount;

	public int skillPointAmount;

	public CrystalData[] crystalDataList;

	/// <summary>
	/// This is the current reward step, from 1 to 5, and every PlayEffect resets it.
	/// </summary>
	private int step = 1;
}
