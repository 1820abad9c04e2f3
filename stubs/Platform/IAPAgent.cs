// Stand-in for the billing bridge (the app store's in-app purchases). It lists the store's products from
// IAPStoreListing.json (their prices, and whether each is consumed on use) and answers every purchase and restore
// unpaid. Only a test's own call to AnswerNextPaid makes the next purchase or restore answer paid. The account's paid
// products that are not consumed stay owned, kept in Store/Owned.json under the persistent data folder, and a paid
// restore gives them back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class IAPAgent
{
    public static readonly IAPAgent Instance = new IAPAgent();

    private bool answerPaid;

    // The store account's paid purchases not yet consumed, in a file under the persistent data folder.
    private static string OwnedFile
    {
        get { return Path.Combine(Application.persistentDataPath, "Store", "Owned.json"); }
    }

    private static List<IAPVerifiedProduct> Owned
    {
        get { return File.Exists(OwnedFile) ? JsonConvert.DeserializeObject<List<IAPVerifiedProduct>>(File.ReadAllText(OwnedFile)) : new List<IAPVerifiedProduct>(); }
        set
        {
            Directory.CreateDirectory(Path.GetDirectoryName(OwnedFile));
            File.WriteAllText(OwnedFile, JsonConvert.SerializeObject(value, Formatting.Indented));
        }
    }

    private IAPAgent()
    {
        EngineLoop.Clearing += () => answerPaid = false;
    }

    /// <summary>For tests only: the next purchase or restore is paid.</summary>
    public void AnswerNextPaid()
    {
        answerPaid = true;
    }

    private bool TakePaidAnswer()
    {
        bool paid = answerPaid;
        answerPaid = false;
        return paid;
    }

    public void init(Action<IAPCode, string> callback)
    {
        callback(IAPCode.SUCCESS, string.Empty);
    }

    private static JArray Listing
    {
        get { return JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "IAPStoreListing.json"))); }
    }

    public void requestIAPProduct(Action<IAPCode, string, List<IAPProduct>, List<IAPVerifiedProduct>> callback)
    {
        callback(IAPCode.SUCCESS, string.Empty, Listing.ToObject<List<IAPProduct>>(), Owned);
    }

    public void setUserId(string userId)
    {
    }

    public void purchaseItem(string productId, Action<IAPCode, string, IAPVerifiedProduct> callback)
    {
        if (!TakePaidAnswer())
        {
            Debug.Log("Store: the purchase of " + productId + " was not paid");
            callback(IAPCode.PAYMENT_DECLINED, "Payment declined", null);
            return;
        }
        IAPVerifiedProduct product = new IAPVerifiedProduct { productId = productId, validationData = new[] { Guid.NewGuid().ToString("N") } };
        Owned = Owned.Append(product).ToList();
        callback(IAPCode.SUCCESS, string.Empty, product);
    }

    /// <summary>Finishes a paid purchase; a consumable one then no longer counts as owned.</summary>
    public void confirmPurchase(string productId)
    {
        Debug.Log("Store: purchase of " + productId + " confirmed");
        bool consumable = Listing.Any(product => (string)product["m_id"] == productId && (bool)product["consumable"]);
        Owned = Owned.Where(product => product.productId != productId || !consumable).ToList();
    }

    public void restorePurchases(Action<IAPCode, string, List<IAPVerifiedProduct>> callback)
    {
        if (!TakePaidAnswer())
        {
            callback(IAPCode.PAYMENT_DECLINED, "Not signed in to the store", null);
            return;
        }
        callback(IAPCode.SUCCESS, string.Empty, Owned);
    }
}
