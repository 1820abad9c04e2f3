/*
 * Shows an offline-progress message, formatting the progress count and gold into a localized
 * template.
 */
using UnityEngine;
using Evmevan;

public class OfflineProgressPopUp : PopUp
{
    public tk2dTextMesh messageText;

    public void SetParams(int progress, BigNumber gold)
    {
        messageText.SetLanguageFormatText("ui_popup_offlineprogress_descformat", "Game", progress, NumberUtils.ToGameDisplayString(gold, true));
    }
}
