using Evmevan;

/// <summary>
/// The VIP row's claim while the subscription is active: the gems of the days not yet collected are given, as at the
/// start, and the pop-up says how many, or that today's are already collected.
/// </summary>
public class VipPackClaimPopUp : PopUp
{
    public tk2dTextMesh messageText;

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        int gems = MonoSingleton<GameManager>.Instance.CollectVipDailyItems();
        messageText.SetText(gems > 0 ? string.Format(Language.Get("ui_popup_vip_pack_claim_textformat", "Shop"), gems) : Language.Get("ui_popup_vip_pack_claim_collected", "Shop"));
    }
}
