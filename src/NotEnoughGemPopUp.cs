/*
 * Fills a two-row pop-up that offers gem packs to a player who is short of gems. Init is guarded
 * by isInit and scans ShopManager's gem list once to find the pack with the most gems per price
 * unit. It also fixes the third pack in shop order as the most popular. UpdateListItems runs Init
 * on demand and puts the smallest pack covering the shortfall in row 0. Row 1 shows the most
 * popular pack, or the best-value one when row 0 already holds the most popular.
 */
using UnityEngine;
using Evmevan;

public class NotEnoughGemPopUp : PopUp
{
    //----- Variables -----//
    [Header("Components")]
    public NotEnoughGemPopUpListItem[] items;

    //--- Private ---//
    private GemShopItem bestValueItem;
    private GemShopItem mostPopularItem;
    //---------//
    //----- End of Variables -----//

    public override bool Init()
    {
        if (!isInit && base.Init())
        {
            //--- Find Best Value Item ---//
            bestValueItem = ShopManager.Instance.GemItems[0];
            // Needs a non-empty gem list; the first pack seeds the search.
            int quantity = (int)ShopManager.Instance.GemItems[0].quantity;
            // Price is floored at 1 to avoid dividing by zero; 500 gems at a price of 499 gives
            // about 1.002 gems per unit.
            double valuePerCent = quantity / System.Math.Max(ShopManager.Instance.GemItems[0].Price, 1d);
            for (int i = 1; i < ShopManager.Instance.GemItems.Count; i++)
            {
                quantity = (int)ShopManager.Instance.GemItems[i].quantity;
                double currentValuePerCent = quantity / System.Math.Max(ShopManager.Instance.GemItems[i].Price, 1d);
                // Strict greater-than keeps the earlier pack on a tie.
                if (currentValuePerCent > valuePerCent)
                {
                    bestValueItem = ShopManager.Instance.GemItems[i];
                    valuePerCent = currentValuePerCent;
                }
            }
            //--------//

            mostPopularItem = ShopManager.Instance.GemItems[2];
            // Needs at least three gem items; row 1 gets the third pack straight away.
            items[1].AssignShopItem(mostPopularItem);
            items[1].UpdateNameText(Language.Get("ui_popup_notenoughgems_mostpopular"));

            return true;
        }

        return false;
    }

    public void UpdateListItems(int gemsNeeded)
    {
        if (!isInit)
        {
            Init();
        }

        // Measured against DisplayedGems, so 400 needed with 250 shown gives a shortfall of 150.
        int gemsShort = gemsNeeded - PlayerSystem.Instance.DisplayedGems;
        //--- Find Just Enough Gem Item ---//
        GemShopItem justEnoughGemItem = null;
        int closestValue = int.MaxValue;
        for (int i = 0; i < ShopManager.Instance.GemItems.Count; i++)
        {
            int quantity = (int)ShopManager.Instance.GemItems[i].quantity;
            // Picks the smallest pack that covers the shortfall. Short 150 with packs 150/500/1200
            // picks 150. If the player already has enough, the shortfall is zero or negative and
            // the smallest pack is picked.
            if (quantity >= gemsShort &&  quantity < closestValue)
            {
                justEnoughGemItem = ShopManager.Instance.GemItems[i];
                closestValue = quantity;
            }
        }
        //---------//

        //--- Update Items ---//
        if(justEnoughGemItem == null)
        {
            // No pack covers the shortfall, so row 0 falls back to the best-value pack.
            justEnoughGemItem = bestValueItem;
        }
        items[0].AssignShopItem(justEnoughGemItem);
        items[0].UpdateNameText(Language.Get("ui_popup_notenoughgems_justenough"));

        // A reference comparison that keeps the same pack from appearing in both rows.
        if (justEnoughGemItem == mostPopularItem)
        {
            items[1].AssignShopItem(bestValueItem);
            items[1].UpdateNameText(Language.Get("ui_popup_notenoughgems_bestvalue"));
        }
        else
        {
            items[1].AssignShopItem(mostPopularItem);
            items[1].UpdateNameText(Language.Get("ui_popup_notenoughgems_mostpopular"));
        }
        //------//
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
    }
}
