/*
 * A display-only row that fills a helper's name, colored rank and assembled creature. Unlike
 * CoopHelperListItem, it has no thanks button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoopThanksListItem : MonoBehaviour
{
    public tk2dUILayout uiLayout;

    public tk2dBaseSprite backgroundSprite;

    public Text nameText;

    public tk2dTextMesh rankText;

    public CustomCreatureUI customCreatureUI;

    /// <summary>
    /// Can be called again to refill the row for another helper.
    /// </summary>
    public void UpdateItem(CoopManager.CoopHelper coopHelper) {

        this.nameText.text = coopHelper.PlayerName;
        this.rankText.SetLanguageFormatText("ui_textformat_rank_colored", "Game", coopHelper.Rank, MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor, Color.white);

        this.customCreatureUI.AssembleCustomCreatureUI(coopHelper.CustomCreatureData);

    }

}
