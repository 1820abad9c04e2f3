/*
 * Drives the monthly bingo board screen: it builds a 10 by 10 grid of cell views from the
 * MonthlySkillManager card plus one final cell, shows pending skill point and chest counts, spends
 * a skill point through a chain of reveal effects when the bingo button is clicked, and opens
 * chests through the lootbox. Init must run once before use, because it wires buttons and manager
 * events and builds the board. OnPreparePopup then refreshes the screen each time it is shown.
 * bingoItemUiDict maps each card item index to its cell view; the build step fills it and later
 * updates read it. Glows for boosted rune lines are pooled in boostedEffectList and reused across
 * calls.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class AncientBingoUI : MonoBehaviour
{
	private const float BINGO_SPACING = 0;

	[Header("Alert")]
	public SpriteButton bingoButton;
	public AlphaLoopTween bingoButtonGlowLoop;
	public AlertIcon alertIcon;
	public tk2dTextMesh alertText;

	public AncientJadeLootbox lootbox;
	public SpriteButton backButton;
	public SpriteButton closeButton;

	[Header("Bingo")]
	public Transform bingoBgContainer;
	public GameObject bingoItemPrefab;
	public tk2dSpriteData[] backgroundVariants;
	public UpgradeBingoItemUI finalBingoItem;
	public ParticleExplosionEffect particleExplosionEffect;
	public tk2dTextMesh bingoCountText;

	public MiniPopupController miniPopupController;
	[Header("Minipopup Button")]
	public MiniPopupButton bingoPopupBtn;
	public MiniPopupButton lootboxPopupBtn;


	[Header("Info")]
	public ToggleSpriteButton infoButton;
	public GameObject infoContent;
	public tk2dTextMesh infoCooldown;

	[Space(5)]
	public AttributesUI attributesUI;

	[Space(5)]
	[Header("VFX")]
	public Transform vfxContainer;
	public BoostedRuneLineGlowEffect boostedGlowPrefab;

	/// <summary>
	/// Backing flag for IsEnabled. It starts false to match the deactivation that Init performs.
	/// </summary>
	private bool _isEnabled = false;

	private bool isInfoContentOpen = false;

	/// <summary>
	/// Re-entry guard for the lootbox. It is set when a chest starts opening and cleared only after
	/// the close animation finishes or by OnPreparePopup.
	/// </summary>
	private bool isOpeningChest = false;

	/// <summary>
	/// Booster skills found on the card by UpdateBingoUiStateClean, without duplicates.
	/// PlayBoostedEffects reads this list.
	/// </summary>
	private List<MonthlySkillManager.MonthlySkill> boosterSkillList = new List<MonthlySkillManager.MonthlySkill>();
	/// <summary>
	/// Pooled glow instances. A glow at position i serves the booster at position i of
	/// boosterSkillList.
	/// </summary>
	private List<BoostedRuneLineGlowEffect> boostedEffectList = new List<BoostedRuneLineGlowEffect>();

	public bool IsEnabled
	{
		get => _isEnabled;
		set
		{
			// The GameObject is toggled only when the value changes, so setting the same value
			// again does nothing.
			if (value != _isEnabled)
			{
				gameObject.SetActive(value);
				_isEnabled = value;
			}
		}
	}

	#region MiniPopup
	public void OnOverlayClick()
	{
		InfoToggle(false);
	}

	public void OnMiniPopupButtonClick()
	{
		CloseInfoContent();
	}

	private void CloseInfoContent()
	{
		InfoToggle(false);
	}

	/// <summary>
	/// Flips the info panel. Init also subscribes ClosePopup to the same click, so any open mini
	/// popups close as well.
	/// </summary>
	private void InfoButtonClickHandler()
	{
		if (!isInfoContentOpen)
		{
			InfoToggle(true);

		}
		else
		{
			InfoToggle(false);
		}
	}

	private void InfoToggle(bool active)
	{
		infoContent.gameObject.SetActive(active);
		// The button's toggle sprite is always the inverse of the panel state.
		infoButton.buttonToggleSprite.IsEnabled = !active;
		isInfoContentOpen = active;
	}

	public void SetMiniPopupOption(bool isEnabled)
	{
		// Null-guarded here so the option can be set even when no mini popup controller is
		// assigned.
		if(miniPopupController != null)
		{
			miniPopupController.IsMiniPopupAllowed = isEnabled;
		}
	}

	private void InitPopupButtons()
    {
		bingoPopupBtn.Init(miniPopupController);
		lootboxPopupBtn.Init(miniPopupController);
    }

	/// <summary>
	/// Toggles the mini popup button. If active == false then the button will no longer show popup.
	/// </summary>
	/// <param name="isActive"></param>
	/// <param name="button"></param>
	private void ToggleMiniPopup(bool isActive, MiniPopupButton button)
	{
		button.IsMyPopupEnabled = isActive;
	}
    #endregion

    public void Init()
	{
		// SetActive is called directly because _isEnabled already starts false, so the IsEnabled
		// setter alone would not deactivate the object.
		gameObject.SetActive(false);
		IsEnabled = false;

		// Pending skill point changes from the manager refresh the bingo alert badge while this
		// screen exists.
		MonoSingleton<MonthlySkillManager>.Instance.OnSkillPointsUpdated += UpdateBingoAlertText;
		lootbox.button.OnClick += OnLootBoxClickHandler;

		infoButton.OnClick += InfoButtonClickHandler;
		infoButton.OnClick += ClosePopup;

		// The attributes background is optional. When present, it behaves like the info button.
		if (attributesUI.background != null)
		{
			attributesUI.background.OnClick += InfoButtonClickHandler;
			attributesUI.background.OnClick += ClosePopup;
		}


		// Back closes both the info panel and all mini popups. The close button, below, closes
		// only the info panel.
		backButton.OnClick += CloseInfoContent;
		backButton.OnClick += ClosePopup;

		closeButton.OnClick += CloseInfoContent;

		// Close all button
		InfoToggle(false);

		// Generate Bingo Board
		GenerateBingoBoard();

		// These refresh calls come after the board build so that the badge and popup states match
		// the manager's current counts.
		UpdateLootboxUI();
		UpdateBingoBtnUI();
		UpdateContentUI();

		// Init And Update MiniPopup
		InitPopupButtons();
		// The popup buttons are bound to the controller before the controller itself is
		// initialised.
		miniPopupController.Init();
		miniPopupController.OnAnyMinipopupButtonClick += OnMiniPopupButtonClick;

		// Init Lootbox
		lootbox.ToggleEffectOverlay(false);

		// Init bingo cell when monthly skills init
		MonoSingleton<MonthlySkillManager>.Instance.OnMonthlySkillsInit += GenerateBingoBoard;
	}

	private void ClosePopup()
	{
		miniPopupController.CloseAllPopup();
	}

	private void ResetControllVariables()
	{
		isOpeningChest = false;
	}

	/// <summary>
	/// Each time the screen is prepared, the cells and the booster list are refreshed first,
	/// followed by the alerts, the final cell and the count. The chest guard is also cleared.
	/// </summary>
	public void OnPreparePopup()
	{
		// Update ui
		UpdateBingoUiStateClean();
		UpdateLootboxUI();
		UpdateBingoBtnUI();
		UpdateFinalBingoItem();
		// Clears isOpeningChest so that lootbox clicks are accepted again.
		ResetControllVariables();

		// Update Content UI
		UpdateContentUI();
		UpdateBingoCount();
	}

	#region Update UI's
	private void UpdateLootboxUI()
    {
		UpdateLootboxAlertText();
		UpdateLootboxMPopup();
    }

	private void UpdateBingoBtnUI()
    {
		UpdateBingoAlertText();
		UpdateBingoMPopup();
    }

	private void UpdateMpopups()
    {
		UpdateBingoMPopup();
		UpdateLootboxMPopup();
    }

	private void UpdateContentUI()
    {
		attributesUI.UpdateItems();
    }

	/// <summary>
	/// Disable Mpopup if we have reward avaiable on lootbox, due to reedred hand.
	/// </summary>
	private void UpdateLootboxMPopup()
    {
		if (MonoSingleton<MonthlySkillManager>.Instance.ChestsAvailable > 0)
        {
			ToggleMiniPopup(false, lootboxPopupBtn);
        }
        else
        {
			ToggleMiniPopup(true, lootboxPopupBtn);
		}
	}

	/// <summary>
	/// Disable mpoup if we have new rune to active on current session, due to redhand issue occured on skill bonus levels.
	/// </summary>
	private void UpdateBingoMPopup()
    {
		if(MonoSingleton<MonthlySkillManager>.Instance.SkillPoints > 0)
        {
			ToggleMiniPopup(false, bingoPopupBtn);
		}
		else
        {
			ToggleMiniPopup(true, bingoPopupBtn);
        }
	}

	/// <summary>
	/// With 3 pending skill points, the badge and button glow show "3". At zero, both are hidden
	/// and the old text is left unchanged.
	/// </summary>
	private void UpdateBingoAlertText()
    {
		if(MonoSingleton<MonthlySkillManager>.Instance.SkillPoints > 0)
        {
			ToggleBingoAlertIcon(true);
			alertText.SetText(MonoSingleton<MonthlySkillManager>.Instance.SkillPoints.ToString(), true) ;

		}
		else
        {
			ToggleBingoAlertIcon(false);
        }
    }

	/// <summary>
	/// Works the same way for chests. A count above zero shows the lootbox badge with that number;
	/// zero hides it.
	/// </summary>
	private void UpdateLootboxAlertText()
    {
		if (MonoSingleton<MonthlySkillManager>.Instance.ChestsAvailable > 0)
		{
			lootbox.ToggleAlertIcon(true);
			lootbox.SetAlertText(MonoSingleton<MonthlySkillManager>.Instance.ChestsAvailable.ToString());

		}
		else
		{
			lootbox.ToggleAlertIcon(false);
		}
	}

	private void ToggleBingoAlertIcon(bool isActive)
    {
		alertIcon.gameObject.SetActiveWithCheck(isActive);
		bingoButtonGlowLoop.gameObject.SetActiveWithCheck(isActive);
	}
    #endregion

    #region Generate Bingo Board

    /// <summary>
    /// Dictionary to keep track of UI ref
    /// </summary>
    private Dictionary<int, BingoItemUI> bingoItemUiDict = new Dictionary<int, BingoItemUI>();

    /// <summary>
    /// Rebuilds every cell view from the manager's card. Manager initialisation also triggers this
    /// method after Init subscribes it.
    /// </summary>
    public void GenerateBingoBoard()
    {
		// Without a card, the method returns early and leaves the existing board and dictionary as
		// they are.
		if (MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard == null) return;

		// Both the dictionary and the child objects are cleared first. Indexes restart at 0, and
		// Dictionary.Add would throw on keys left over from a previous build.
		bingoItemUiDict.Clear();
		bingoBgContainer.ClearChildren();

		float width = 10f;
		float height = 10f;

		BingoCard<MonthlySkillManager.MonthlySkill> card = MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard;

		var spriteWidth = 100;
		var spriteHeight = 100;

		var containerPos = bingoBgContainer.transform.localPosition;

		// The board is centred on the container origin. With 10 cells of 100 units, x = -100 * 5 +
		// 50 = -450 and y = 100 * 5 - 50 = 450, which is the centre of the top-left cell.
		Vector3 startPos = new Vector3(
			((-spriteWidth) * (width / 2) + spriteWidth / 2),
			(spriteHeight * (height / 2) - spriteHeight / 2),
			0
		);

		int itemIx = 0;
		for (int i = 0; i < width; i++)
		{
			// The swap changes the shared array itself, so it accumulates across rows. Rows 0 to 9
			// start with the original variants 0, 1, 1, 0, 0, 1, 1, 0, 0, 1, and after five swaps
			// the array is left swapped.
			if (i % 2 == 1)
			{
				var temp = backgroundVariants[0];
				backgroundVariants[0] = backgroundVariants[1];
				backgroundVariants[1] = temp;
			}
			for (int j = 0; j < height; j++)
			{
				var background = backgroundVariants[j % 2];
				// Layout is row-major, with j as the column and i as the row, so itemIx = i * 10 +
				// j. For example, index 23 is row 2, column 3, placed at (-450 + 300, 450 - 200) =
				// (-150, 250).
				var itemX = spriteWidth * j;
				var itemY = -spriteHeight * i;
				var itemUI = Object.Instantiate(bingoItemPrefab, bingoBgContainer)
					.GetComponent<BingoItemUI>();
				Vector3 itemPos = new Vector3(
					startPos.x + itemX,
					startPos.y + itemY,
					-0.01f
				);
				itemUI.transform.localPosition = itemPos;
				itemUI.inactiveBackground.SetSprite(background);

				// Set minipopup botton ref.
				if (miniPopupController != null)
				{
					itemUI.miniPopupButton.miniPopupController = miniPopupController;
					itemUI.miniPopupButton.Init();
				}

				// Each cell is bound to the card item with the same index before Init, so the cell
				// can draw its skill.
				itemUI.AssignMonthlySkill(MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard.GetItem(itemIx));
				itemUI.Init();

				// Keep track of UI Ref
				bingoItemUiDict.Add(itemIx, itemUI);
				itemIx++;
			}
		}

		// Set mini popup reference
		finalBingoItem.miniPopupButton.miniPopupController = miniPopupController;
		finalBingoItem.miniPopupButton.Init();
		finalBingoItem.miniPopupButton.customMiniPopupPool = "FinalRuneMiniPopup";

		// Add final bingo to Dict.
		finalBingoItem.Init();
		// The final cell is stored after the 100 grid cells, under index 100, so the dictionary
		// holds 101 views.
		bingoItemUiDict.Add(itemIx, finalBingoItem);
	}

	// Update all the item in the board
	public void UpdateBingoUiStateClean()
	{
		// The list is rebuilt from scratch on every call. Booster skills are collected only from
		// card items that are not null.
		boosterSkillList.Clear();

		// This loop walks indexes 0 to Count - 1, which relies on the dictionary keys being
		// contiguous from 0 as GenerateBingoBoard creates them.
		for (int i = 0; i < bingoItemUiDict.Count; i++)
		{
			bingoItemUiDict[i].UpdateUI();
			var curSkill = MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard.GetItem(i);
			if (curSkill != null)
			{
				if (curSkill.ActivateAction == MonthlySkillSettings.SpecialAction.BoostHorizontal ||
					curSkill.ActivateAction == MonthlySkillSettings.SpecialAction.BoostVertical)
				{
					if (!boosterSkillList.Contains(curSkill))
						boosterSkillList.Add(curSkill);
				}
			}
		}
	}

	/// <summary>
	/// Stops each pooled glow but keeps it in the list, so PlayBoostedEffects can reuse it.
	/// </summary>
	private void StopAllBoostedEffect()
	{
		if(boostedEffectList.Count > 0)
        {
			for (int i = 0; i < boostedEffectList.Count; i++)
			{
				boostedEffectList[i].StopEffect();
			}
		}
	}

	/// <summary>
	/// For each activated booster, this positions and plays a glow along the card line returned for
	/// the booster's axis, creating glows only when the pool is too short.
	/// </summary>
	private void PlayBoostedEffects()
	{
		for (int i = 0; i < boosterSkillList.Count; i++)
		{
			var booster = boosterSkillList[i];
			// Boosters that are not activated are skipped and get no glow.
			if (!booster.IsActivated) continue;

			var card = MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard;
			BingoCard<MonthlySkillManager.MonthlySkill>.BingoLine bingoLine;
			switch (booster.ActivateAction)
			{
				case MonthlySkillSettings.SpecialAction.BoostHorizontal:
					bingoLine = card.GetBingoLine(BingoCard.LineAxis.Horizontal, booster);
					break;
				case MonthlySkillSettings.SpecialAction.BoostVertical:
					bingoLine = card.GetBingoLine(BingoCard.LineAxis.Vertical, booster);
					break;
				default:
					return;
			}

			// Compute effect params
			var itemPos = bingoItemUiDict[booster.ItemIndex].myTransform.position;
			var effectLength = 0f;
			var effectPos = Vector3.zero;
			var effectRot = Quaternion.identity;
			// The effect is placed from the axis that GetBingoLine returns. Horizontal and
			// vertical glows are 630 units long and run through the booster cell's row or column.
			// Diagonal glows are 780 units long, centred on the container and rotated by 45 or -45
			// degrees.
			switch (bingoLine.Axis)
			{
				case BingoCard.LineAxis.Horizontal:
					effectPos = new Vector3(bingoBgContainer.position.x, itemPos.y, vfxContainer.position.z);
					effectRot = Quaternion.identity;
					effectLength = 6.3f * 100;
					break;
				case BingoCard.LineAxis.Vertical:
					effectPos = new Vector3(itemPos.x, bingoBgContainer.position.y, vfxContainer.position.z);
					effectRot = Quaternion.Euler(0, 0, 90);
					effectLength = 6.3f * 100;
					break;
				case BingoCard.LineAxis.DiagonalTopLeft:
					effectPos = bingoBgContainer.position;
					effectRot = Quaternion.Euler(0, 0, -45);
					effectLength = 7.8f * 100;
					break;
				case BingoCard.LineAxis.DiagonalTopRight:
					effectPos = bingoBgContainer.position;
					effectRot = Quaternion.Euler(0, 0, 45);
					effectLength = 7.8f * 100;
					break;
			}

			BoostedRuneLineGlowEffect glow = null;
			// Spawn effect if dont have
			if (boostedEffectList.Count > i)
			{
				// Reuses the glow at the same position as the booster. A new one is instantiated
				// into vfxContainer only when the pool has fewer than i + 1 entries.
				glow = boostedEffectList[i];
			}
			else
			{
				glow = Object.Instantiate(boostedGlowPrefab, vfxContainer);

				if (!boostedEffectList.Contains(glow))
				{
					boostedEffectList.Add(glow);
				}
			}

			glow.transform.position = effectPos;
			glow.transform.rotation = effectRot;
			glow.SetLength(effectLength);
			glow.PlayEffect();
		}
	}

	/// <summary>
	/// Does nothing unless IndexDropSet.HasIndex(0) is true. In that case, the card item at
	/// IndexDropSet[0] decides whether all glows stop or the boosted glows play.
	/// </summary>
	public void UpdateBoostedRuneEffect()
    {
		if(MonoSingleton<MonthlySkillManager>.Instance.IndexDropSet.HasIndex(0))
        {

		    var firstSkillOfLastDrop = MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard.GetItem(MonoSingleton<MonthlySkillManager>.Instance.IndexDropSet[0]);

            if(!firstSkillOfLastDrop.IsActivated)
            {
			    StopAllBoostedEffect();
		    }
            else
            {
			    PlayBoostedEffects();
            }
        }
    }

	#endregion

	#region Flow handler methods
	/// <summary>
	/// The bingo button is subscribed here, separately from the wiring done in Init.
	/// </summary>
	protected void Awake()
	{
		bingoButton.OnClick += BingoButtonClickHandler;
	}

	/// <summary>
	/// The mini popup state is updated using the point count before the spend. A skill point is
	/// spent only if one is pending, and then the attributes and the scarab button alert are
	/// refreshed.
	/// </summary>
	void BingoButtonClickHandler()
	{
		// Update UI
		UpdateBingoMPopup();

		// If skill points left > 0 -> Get reward
		if (MonoSingleton<MonthlySkillManager>.Instance.SkillPoints > 0)
		{
			GetNewBingoItem();
		}

		UpdateContentUI();
		MonoSingleton<UIManager>.Instance.ancientScarabButton.UpdateAlertText();
	}
	/// <summary>
	/// Activates `times` skills in a row without the reveal animation, updating each cell, the
	/// count, the lootbox and the boosted glows directly. It does not check SkillPoints and saves
	/// only once, after the loop.
	/// </summary>
	public void CheatOpen(int times = 1)
	{
		for(int i = 0; i < times; i++)
        {
			var newSkill = MonoSingleton<MonthlySkillManager>.Instance.ActivateNextSkill();
			var lines = MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard.GetCompletedLines(newSkill.ItemIndex);

			// Update ui
			bingoItemUiDict[newSkill.ItemIndex].UpdateUI();

			UpdateBingoCount();

			// A completed line additionally refreshes the lootbox alert and punches its scale. The
			// boosted glow update is the same in both branches.
			if (lines.Length > 0)
			{

				UpdateLootboxUI();

				lootbox.transform.DOComplete(true);
				lootbox.transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 1);

				// Play Boosted effects
				if (newSkill.IsActivated && newSkill.ActivateAction != MonthlySkillSettings.SpecialAction.Nothing)
				{
					UpdateBoostedRuneEffect();
					UpdateBingoUiStateClean();
				}
			}else
            {
				// Play Boosted effects
				if (newSkill.IsActivated && newSkill.ActivateAction != MonthlySkillSettings.SpecialAction.Nothing)
				{
					UpdateBoostedRuneEffect();
					UpdateBingoUiStateClean();
				}
			}

			UpdateFinalBingoItem();
			PlayFinalBingoAppearEffect(1.5f);
		}

		MonoSingleton<GameManager>.Instance.SaveGame(true);
	}

	/// <summary>
	/// Spends one skill point through a reveal effect that flies the new rune from the bingo button
	/// to its cell. Any completed lines are then celebrated, with jade particles sent to the
	/// lootbox.
	/// </summary>
	void GetNewBingoItem()
	{

		var newSkill = MonoSingleton<MonthlySkillManager>.Instance.ActivateNextSkill();
		// Progress is saved right after activation, before any effect plays.
		MonoSingleton<GameManager>.Instance.SaveGame(true);

		// Completed lines are computed now, from the state right after activation, and then
		// captured by the callbacks below.
		var lines = MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard.GetCompletedLines(newSkill.ItemIndex);
		var newBingoItem = (MonoSingleton<EffectsManager>.Instance.GetSceneEffect(EffectsManager.Effects.NewBingoItem) as NewBingoItemEffect);

		var itemPosition = bingoItemUiDict[newSkill.ItemIndex].myTransform.position;
		// Moves the reveal 0.1 in z away from the cell.
		itemPosition.z -= 0.1f;

		var bingoButtonPosition = bingoButton.transform.position;
		// The start point takes the button's x and y, with z set one unit below the overlay's z.
		bingoButtonPosition.z = newBingoItem.Overlay.transform.position.z - 1;
		newBingoItem.SetBingoItem(newSkill, itemPosition,
			bingoButtonPosition,
			MonoSingleton<MonthlySkillManager>.Instance.FinalSkill.UpgradeLevel > 1,
			true,
			false,
			newSkill.SkillType == MonthlySkillSettings.SkillType.Memory
			);
		// Runs after the reveal effect finishes: it refreshes the revealed cell and the count,
		// then branches on whether any lines were completed.
		MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.NewBingoItem, null, null, null, null, false, () =>
		{
			// Update ui
			bingoItemUiDict[newSkill.ItemIndex].UpdateUI();
			UpdateBingoCount();

			if (lines.Length > 0)
			{
				for (var i = 0; i < lines.Length; i++)
				{
					var length = 0f;
					var effectPos = Vector3.zero;
					var effectRot = Quaternion.identity;
					// Line effects use 590 units for horizontal and vertical lines and 780 units
					// for diagonals. They sit at the revealed cell's z rather than the VFX
					// container's z.
					switch (lines[i].Axis)
					{
						case BingoCard.LineAxis.Horizontal:
							effectPos = new Vector3(bingoBgContainer.position.x, itemPosition.y, itemPosition.z);
							effectRot = Quaternion.identity;
							length = 5.9f * 100;
							break;
						case BingoCard.LineAxis.Vertical:
							effectPos = new Vector3(itemPosition.x, bingoBgContainer.position.y, itemPosition.z);
							effectRot = Quaternion.Euler(0, 0, 90);
							length = 5.9f * 100;
							break;
						case BingoCard.LineAxis.DiagonalTopLeft:
							effectPos = bingoBgContainer.position;
							effectRot = Quaternion.Euler(0, 0, -45);
							length = 7.8f * 100;
							break;
						case BingoCard.LineAxis.DiagonalTopRight:
							effectPos = bingoBgContainer.position;
							effectRot = Quaternion.Euler(0, 0, 45);
							length = 7.8f * 100;
							break;
					}
					// When each line effect finishes, one jade particle bursts from the cell
					// toward the lootbox. Only when that particle arrives are the lootbox badge
					// and the boosted glows refreshed, so two completed lines refresh them twice.
					var lineComplete = MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.BingoLineComplete, effectPos, effectRot, null,
						null, false, () =>
						{
							particleExplosionEffect.ParticlePool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("JadeParticle");
							particleExplosionEffect.explosionForce = 200;
							particleExplosionEffect.particleAmount = 1;
							particleExplosionEffect.particleDestination = lootbox.transform;
							particleExplosionEffect.transform.position = itemPosition;
							particleExplosionEffect.PlayEffect(() =>
							{
								UpdateLootboxUI();

								// DOComplete(true) finishes any running tween on the lootbox
								// first, so repeated punches do not stack the scale.
								lootbox.transform.DOComplete(true);
								lootbox.transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 1);

								// Play Boosted effects
								if (newSkill.IsActivated && newSkill.ActivateAction != MonthlySkillSettings.SpecialAction.Nothing)
								{
									UpdateBoostedRuneEffect();
									UpdateBingoUiStateClean();
								}
							});
						}) as BingoLineCompleteEffect;
					lineComplete.SetLength(length);

					UpdateFinalBingoItem();
					PlayFinalBingoAppearEffect(1.5f);
				}
				// The bingo sound plays once per reveal, however many lines were completed.
				MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.BINGO, false, 1);
			}
			else
			{
				UpdateFinalBingoItem();
				PlayFinalBingoAppearEffect(1f);

				// Play Boosted effects
				if (newSkill.IsActivated && newSkill.ActivateAction != MonthlySkillSettings.SpecialAction.Nothing)
				{
					UpdateBoostedRuneEffect();
					UpdateBingoUiStateClean();
				}
			}
		});
	}

	void PlayFinalBingoAppearEffect(float waitduration = 1f)
	{
	}

	void OnLootBoxClickHandler()
	{
		// Clicks are ignored while a chest is opening, and when no chests are available.
		if (isOpeningChest) return;

		if (MonoSingleton<MonthlySkillManager>.Instance.ChestsAvailable > 0)
		{
			isOpeningChest = true;
			// Open chest
			OpenChest();
		}
	}

	void OpenChest()
	{
		lootbox.button.IsEnabled = false;
		lootbox.ToggleEffectOverlay(true);
		// Shows the count after this opening (for example, 3 becomes "2") before the manager
		// actually consumes the chest in GiveReward.
		lootbox.SetAlertText((MonoSingleton<MonthlySkillManager>.Instance.ChestsAvailable - 1).ToString());
		lootbox.PlayOpenChestEffect(() => GiveReward());
	}

	/// <summary>
	/// Runs when the open animation ends. It consumes a chest, grants and saves the reward, bumps
	/// the matching displayed counter, then plays the reward flight and restores the lootbox.
	/// </summary>
	void GiveReward()
	{
		RewardItemData rewardData = null;
		rewardData = MonoSingleton<MonthlySkillManager>.Instance.OpenChest();
		// Automatic effects stay off until the close animation callback turns them back on.
		MonoSingleton<GameManager>.Instance.AutoPlayEffects = false;
		var rewardResult = MonoSingleton<RewardManager>.Instance.GiveReward(rewardData);
		MonoSingleton<GameManager>.Instance.SaveGame(true);
		// Only gems, gold, relics and crystals get a display update here. Other reward types are
		// granted without one.
		switch (rewardResult.type)
		{
			case RewardItemData.RewardType.Gem:
				{
					PlayerSystem.Instance.AddDisplayedGems(rewardResult.amount);
				}
				break;
			case RewardItemData.RewardType.GoldByMonster:
				{
					PlayerSystem.Instance.AddDisplayedGold(rewardResult.amount);
				}
				break;
			case RewardItemData.RewardType.Relic:
				{
					PlayerSystem.Instance.AddDisplayedRelics(rewardResult.amount);
				}
				break;
			case RewardItemData.RewardType.Crystal:
				{
					MonoSingleton<CrystalManager>.Instance.ResetNewAcquiredCrystals();
				}
				break;
		}
		var rewardItemSpriteData = rewardData.iconSpriteData;

		// Play reward effect
		var chestReward = MonoSingleton<EffectsManager>.Instance.GetSceneEffect(EffectsManager.Effects.BingoChestFly) as BingoChestParticleFlyEffect;
		var chestItemEffect = MonoSingleton<EffectsManager>.Instance.GetSceneEffect(EffectsManager.Effects.BingoChestItem) as BingoChestRewardItemEffect;
		// The reward flies from (0, 300) to a point 100 units above the lootbox, and then hands
		// over to the item effect.
		var chestPosition = new Vector3(0, 300, chestReward.transform.position.z);
		var lootboxPosition = lootbox.transform.position;
		lootboxPosition.y += 100;
		chestReward.SetParams(chestPosition, lootboxPosition, 0);
		chestReward.SetNextEffect(chestItemEffect);
		chestItemEffect.SetParams(chestPosition, rewardItemSpriteData, chestItemEffect.GetMultiplyFormat(rewardData.amount));
		// When the flight ends, the alert is refreshed from the manager's real count, replacing
		// the provisional text set in OpenChest.
		chestReward.PlayEffect(() =>
		{
			UpdateLootboxUI();
			lootbox.ToggleEffectOverlay(false);
			// The lootbox button and the opening guard are restored only after the close animation
			// completes.
			lootbox.PlayCloseChestEffect(() =>
			{
				lootbox.button.IsEnabled = true;
				isOpeningChest = false;
				MonoSingleton<GameManager>.Instance.AutoPlayEffects = true;
			});
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.PRIZED_SCARAB_OPEN, false, 1);

		});
	}

	private void UpdateFinalBingoItem()
	{
		finalBingoItem.gameObject.SetActiveWithCheck(true);
	}

    #endregion

    private void UpdateBingoCount()
	{
		// The first number is capped at the total, so the text never shows more than the total,
		// for example "100/100" rather than "101/100".
		bingoCountText.SetText(string.Format("{0}/{1}",
				Mathf.Min(MonoSingleton<MonthlySkillManager>.Instance.ActivatedSkillsCount, MonoSingleton<MonthlySkillManager>.Instance.TotalBingoItems).ToString(),
				MonoSingleton<MonthlySkillManager>.Instance.TotalBingoItems.ToString()), true
			);
	}

	/// <summary>
	/// Boosted glows are re-evaluated every time the screen becomes active.
	/// </summary>
	private void OnEnable()
	{
		UpdateBoostedRuneEffect();
	}

	private void OnDisable()
	{
	}
}
