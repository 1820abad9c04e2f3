/*
 * A row for a co-op helper showing name, colored rank and creature. Its thanks button sends thanks
 * for the helper and token given to Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoopHelperListItem : MonoBehaviour
{
    public Text nameText;

    public tk2dTextMesh rankText;

    public CustomCreatureUI customCreatureUI;

    public SpriteButton thankButton;
    public tk2dTextMesh thankButtonText;
    public ToggleIconSprite loveIcon;

    private CoopManager.CoopHelper assignedCoopHelper;
    private int thankToken;

    private void Start()
    {
        this.thankButton.OnClick += this.ThankButtonClickHandler;
    }

    /// <summary>
    /// The button, icon and label switch to the thanked state before SendThanks is called with the
    /// helper and token stored by Init.
    /// </summary>
    private void ThankButtonClickHandler()
    {
        this.thankButton.IsEnabled = false;
        this.loveIcon.IsEnabled = false;
        this.thankButtonText.SetLanguageText("ui_popup_coopbattlewin_buttontext_thanked");
        MonoSingleton<CoopManager>.Instance.SendThanks(this.assignedCoopHelper, this.thankToken);
    }

    public void Init(CoopManager.CoopHelper coopHelper, int thankToken)
    {
        this.assignedCoopHelper = coopHelper;
        this.thankToken = thankToken;

        this.nameText.text = coopHelper.PlayerName;
        this.rankText.SetLanguageFormatText("ui_textformat_rank_colored", "Game", coopHelper.Rank, MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor, Color.white);

        this.customCreatureUI.AssembleCustomCreatureUI(coopHelper.CustomCreatureData);

        // Init resets the thanked state, so a row reused for another helper can be thanked again.
        this.loveIcon.IsEnabled = true;

        this.thankButton.IsEnabled = true;
        this.thankButtonText.SetLanguageText("ui_popup_coopbattlewin_buttontext_thank");

    }

    
}
