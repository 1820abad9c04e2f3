/*
 * Drives a power-up's skill button: it shows the icon for the selected talent, a radial cooldown
 * or duration ring and a countdown text, and activates the power-up on click. AssignPowerUp moves
 * the event subscriptions to the new power-up and sets the enabled state from whether it is
 * locked. From then on, the power-up's unlock, talent, cooldown-reset and deactivation events
 * update the button. Update redraws the ring, text and groups each frame while a power-up is
 * assigned and the button is enabled, and PlayRefreshAnimation pauses that by disabling the
 * component.
 */
using UnityEngine;
using Evmevan;

public class SkillButton : SpriteButton
{
	public tk2dBaseSprite skillIconSprite;
	public tk2dBaseSprite borderSprite;
	public tk2dBaseSprite cooldownOverlay;

	public tk2dRadialSprite borderDarkSprite;

	public tk2dTextMesh timeText;
	
	public RefreshSkillEffect refreshSkillEffect;
	public RefreshSkillEffect stackableActivateEffect;
	
	[UnityEngine.Serialization.FormerlySerializedAs("collider")]
	public BoxCollider buttonCollider;

	public GameObject activeGroup;

	public GameObject normalGroup;

	private PowerUp powerUp;

	protected override void Awake()
	{
		base.Awake();
		this.OnClick += UiItemClickHandler;
	}

	public override bool IsEnabled
	{
		get
		{
			return base.IsEnabled;
		}
		set
		{
			base.IsEnabled = value;
			
			// Enabled shows the icon, border, ring, timer and normal group, with the half-alpha
			// overlay hidden. Disabled shows only a dimmer overlay, clears the ring and text, and
			// turns off the collider.
			if (value)
			{
				cooldownOverlay.SetAlpha(0.5f);
				cooldownOverlay.gameObject.SetActiveWithCheck(false);
				skillIconSprite.gameObject.SetActiveWithCheck(true);
				borderSprite.gameObject.SetActiveWithCheck(true);
				normalGroup.SetActiveWithCheck(true);
				activeGroup.SetActiveWithCheck(false);

				borderDarkSprite.gameObject.SetActiveWithCheck(true);
				timeText.gameObject.SetActiveWithCheck(true);

				buttonCollider.enabled = true;
			}
			else
			{
				cooldownOverlay.SetAlpha(0.32f);
				cooldownOverlay.gameObject.SetActiveWithCheck(true);

				skillIconSprite.gameObject.SetActiveWithCheck(false);
				borderSprite.gameObject.SetActiveWithCheck(false);

				normalGroup.SetActiveWithCheck(true);
				activeGroup.SetActiveWithCheck(false);
				
				borderDarkSprite.VisibleAmount = 0;
				borderDarkSprite.gameObject.SetActiveWithCheck(false);
				timeText.SetText(string.Empty);
				timeText.gameObject.SetActiveWithCheck(false);

				buttonCollider.enabled = false;
			}
		}
	}

	public void AssignPowerUp(PowerUp powerUp)
	{
		// The previous power-up outlives the assignment, so its handlers go with it.
		if (this.powerUp != null)
		{
			this.powerUp.OnUnlocked -= PowerUpUnlockedHandler;
			this.powerUp.OnTalentChanged -= PowerUpTalentChangedHandler;
			this.powerUp.OnCooldownReset -= PowerUpCooldownResetHandler;
			this.powerUp.OnDeactivated -= PowerUpDeactivatedHandler;
		}
		this.powerUp = powerUp;

		UpdateSpriteByTalent();

		// The argument is dereferenced here, so it must not be null.
		if (powerUp.IsLocked)
		{
			IsEnabled = false;
		}
		else
		{
			IsEnabled = true;
		}

		this.powerUp.OnUnlocked += PowerUpUnlockedHandler;
		this.powerUp.OnTalentChanged += PowerUpTalentChangedHandler;
		this.powerUp.OnCooldownReset += PowerUpCooldownResetHandler;
		this.powerUp.OnDeactivated += PowerUpDeactivatedHandler;
	}

	/// <summary>
	/// The power-up outlives the button, so the button stops listening to it.
	/// </summary>
	void OnDestroy()
	{
		if (powerUp != null)
		{
			powerUp.OnUnlocked -= PowerUpUnlockedHandler;
			powerUp.OnTalentChanged -= PowerUpTalentChangedHandler;
			powerUp.OnCooldownReset -= PowerUpCooldownResetHandler;
			powerUp.OnDeactivated -= PowerUpDeactivatedHandler;
		}
	}

