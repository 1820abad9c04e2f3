/*
 * A co-op level selector showing the level's monster health and experience, a level sprite,
 * recommended and selection markers, and a lock overlay with tweened lock and unlock animations.
 * Init must run first, because the other methods use the level it stores.
 */
using UnityEngine;
using DG.Tweening;

public class CoopLevelSelector : SpriteButton
{
    private const float LOCKED_ALPHA = 0.7f;

    public tk2dTextMesh monsterHealthText;
    public tk2dTextMesh expText;
    public tk2dBaseSprite levelSprite;
    public ToggleSprite frameToggleSprite;
    public ToggleSprite smallFrameToggleSprite;
    public GameObject selectionFrameObject;
    public GameObject recommendedContainerObject;
    public tk2dBaseSprite lockOverlaySprite;
    public tk2dBaseSprite tierUpOverlaySprite;
    public ToggleSprite lockSprite;

    private int selectorLevel;

    public int SelectorLevel { get { return this.selectorLevel; } }
    
    /// <summary>
    /// Besides the base state, toggles both frames, shows the selection frame only while disabled,
    /// and highlights the experience text only while enabled.
    /// </summary>
    public override bool IsEnabled
    {
        get
        {
            return base.IsEnabled;
        }
        set
        {
            base.IsEnabled = value;
            this.frameToggleSprite.IsEnabled = value;
            this.smallFrameToggleSprite.IsEnabled = value;
            this.selectionFrameObject.SetActiveWithCheck(!value);
            if (value)
                this.expText.color = MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor;
            else
                this.expText.color = Color.white;
        }
    }

    public void Init(int level)
    {
        this.selectorLevel = level;

        this.UpdateMonster(false);

        // The sprite list is indexed from zero, so level 1 uses entry 0. A level with no entry
        // keeps the current sprite.
        if (MonoSingleton<SpriteSettingManager>.Instance.coopReptileLevelSpriteList.HasIndex(level - 1))
        {
            this.levelSprite.SetSprite(MonoSingleton<SpriteSettingManager>.Instance.coopReptileLevelSpriteList[level - 1]);
        }

        this.IsEnabled = true;
        this.SetRecommended(false);
    }

    /// <summary>
    /// Boss levels use XXXLMonster stats and other levels use MiniBoss stats; usePrevTier is passed
    /// through to both formulas.
    /// </summary>
    public void UpdateMonster(bool isBoss, bool usePrevTier = false)
    {
        this.monsterHealthText.SetLanguageFormatText("ui_textformat_hp", "Game",
            NumberUtils.ToGameDisplayString(FormulaCalculations.CalculateMonsterHealth(this.selectorLevel, isBoss ? Monster.Type.XXXLMonster : Monster.Type.MiniBoss, usePrevTier), true));
        int exp = FormulaCalculations.CalculateMonsterExp(this.selectorLevel, isBoss ? Monster.Type.XXXLMonster : Monster.Type.MiniBoss, usePrevTier);
        this.expText.SetLanguageFormatText("ui_textformat_exp", "Game", exp.ToString());
    }

    public void SetRecommended(bool isRecommended)
    {
        this.recommendedContainerObject.SetActiveWithCheck(isRecommended);
    }

    public void SetLocked(bool isLocked)
    {
        this.lockOverlaySprite.gameObject.SetActiveWithCheck(isLocked);
        this.lockSprite.gameObject.SetActiveWithCheck(isLocked);
        // Always leaves the lock sprite disabled; PlayUnlockAnimation enables it when the unlock
        // starts.
        this.lockSprite.IsEnabled = false;
    }

    public void ResetLock()
    {
        // Shows previous-tier numbers at once and waits 3.5 s. It then fades the tier-up overlay
        // in over 0.3 s, switches to the locked state and current-tier numbers while the overlay
        // covers the selector, and fades the overlay out.
        DOTween.Sequence()
            .AppendCallback(() => {
                this.UpdateMonster(false, true);
            })
            .AppendInterval(3.5f)
            .Append(this.tierUpOverlaySprite.DOToAlpha(1, 0.3f))
            .AppendCallback(() => 
            {
                this.SetLocked(true);
                this.UpdateMonster(false);
            })
            .Append(this.tierUpOverlaySprite.DOToAlpha(0, .3f));

        // These lines run at once, not after the sequence. They restore the overlay's dark tint
        // and the lock's position, which PlayUnlockAnimation changes.
        this.lockOverlaySprite.color = new Color(0, 0, 0, LOCKED_ALPHA);
        this.lockSprite.transform.SetLocalPositionY(0);
    }

    public void PlayUnlockAnimation()
    {
        // At 0.5 s the lock sprite is enabled and the sound plays. The overlay turns white until 1
        // s and fades out by 1.5 s. From 1 s the lock falls to y = -2000 while turning -1080
        // degrees (three turns), ending at 2.5 s, when the lock visuals are hidden.
        DOTween.Sequence()
            .AppendInterval(.5f)
            .AppendCallback(() => 
            {
                this.lockSprite.IsEnabled = true;
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.REPTILE_UNLOCK);
            })
            .Append(this.lockOverlaySprite.DOToColor(Color.white, 0.5f))
            .Append(this.lockOverlaySprite.DOToAlpha(0, 0.5f))
            .Insert(1f, 
                this.lockSprite.transform.DOLocalMoveY(-2000, 1.5f, false).SetEase(Ease.InBack, 1.5f)
            ).Insert(1f, 
                this.lockSprite.transform.DOLocalRotate(new Vector3(0, 0, -1080), 1.5f, RotateMode.LocalAxisAdd)
            ).OnComplete(() => {
                this.SetLocked(false);
            });
    }
}
