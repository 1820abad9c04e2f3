using Evmevan;

/// <summary>
/// The premium burst of event bugs, opened by the Ancient Scarab pop-up's buy button: it tells how many bugs come and
/// their price in gems; buying pays the gems, closes the Ancient Scarab pop-up and lets the bugs come. Without enough
/// gems it opens the gem packs instead.
/// </summary>
public class EventBugBurstSpawnPopUp : PopUp
{
    public tk2dTextMesh descText;
    public tk2dTextMesh priceText;
    public SpriteButton buyButton;

    public override bool Init()
    {
        if (base.Init())
        {
            buyButton.OnClick += BuyButtonClickHandler;
            return true;
        }
        return false;
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        EventBugManager eventBugManager = MonoSingleton<EventBugManager>.Instance;
        descText.SetText(string.Format(Language.Get("ui_textformat_eventbug_burstspawn"), eventBugManager.burstSpawnCount));
        priceText.SetText(eventBugManager.burstSpawnGemCost.ToString());
    }

    private void BuyButtonClickHandler()
    {
        int cost = MonoSingleton<EventBugManager>.Instance.burstSpawnGemCost;
        if (cost > PlayerSystem.Instance.DisplayedGems || cost > PlayerSystem.Instance.Gems)
        {
            MonoSingleton<UIManager>.Instance.ShowNotEnoughGemPopUp(cost);
            return;
        }
        PlayerSystem.Instance.AddGems(-cost);
        PlayerSystem.Instance.AddDisplayedGems(-cost);
        MonoSingleton<GameManager>.Instance.SaveGame(true);
        HidePopUp();
        MonoSingleton<PopUpManager>.Instance.HidePopUp(PopUpManager.PopUpType.ANCIENT_SCARAB_POPUP);
        MonoSingleton<EventBugManager>.Instance.StartBurstSpawn();
    }
}