	void Update()
	{
		if (powerUp != null && IsEnabled)
		{
			if (powerUp.IsActive)
			{
				cooldownOverlay.gameObject.SetActiveWithCheck(false);

				activeGroup.SetActiveWithCheck(true);
				normalGroup.SetActiveWithCheck(false);

				borderDarkSprite.RotationDirection = tk2dRadialSprite.Direction.CounterClockwise;
				// The ring fills counterclockwise as the duration runs out: with 25% of the
				// duration left, VisibleAmount is 0.75.
				borderDarkSprite.VisibleAmount = 1 - powerUp.NormalizedDurationRemaining;
				if(borderDarkSprite.VisibleAmount <= 0)
				{
					borderDarkSprite.gameObject.SetActiveWithCheck(false);
				}
				else
				{
					borderDarkSprite.gameObject.SetActiveWithCheck(true);
				}

				timeText.SetText(powerUp.DurationRemaining.SecondsToMinutesString());
				timeText.gameObject.SetActiveWithCheck(true);
			}
			else
			{
				borderDarkSprite.RotationDirection = tk2dRadialSprite.Direction.Clockwise;
				// During cooldown the ring shows what is left and shrinks clockwise to zero, at
				// which point it is hidden.
				borderDarkSprite.VisibleAmount = powerUp.NormalizedCooldownRemaining;
				if(borderDarkSprite.VisibleAmount <= 0)
				{
					borderDarkSprite.gameObject.SetActiveWithCheck(false);
				}
				else
				{
					borderDarkSprite.gameObject.SetActiveWithCheck(true);
				}

				activeGroup.SetActiveWithCheck(false);
				normalGroup.SetActiveWithCheck(true);

				if (powerUp.CooldownRemaining > 0)
				{
					timeText.SetText(powerUp.CooldownRemaining.SecondsToMinutesString());
					timeText.gameObject.SetActiveWithCheck(true);

					cooldownOverlay.gameObject.SetActiveWithCheck(true);
				}
				else
				{
					timeText.SetText(string.Empty);
					timeText.gameObject.SetActiveWithCheck(false);

					cooldownOverlay.gameObject.SetActiveWithCheck(false);
				}
			}
		}
	}

	void OnEnable()
	{
		// Redraws at once on enable, for example when the refresh effect's callback re-enables the
		// component, rather than waiting for the next frame.
		Update();
	}

	 void UiItemClickHandler()
	{
		// powerUp must be assigned before the first click, since it is dereferenced without a
		// check.
		if (powerUp.CanActivate())
		{
			powerUp.Activate();
			MonoSingleton<PowerUpManager>.Instance.PowerActivateAction();

			PlayClickAudio();
		}
	}
	
	void UpdateSpriteByTalent()
	{
		// Update icon sprite
		tk2dSpriteData spriteData;
		
		// An index of -1 means no talent is selected, so the power-up's own icon is used.
		if (powerUp.SelectedTalentIndex == -1)
		{
			spriteData = powerUp.IconSprite;
		}
		else
		{
			spriteData = powerUp.SelectedTalentData.iconSprite;
		}
		
		skillIconSprite.SetSprite(spriteData);
	}

	void PowerUpUnlockedHandler()
	{
		IsEnabled = true;
	}

	void PowerUpTalentChangedHandler()
	{
		UpdateSpriteByTalent();
	}

	public void PrestigeReset()
	{
		IsEnabled = false;
	}

	void PowerUpCooldownResetHandler()
	{
		PlayRefreshAnimation();
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SPECIAL_TEMPORAL_CRAB);
	}

	public void PlayRefreshAnimation()
	{
		// Turning the component off stops Update from overwriting the visuals while the effect
		// plays. The trigger callback turns it back on.
		enabled = false;
		refreshSkillEffect.PlayEffect(null, ()=> { enabled = true; });
	}

	public void StackableActivate()
	{

		if (powerUp != null)
		{
			// The button is re-enabled and the power-up's stackable activation runs only from the
			// effect's callback.
			stackableActivateEffect.PlayEffect(null, () => { 
				IsEnabled = true;
				powerUp.StackableActivate();
			});
		}
	}

	protected override void UIItemClickHandler(tk2dUIItem uiItem)
	{
		// Clicks from the UI item are forwarded only while the base isEnabled flag is set.
		if (isEnabled)
		{
			TriggerClick();
		}
	}

	void PowerUpDeactivatedHandler()
	{
		// Restores the same enabled state AssignPowerUp sets, so the enabled setter resets the
		// groups and overlay after an activation ends.
		if (powerUp.IsLocked)
		{
			IsEnabled = false;
		}
		else
		{
			IsEnabled = true;
		}
	}
}
