/*
 * Builds the game's shop catalog once, keyed by store identifier, and routes every purchase to a
 * grant of goods. Items paid in gems or gold are charged and granted on the spot. Real-money items
 * go through IAPAgent in three steps: agent init, a product request that attaches store products
 * and collects owned but unfinished purchases, then purchase or restore callbacks that grant, save
 * and confirm. The shared flags isAgentInit and isProductRequested gate every store call, and a
 * failed step is retried on the next request. The VIP subscription state is the only shop data
 * written to or read from the save game.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Singleton that owns the catalog and the pending purchase and restore callbacks; it registers
/// itself with SaveGameSystem under the key "Shop" each time Load runs.
/// </summary>
public class ShopManager : MonoSingleton<ShopManager>, ISaveGameDataHandler
{	
	/// <summary>
	/// Holds the caller's callback for the one real-money purchase or consume in flight;
	/// RequestItemPurchase and RequestItemConsume both write it, so a later request replaces an
	/// earlier one.
	/// </summary>
	System.Action<string[]> ItemPurchaseCompletedCallback;
	/// <summary>
	/// Callback for the restore in flight, cleared on both the success and failure paths.
	/// </summary>
	System.Action ItemRestoreCompletedCallback;

	/// <summary>
	/// Raised after any item is granted, whether bought with gems, gold, real money or restored.
	/// </summary>
	public event Action<ShopItem> OnShopItemPurchased;
	public event Action OnPurchasesRestored;
	/// <summary>
	/// Raised with the owned store purchases found during the product request that still pass
	/// CheckItemValidForPurchase; this class lists them but does not grant them.
	/// </summary>
	public event Action<List<ShopItem>> OnUnfulfilledItemsDetected;

	/// <summary>
	/// Items in display order; the loop after the last Add puts each one in itemsDictionary and
	/// copies gem packs into GemItems.
	/// </summary>
	public List<ShopItem> Items { get; private set; }
	/// <summary>
	/// Subset of Items whose itemData type is Gems, in the same order as in Items.
	/// </summary>
	public List<GemShopItem> GemItems { get; private set; }
	public List<ShopItem> OfferItems { get; private set; }
	public List<ShopItem> ChestItems { get; private set; }

	/// <summary>
	/// Every catalog entry keyed by store identifier, including entries that are in no list
	/// (bundles, gem sets, skins, VIP). Store callbacks resolve product ids through it, so an
	/// identifier missing here is never granted.
	/// </summary>
	Dictionary<string, ShopItem> itemsDictionary = new Dictionary<string, ShopItem>();

	/// <summary>
	/// Rebuilt on each successful product request; it stays empty when the store reports no owned
	/// items.
	/// </summary>
	public List<ShopItem> UnfulfilledItems { get; private set; }

	/// <summary>
	/// Created lazily by CreateVIPSubscriptionShopItemIfNull so save data can be loaded into it
	/// before or after Load.
	/// </summary>
	public SubscriptionShopItem VipPackShopItem { get; private set; }
	/// <summary>
	/// Carries no itemData, so granting it does nothing; it sits in itemsDictionary so a product
	/// request can attach its store product.
	/// </summary>
	public ShopItem VipPackOriginalValueItem { get; private set; }

	/// <summary>
	/// Set once the catalog is built, so a second Load skips the build and avoids duplicate-key
	/// exceptions from itemsDictionary.Add.
	/// </summary>
	bool isItemsLoaded;
	/// <summary>
	/// Set only when IAPAgent reports SUCCESS from init; while false, purchases and restores retry
	/// init and show an error instead.
	/// </summary>
	bool isAgentInit;
	/// <summary>
	/// Set only after a successful product request, so a failed request is repeated on the next
	/// purchase or restore attempt.
	/// </summary>
	bool isProductRequested;

	/// <summary>
	/// Builds the catalog on the first call only; every call then recreates UnfulfilledItems,
	/// starts or reuses the IAP agent and registers for save data. Identifiers must be unique
	/// across every list and standalone entry, because Dictionary.Add throws on a repeated key.
	/// </summary>
	public void Load()
	{
		if (!isItemsLoaded)
		{
			Items = new List<ShopItem>();
			Items.Add(new DynamicDescriptionShopItem()
			{
				identifier = "com.evmevan.crabwar.massivegold",
				shortKey = "massivegold",
				isConsumable = true,
				isIAP = false,
				spriteName = "ui_shop_icon_01",
				currency = ShopItem.CurrencyType.Gem,
				//CommonItem
				price = 100,

				itemType = ShopItem.ItemType.MassiveGold,
				quantity = 1,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.MassiveGold,
					quantity = 1,
				},

				//DynamicDescriptionShopItem
				enabledDelegate = () =>
				{
					// Offered only while the power-up is not already running and the player has
					// progress above 30 or at least one prestige; with progress exactly 30 and no
					// prestige it stays disabled.
					return !MonoSingleton<PowerUpManager>.Instance.massiveGoldSpecialPowerUp.IsActive &&
							((int)PlayerSystem.Instance.Progress > 30 || PlayerSystem.Instance.PrestigeCount > 0);
				},
				specialPriceText = Evmevan.Language.Get("ui_text_free", "Game"),
				dynamicDescriptionDelegate = () =>
				{
					// Returns a one-element argument array holding the power-up's current dynamic
					// value string.
					return new object[] { MonoSingleton<PowerUpManager>.Instance.massiveGoldSpecialPowerUp.GetDescriptionDynamicValueString() };
				},
				analyticsItemType	 = "Perks",
				analyticsItemId		= "GoldenRay"
			});
			// Price is 0 here; the cost instead comes from dynamicPriceDelegate below, which asks
			// PowerUpManager for the reset cooldown cost.
			Items.Add(new DynamicPriceShopItem()
			{
				identifier = "com.evmevan.crabwar.refreshskills",
				shortKey = "refreshskills",
				isConsumable = true,
				isIAP = false,
				spriteName = "ui_shop_icon_04",
				currency = ShopItem.CurrencyType.Gem,
				//CommonItem
				price = 0,

				itemType = ShopItem.ItemType.RefreshSkills,
				quantity = 1,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.RefreshSkills,
					quantity = 1,
				},

				//DynamicPriceShopItem
				enabledDelegate = () =>
				{
					// Available only while the refresh-skills power-up is not active.
					return !MonoSingleton<PowerUpManager>.Instance.refreshSkillSpecialPowerUp.IsActive;
				},
				specialPriceText = Evmevan.Language.Get("ui_text_na", "Game"),
				dynamicPriceDelegate = () =>
				{
					return MonoSingleton<PowerUpManager>.Instance.CalculateResetCooldownCost();
				},
				analyticsItemType	 = "Perks",
				analyticsItemId		= "TemporalFlux"
			});
			Items.Add(new ShopItem()
			{
				identifier = "com.evmevan.crabwar.instantkill",
				shortKey = "instantkill",
				isConsumable = true,
				isIAP = false,
				spriteName = "ui_shop_icon_02",
				currency = ShopItem.CurrencyType.Gem,
				//CommonItem
				price = 50,

				itemType = ShopItem.ItemType.InstantKill,
				quantity = 1,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.InstantKill,
					quantity = 1,
				},

				enabledDelegate = () =>
				{
					// Same gate as the massive gold item: power-up inactive and progress above 30
					// or any prestige.
					return !MonoSingleton<PowerUpManager>.Instance.instantKillSpecialPowerUp.IsActive &&
							((int)PlayerSystem.Instance.Progress > 30 || PlayerSystem.Instance.PrestigeCount > 0);
				},
				analyticsItemType	 = "Perks",
				analyticsItemId		= "KillerCrab"
			});
			Items.Add(new ShopItem()
			{
				identifier = "com.evmevan.crabwar.autotap",
				shortKey = "autotap",
				isConsumable = true,
				isIAP = false,
				spriteName = "ui_shop_icon_03",
				currency = ShopItem.CurrencyType.Gem,
				//CommonItem
				price = 50,

				itemType = ShopItem.ItemType.AutoTap,
				quantity = 1,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.AutoTap,
					quantity = 1,
				},

				enabledDelegate = () =>
				{
					// Unlike the other perks, this one has no progress requirement, only that
					// auto-tap is not already active.
					return !MonoSingleton<PowerUpManager>.Instance.autoTapSpecialPowerUp.IsActive;
				},
				analyticsItemType	 = "Perks",
				analyticsItemId		= "TapperCrab"
			});
			// Real-money gem packs keep price 0; the displayed price is expected from the store
			// product attached later through SetIAPProduct.
			Items.Add(new GemShopItem()
			{
				identifier = "com.evmevan.crabwar.gems1",
				shortKey = "gems1",
				isConsumable = true,
				isIAP = true,
				spriteName = "ui_shop_pearl_01",
				analyticsItemType = "IAP",
				analyticsItemId	= "gems1",

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 0,

				itemType = ShopItem.ItemType.Gems,
				quantity = 180,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Gems,
					quantity = 180,
				},
			});
			Items.Add(new GemShopItem()
			{
				identifier = "com.evmevan.crabwar.gems2",
				shortKey = "gems2",
				isConsumable = true,
				isIAP = true,
				spriteName = "ui_shop_pearl_02",
				analyticsItemType = "IAP",
				analyticsItemId = "gems2",

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 0,

				itemType = ShopItem.ItemType.Gems,
				quantity = 500,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Gems,
					quantity = 500,
				},
			});
			Items.Add(new GemShopItem()
			{
				identifier = "com.evmevan.crabwar.gems3",
				shortKey = "gems3",
				isConsumable = true,
				isIAP = true,
				spriteName = "ui_shop_pearl_03",
				analyticsItemType = "IAP",
				analyticsItemId = "gems3",

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 0,

				itemType = ShopItem.ItemType.Gems,
				quantity = 1200,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Gems,
					quantity = 1200,
				},
			});
			Items.Add(new GemShopItem()
			{
				identifier = "com.evmevan.crabwar.gems4",
				shortKey = "gems4",
				isConsumable = true,
				isIAP = true,
				spriteName = "ui_shop_pearl_04",
				analyticsItemType = "IAP",
				analyticsItemId = "gems4",

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 0,

				itemType = ShopItem.ItemType.Gems,
				quantity = 2500,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Gems,
					quantity = 2500,
				},
			});
			Items.Add(new GemShopItem()
			{
				identifier = "com.evmevan.crabwar.gems5",
				shortKey = "gems5",
				isConsumable = true,
				isIAP = true,
				spriteName = "ui_shop_pearl_05",
				analyticsItemType = "IAP",
				analyticsItemId = "gems5",

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 0,

				itemType = ShopItem.ItemType.Gems,
				quantity = 6500,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Gems,
					quantity = 6500,
				},
			});
			Items.Add(new GemShopItem()
			{
				identifier = "com.evmevan.crabwar.gems6",
				shortKey = "gems6",
				isConsumable = true,
				isIAP = true,
				spriteName = "ui_shop_pearl_06",
				analyticsItemType = "IAP",
				analyticsItemId = "gems6",

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 0,

				itemType = ShopItem.ItemType.Gems,
				quantity = 14000,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Gems,
					quantity = 14000,
				},
			});

			// Runs after all Items are added, so every one of them is both indexed and, if a gem
			// pack, copied to GemItems.
			GemItems = new List<GemShopItem>();
			for (int i = 0; i < Items.Count; i ++)
			{
				itemsDictionary.Add(Items[i].identifier, Items[i]);

				if (Items[i].itemData.itemType == ShopItem.ItemType.Gems)
				{
					// The as-cast yields null for a Gems item that is not a GemShopItem; all six
					// Gems entries above are GemShopItem, so none are null.
					GemItems.Add(Items[i] as GemShopItem);
				}
			}

			// Chest packs live in their own list and are indexed by the loop after the third Add;
			// the Items loop above does not see them.
			ChestItems = new List<ShopItem>();
			ChestItems.Add(new ShopItem()
			{
				identifier = "com.evmevan.crabwar.chests1",
				shortKey = "chests1",
				isConsumable = true,
				isIAP = true,
				spriteName = "ui_iap_conch_01",
				analyticsItemType = "IAP",
				analyticsItemId = "chests1",

				currency = ShopItem.CurrencyType.RealMoney,
				price = 0,

				itemType = ShopItem.ItemType.Chest,
				quantity = 2,

				itemData = new ShopItem.ItemData
				{
					itemType = ShopItem.ItemType.Chest,
					quantity = 2,
				},
			});
			ChestItems.Add(new ShopItem()
			{
				identifier = "com.evmevan.crabwar.chests2",
				shortKey = "chests2",
				isConsumable = true,
				isIAP = true,
				spriteName = "ui_iap_conch_02",
				analyticsItemType = "IAP",
				analyticsItemId = "chests2",

				currency = ShopItem.CurrencyType.RealMoney,
				price = 0,

				itemType = ShopItem.ItemType.Chest,
				quantity = 5,

				itemData = new ShopItem.ItemData
				{
					itemType = ShopItem.ItemType.Chest,
					quantity = 5,
				},
			});
			ChestItems.Add(new ShopItem()
			{
				identifier = "com.evmevan.crabwar.chests3",
				shortKey = "chests3",
				isConsumable = true,
				isIAP = true,
				spriteName = "ui_iap_conch_03",
				analyticsItemType = "IAP",
				analyticsItemId = "chests3",

				currency = ShopItem.CurrencyType.RealMoney,
				price = 0,

				itemType = ShopItem.ItemType.Chest,
				quantity = 12,

				itemData = new ShopItem.ItemData
				{
					itemType = ShopItem.ItemType.Chest,
					quantity = 12,
				},
			});
			for (int i = 0; i < ChestItems.Count; i++)
			{
				itemsDictionary.Add(ChestItems[i].identifier, ChestItems[i]);
			}

			// Offers reuse shortKey values from Items but have distinct identifiers, so they do
			// not collide in itemsDictionary, which is keyed by identifier.
			OfferItems = new List<ShopItem>();
			// Unlike its Items counterpart, this offer sets no enabledDelegate and costs 50 gems
			// instead of 100.
			OfferItems.Add(new DynamicDescriptionShopItem()
			{
				identifier = "com.evmevan.crabwar.offer.massivegold",
				shortKey = "massivegold",
				isConsumable = true,
				isIAP = false,

				currency = ShopItem.CurrencyType.Gem,
				// Common Item Data
				price = 50,

				itemType = ShopItem.ItemType.MassiveGold,
				quantity = 1,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.MassiveGold,
					quantity = 1,
				},
				dynamicDescriptionDelegate = () =>
				{
					return new object[] { MonoSingleton<PowerUpManager>.Instance.massiveGoldSpecialPowerUp.GetDescriptionDynamicValueString() };
				},
				analyticsItemType	 = "Offers",
				analyticsItemId		= "GoldenRay"
			});
			OfferItems.Add(new ShopItem()
			{
				identifier = "com.evmevan.crabwar.offer.autotap",
				shortKey = "autotap",
				isConsumable = true,
				isIAP = false,

				currency = ShopItem.CurrencyType.Gem,
				// Common Item Data
				price = 25,

				itemType = ShopItem.ItemType.AutoTap,
				quantity = 1,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.AutoTap,
					quantity = 1,
				},

				enabledDelegate = () =>
				{
					// Same gate as the auto-tap perk in Items, at 25 gems instead of 50.
					return !MonoSingleton<PowerUpManager>.Instance.autoTapSpecialPowerUp.IsActive;
				},
				analyticsItemType	 = "Offers",
				analyticsItemId		= "TapperCrab"
			});
			OfferItems.Add(new ShopItem()
			{
				identifier = "com.evmevan.crabwar.offer.charge",
				shortKey = "charge",
				isConsumable = true,
				isIAP = false,

				currency = ShopItem.CurrencyType.Gem,
				// Common Item Data
				price = 250,

				itemType = ShopItem.ItemType.Charge,
				quantity = 1,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Charge,
					quantity = 1,
				},
				enabledDelegate = () =>
				{
					// Offered only once progress reaches 600 and the current mode is neither the
					// daily dungeon nor a disconnected tournament; at progress 599 it stays hidden
					// in any mode.
					return (int)(PlayerSystem.Instance.Progress) >= 600 && MonoSingleton<GameManager>.Instance.CurrentGameMode != GameManager.GameMode.Special_DailyDungeon && MonoSingleton<GameManager>.Instance.CurrentGameMode != GameManager.GameMode.Tournament_Disconnected;
				},
				analyticsItemType	 = "Offers",
				analyticsItemId		= "ChargerCrab"
			});
			OfferItems.Add(new ShopItem()
			{
				identifier = "com.evmevan.crabwar.offer.allpowers",
				shortKey = "allpowers",
				isConsumable = true,
				isIAP = false,

				currency = ShopItem.CurrencyType.Gem,
				// Common Item Data
				price = 75,

				itemType = ShopItem.ItemType.AllPowers,
				quantity = 1,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.AllPowers,
					quantity = 1,
				},
				enabledDelegate = () =>
				{
					// Requires at least one prestige and nothing else.
					return PlayerSystem.Instance.PrestigeCount > 0;
				},
				analyticsItemType	 = "Offers",
				analyticsItemId		= "AbilityBurst"
			});
			
			// The offer list must be indexed after it is filled, in the same way as the chest
			// list.
			for (int i = 0; i < OfferItems.Count; i++)
			{
				itemsDictionary.Add(OfferItems[i].identifier, OfferItems[i]);
			}

			// Reused for each standalone entry below; each one is added to itemsDictionary right
			// after it is built and appears in no list.
			ShopItem item;

			// This bundle is non-consumable, so restore and unfulfilled detection grant it only
			// while the EvmevanCrab slot is still locked, even though it also carries 180 gems.
			// bundledItemTypes and bundledItemQuantity mirror bundledItemData entry by entry; keep
			// all three in the same order when editing.
			item = new BundleShopItem()
			{
				identifier = "com.evmevan.crabwar.bundle.evmevancrab",
				shortKey = "evmevancrab",
				isConsumable = false,
				isIAP = true,

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 0,

				itemType = ShopItem.ItemType.Bundle,
				quantity = 1,

				//Bundle Data
				bundledItemTypes = new ShopItem.ItemType[] { ShopItem.ItemType.EvmevanCrab, ShopItem.ItemType.Gems },
				bundledItemQuantity = new int[] { 1, 180 },
				bundledItemData = new ShopItem.ItemData[]{
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.EvmevanCrab,
						quantity = 1,
					},
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.Gems,
						quantity = 180,
					},
				},
				analyticsItemType	 = "Special",
				analyticsItemId		= "EvmevanPack"
			};
			itemsDictionary.Add(item.identifier, item);

			// Consumable, so restore and unfulfilled detection accept it every time, unlike the
			// creature-slot bundle above.
			item = new BundleShopItem()
			{
				identifier = "com.evmevan.crabwar.bundle.pearlvaluepack",
				shortKey = "pearlvaluepack",
				isConsumable = true,
				isIAP = true,

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 0,

				itemType = ShopItem.ItemType.Bundle,
				quantity = 1,

				//ItemData
				bundledItemTypes = new ShopItem.ItemType[] { ShopItem.ItemType.Gems, ShopItem.ItemType.Crystals },
				bundledItemQuantity = new int[] { 2500, 5 },
				bundledItemData = new ShopItem.ItemData[]{
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.Gems,
						quantity = 2500,
					},
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.Crystals,
						quantity = 5,
					},
				},
				analyticsItemType	 = "Special",
				analyticsItemId		= "PearlValuePack"
			};
			itemsDictionary.Add(item.identifier, item);
			
			// Its shortKey differs from its identifier's last segment; lookups by identifier are
			// unaffected.
			item = new BundleShopItem()
			{
				identifier = "com.evmevan.crabwar.bundle.garnetgemspack",
				shortKey = "garnetgempack",
				isConsumable = true,
				isIAP = true,

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 0,

				itemType = ShopItem.ItemType.Bundle,
				quantity = 1,

				//ItemData
				bundledItemTypes = new ShopItem.ItemType[] { ShopItem.ItemType.Gems, ShopItem.ItemType.GarnetGemFullSet },
				bundledItemQuantity = new int[] { 2500, 1 },
				bundledItemData = new ShopItem.ItemData[]{
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.Gems,
						quantity = 2500,
					},
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.GarnetGemFullSet,
						quantity = 1,
					},
				},
				analyticsItemType	 = "Special",
				analyticsItemId		= "GarnetGemsPack"
			};
			itemsDictionary.Add(item.identifier, item);

			// The offer fairy's store offer. A fairy offer needs a price above 0, so it carries its listed price; the
			// store still charges its own.
			item = new GemShopItem()
			{
				identifier = "com.evmevan.crabwar.offer.gembundle1",
				shortKey = "gembundle1",
				isConsumable = true,
				isIAP = true,

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 1.99,

				itemType = ShopItem.ItemType.Gems,
				quantity = 1000,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Gems,
					quantity = 1000,
				},
				analyticsItemType	 = "Offers",
				analyticsItemId		= "GemBundle1"
			};
			itemsDictionary.Add(item.identifier, item);

			// Called here so the VIP entries join itemsDictionary; if save data already created
			// them, this call does nothing and no key is added twice.
			CreateVIPSubscriptionShopItemIfNull();
			// These gem set entries set only itemData, with no top-level itemType, quantity or
			// price; GiveItem works from GetItemData, not from the top-level fields.
			itemsDictionary.Add("com.evmevan.crabwar.amethystgemset", new ShopItem()
			{
				identifier = "com.evmevan.crabwar.amethystgemset",
				shortKey = "amethystgemset",
				isConsumable = true,
				isIAP = true,

				currency = ShopItem.CurrencyType.RealMoney,
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.AmethystGemFullSet,
					quantity = 1,
				},

				analyticsItemType	 = "Special",
				analyticsItemId		= "AmethystGemSet"
			});
			itemsDictionary.Add("com.evmevan.crabwar.emeraldgemset", new ShopItem()
			{
				identifier = "com.evmevan.crabwar.emeraldgemset",
				shortKey = "emeraldgemset",
				isConsumable = true,
				isIAP = true,

				currency = ShopItem.CurrencyType.RealMoney,
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.EmeraldGemFullSet,
					quantity = 1,
				},

				analyticsItemType	 = "Special",
				analyticsItemId		= "EmeraldGemSet"
			});
			itemsDictionary.Add("com.evmevan.crabwar.garnetgemset", new ShopItem()
			{
				identifier = "com.evmevan.crabwar.garnetgemset",
				shortKey = "garnetgemset",
				isConsumable = true,
				isIAP = true,

				currency = ShopItem.CurrencyType.RealMoney,
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.GarnetGemFullSet,
					quantity = 1,
				},

				analyticsItemType	 = "Special",
				analyticsItemId		= "GarnetGemSet"
			});
			// The event chest grants two event chests through itemData quantity 2.
			itemsDictionary.Add("com.evmevan.crabwar.eventchest", new ShopItem(){
				identifier = "com.evmevan.crabwar.eventchest",
				shortKey = "eventchest",
				isConsumable = true,
				isIAP = true,
				analyticsItemType	 = "Special",
				analyticsItemId		= "LegendaryChest",

				currency = ShopItem.CurrencyType.RealMoney,
				price = 0,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.EventChest,
					quantity = 2,
				},
			});
			// Five parallel entries: bundledItemTypes and bundledItemQuantity line up with
			// bundledItemData index by index, for example index 2 is SkillPoint with 80.
			item = new BundleShopItem()
			{
				identifier = "com.evmevan.crabwar.bundle.xmasoriginal",
				shortKey = "xmasoribundle",
				isConsumable = true,
				isIAP = true,

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 0,

				itemType = ShopItem.ItemType.Bundle,
				quantity = 1,

				//ItemData
				bundledItemTypes = new ShopItem.ItemType[] {
					ShopItem.ItemType.Gems,
					ShopItem.ItemType.Crystals,
					ShopItem.ItemType.SkillPoint,
					ShopItem.ItemType.EventChest,
					ShopItem.ItemType.Chest
				},
				bundledItemQuantity = new int[] { 6000, 50,  80,  6, 20 },
				bundledItemData = new ShopItem.ItemData[]{
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.Gems,
						quantity = 6000,
					},
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.Crystals,
						quantity = 50,
					},
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.SkillPoint,
						quantity = 80,
					},
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.EventChest,
						quantity = 6,
					},
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.Chest,
						quantity = 20,
					},
				},
				analyticsItemType	 = "Special",
				analyticsItemId		= "XmasOriginalBundle"
			};
			itemsDictionary.Add(item.identifier, item);
			
			// The six skin items are non-consumable, so restore and unfulfilled detection grant
			// each only while CheckItemTypeValidForPurchase finds that skin not yet owned.
			itemsDictionary.Add("com.evmevan.crabwar.skin.carnival2019_iap1", new ShopItem()
			{
				identifier = "com.evmevan.crabwar.skin.carnival2019_iap1",
				shortKey = "skin_carnival2019_iap1",
				isConsumable = false,
				isIAP = true,
				analyticsItemType = "Skin",
				analyticsItemId = "CARNIVAL2019_IAP1",

				currency = ShopItem.CurrencyType.RealMoney,
				price = 0,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Skin_CARNIVAL2019_IAP1,
					quantity = 1,
				},
			});
			itemsDictionary.Add("com.evmevan.crabwar.skin.carnival2019_iap2", new ShopItem()
			{
				identifier = "com.evmevan.crabwar.skin.carnival2019_iap2",
				shortKey = "skin_carnival2019_iap2",
				isConsumable = false,
				isIAP = true,
				analyticsItemType = "Skin",
				analyticsItemId = "CARNIVAL2019_IAP2",

				currency = ShopItem.CurrencyType.RealMoney,
				price = 0,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Skin_CARNIVAL2019_IAP2,
					quantity = 1,
				},
			});
			itemsDictionary.Add("com.evmevan.crabwar.skin.carnival2019_iap3", new ShopItem()
			{
				identifier = "com.evmevan.crabwar.skin.carnival2019_iap3",
				shortKey = "skin_carnival2019_iap3",
				isConsumable = false,
				isIAP = true,
				analyticsItemType = "Skin",
				analyticsItemId = "CARNIVAL2019_IAP3",

				currency = ShopItem.CurrencyType.RealMoney,
				price = 0,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Skin_CARNIVAL2019_IAP3,
					quantity = 1,
				},
			});
			
			itemsDictionary.Add("com.evmevan.crabwar.skin.cny2019_iap1", new ShopItem()
			{
				identifier = "com.evmevan.crabwar.skin.cny2019_iap1",
				shortKey = "skin_cny2019_iap1",
				isConsumable = false,
				isIAP = true,
				analyticsItemType = "Skin",
				analyticsItemId = "CNY2019_IAP1",

				currency = ShopItem.CurrencyType.RealMoney,
				price = 0,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Skin_CNY2019_IAP1,
					quantity = 1,
				},
			});
			itemsDictionary.Add("com.evmevan.crabwar.skin.cny2019_iap2", new ShopItem()
			{
				identifier = "com.evmevan.crabwar.skin.cny2019_iap2",
				shortKey = "skin_cny2019_iap2",
				isConsumable = false,
				isIAP = true,
				analyticsItemType = "Skin",
				analyticsItemId = "CNY2019_IAP2",

				currency = ShopItem.CurrencyType.RealMoney,
				price = 0,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Skin_CNY2019_IAP2,
					quantity = 1,
				},
			});
			itemsDictionary.Add("com.evmevan.crabwar.skin.cny2019_iap3", new ShopItem()
			{
				identifier = "com.evmevan.crabwar.skin.cny2019_iap3",
				shortKey = "skin_cny2019_iap3",
				isConsumable = false,
				isIAP = true,
				analyticsItemType = "Skin",
				analyticsItemId = "CNY2019_IAP3",

				currency = ShopItem.CurrencyType.RealMoney,
				price = 0,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Skin_CNY2019_IAP3,
					quantity = 1,
				},
			});
			
			// Same five-part contents as the bundle above under a different identifier and
			// analytics id.
			item = new BundleShopItem()
			{
				identifier = "com.evmevan.crabwar.bundle.cny",
				shortKey = "cnybundle",
				isConsumable = true,
				isIAP = true,

				currency = ShopItem.CurrencyType.RealMoney,
				// Common Item Data
				price = 0,

				itemType = ShopItem.ItemType.Bundle,
				quantity = 1,

				//ItemData
				bundledItemTypes = new ShopItem.ItemType[] {
					ShopItem.ItemType.Gems,
					ShopItem.ItemType.Crystals,
					ShopItem.ItemType.SkillPoint,
					ShopItem.ItemType.EventChest,
					ShopItem.ItemType.Chest
				},
				bundledItemQuantity = new int[] { 6000, 50,  80,  6, 20 },
				bundledItemData = new ShopItem.ItemData[]{
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.Gems,
						quantity = 6000,
					},
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.Crystals,
						quantity = 50,
					},
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.SkillPoint,
						quantity = 80,
					},
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.EventChest,
						quantity = 6,
					},
					new ShopItem.ItemData()
					{
						itemType = ShopItem.ItemType.Chest,
						quantity = 20,
					},
				},
				analyticsItemType	 = "Special",
				analyticsItemId		= "CnySuperBundle"
			};
			itemsDictionary.Add(item.identifier, item);

			// Set only after every Add has succeeded; a duplicate identifier throws before this
			// line, so the flag stays false.
			isItemsLoaded = true;
		}
		// Recreated on every Load, which drops any unfulfilled list from an earlier product
		// request.
		UnfulfilledItems = new List<ShopItem>();		
		// Runs on every Load; once the agent is initialised it goes straight to the product
		// request if one has not yet succeeded.
		InitIAPAgent();

		SaveGameSystem.Instance.RegisterSaveGameData("Shop", this);
	}

	/// <summary>
	/// Lazy creation that keeps a single VIP item and a single pair of dictionary keys however many
	/// times it is called from Load, GiveItem or the save handlers.
	/// </summary>
	void CreateVIPSubscriptionShopItemIfNull()
	{
		if (VipPackShopItem == null)
		{
			VipPackShopItem = new SubscriptionShopItem()
			{
				identifier = "com.evmevan.crabwar.subscription.vip",
				shortKey = "vipsubscription",
				isConsumable = true,
				isIAP = true,

				currency = ShopItem.CurrencyType.RealMoney,
				//CommonItem
				price = 0,

				//ItemData
				itemData = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.VipSubscription,
					quantity = 1,
				},

				analyticsItemType	 = "Subscription",
				analyticsItemId		= "VipSubscription"
			};
			// Fifteen identical entries of 250 gems each, 3750 gems across all of them.
			VipPackShopItem.dailyItems = new ShopItem.ItemData[15];
			for (int i = 0; i < VipPackShopItem.dailyItems.Length; i ++)
			{
				VipPackShopItem.dailyItems[i] = new ShopItem.ItemData()
				{
					itemType = ShopItem.ItemType.Gems,
					quantity = 250,
				};
			}

			// Shares shortKey with the VIP item but has its own identifier, so both fit in
			// itemsDictionary.
			VipPackOriginalValueItem = new ShopItem()
			{
				identifier = "com.evmevan.crabwar.subscription.viporiginal",
				shortKey = "vipsubscription",
				isConsumable = true,
				isIAP = true,

				currency = ShopItem.CurrencyType.RealMoney,
				price = 0,
			};
			itemsDictionary.Add(VipPackShopItem.identifier, VipPackShopItem);
			itemsDictionary.Add(VipPackOriginalValueItem.identifier, VipPackOriginalValueItem);
		}
	}

	/// <summary>
	/// If the agent is already initialised, InitCallback is called directly with SUCCESS so the
	/// product request still happens when needed.
	/// </summary>
	void InitIAPAgent()
	{
		if (!isAgentInit)
		{
			IAPAgent.Instance.init(InitCallback);
		}
		else
		{
			InitCallback(IAPCode.SUCCESS, string.Empty);
		}
	}

	/// <summary>
	/// On any result other than SUCCESS nothing changes, so the next purchase or restore attempt
	/// calls init again.
	/// </summary>
	void InitCallback(IAPCode _result, string _error)
	{
		if (_result == IAPCode.SUCCESS)
		{
			isAgentInit = true;
			if (!isProductRequested)
			{
				LoadIAPProducts();
			}
		}
	}

	/// <summary>
	/// A request is sent on every call until one succeeds, since the flag is set only in the
	/// success callback.
	/// </summary>
	void LoadIAPProducts()
	{
		if (!isProductRequested)
		{
			IAPAgent.Instance.requestIAPProduct(RequestIAPProductCompletedCallback);
		}
	}

	/// <summary>
	/// On success, attaches store product data to matching catalog entries and rebuilds the
	/// unfulfilled list from the owned purchases the store returns; on failure nothing changes and
	/// the flag stays false.
	/// </summary>
	void RequestIAPProductCompletedCallback(IAPCode _result, string _error
			, List<IAPProduct> _listOfProduct
			, List<IAPVerifiedProduct> _listOfOwnItems)
	{
		if (_result == IAPCode.SUCCESS)
		{
			isProductRequested = true;
			foreach (IAPProduct p in _listOfProduct)
			{
				// Store products with no catalog entry are ignored.
				if (itemsDictionary.ContainsKey(p.m_id))
				{
					itemsDictionary[p.m_id].SetIAPProduct(p);
				}
			}

			// Cleared even when the owned list is null, so stale entries from an earlier request
			// never remain.
			UnfulfilledItems.Clear();
			if (_listOfOwnItems != null)
			{
				for (int i = 0 ; i < _listOfOwnItems.Count ; i++)
				{
					var itr = FindItem(_listOfOwnItems[i].productId);
					// Owned ids missing from the catalog are skipped, and non-consumables whose
					// content the player already has are left out.
					if (itr != null && CheckItemValidForPurchase(itr) )
					{
						UnfulfilledItems.Add(itr);
					}
				}

				// Listeners are told only when at least one item qualifies.
				if (UnfulfilledItems.Count > 0 && OnUnfulfilledItemsDetected != null)
				{
					OnUnfulfilledItemsDetected.Invoke(UnfulfilledItems);
				}
			}
		}
	}
	
	/// <summary>
	/// Real-money items need network, an initialised agent and loaded products; each failed check
	/// shows a popup and returns without calling callback. Gem and gold items are charged and
	/// granted at once; when the player cannot afford them, nothing happens and callback is not
	/// called.
	/// </summary>
	public void RequestItemPurchase(ShopItem item, string userId, System.Action<string[]> callback)
	{
		if (item.isIAP)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false, false);
				return;
			}

			// Retries init in the background and reports an error now; the player must tap again
			// once init succeeds.
			if (!isAgentInit)
			{
				InitIAPAgent();
				MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false, false);
				return;
			}

			// Same pattern for the product list: request it again and show an error for this
			// attempt.
			if (!isProductRequested)
			{
				LoadIAPProducts();
				MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false, false);
				return;
			}

			// Stored for PurchaseCompletedCallback, which calls it and then clears it whatever the
			// result.
			ItemPurchaseCompletedCallback = callback;
			MonoSingleton<UIManager>.Instance.ShowProcessingOverlay();
			// The user id is set on the agent before each purchase so the request carries the
			// caller's id.
			IAPAgent.Instance.setUserId(userId);
			IAPAgent.Instance.purchaseItem(item.identifier, PurchaseCompletedCallback);
		}
		else
		{
			if (item.currency == ShopItem.CurrencyType.Gem)
			{
				// Both the displayed and the real gem totals must cover the price; for example,
				// price 100 with 150 gems but 80 displayed is refused.
				if (item.Price <= PlayerSystem.Instance.DisplayedGems && item.Price <= PlayerSystem.Instance.Gems)
				{
					// The real and displayed totals are reduced by the same amount, added as a
					// negative value.
					PlayerSystem.Instance.AddGems(Convert.ToInt32(-item.Price));
					PlayerSystem.Instance.AddDisplayedGems(Convert.ToInt32(-item.Price));

					GiveItem(item);

					if (callback != null)
					{
						callback(null);
					}
					if (OnShopItemPurchased != null)
					{
						OnShopItemPurchased(item);
					}
				}
			}
			else if (item.currency == ShopItem.CurrencyType.Gold)
			{
				// Gold uses the same two checks as gems, displayed total first and then the real
				// total, both compared as BigNumber.
				if ((BigNumber)item.Price <= PlayerSystem.Instance.DisplayedGold)
				{
					if ((BigNumber)item.Price <= PlayerSystem.Instance.Gold.ToBigNumber())
					{
						PlayerSystem.Instance.AddGold((BigNumber)(-item.Price));
						PlayerSystem.Instance.AddDisplayedGold((BigNumber)(-item.Price));
						
						GiveItem(item);

						if (callback != null)
						{
							callback(null);
						}
						if (OnShopItemPurchased != null)
						{
							OnShopItemPurchased(item);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles the store's answer for the purchase started in RequestItemPurchase. Whatever the
	/// result, the pending callback is cleared and the processing overlay is hidden at the end.
	/// </summary>
	private void PurchaseCompletedCallback(IAPCode _result, string _message, IAPVerifiedProduct verifiedProduct)
	{
		if (_result == IAPCode.SUCCESS)
		{
			// The contains check guards only the grant; the lines after it index itemsDictionary
			// directly by the same product id.
			if (itemsDictionary.ContainsKey(verifiedProduct.productId))
			{
				GiveItem(itemsDictionary[verifiedProduct.productId]);
			}
			// The game is saved right after the grant and before confirmPurchase, so the granted
			// goods are persisted before the store is told the transaction is finished.
			MonoSingleton<GameManager>.Instance.SaveGame(true);
			ConfirmItemPurchase(itemsDictionary[verifiedProduct.productId]);

			if (ItemPurchaseCompletedCallback != null)
			{
				// The caller receives the store's validationData for the verified product.
				ItemPurchaseCompletedCallback(verifiedProduct.validationData);				
			}
			if (OnShopItemPurchased != null)
			{
				OnShopItemPurchased(itemsDictionary[verifiedProduct.productId]);
			}
		}
		else
		{
			// A lost connection gets the internet popup; every other code is shown through the
			// error-code popup with the numeric IAPCode and is logged as a warning.
			switch (_result)
			{
				case IAPCode.INTERNET_CONNECTION:
					MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false, false);
					break;

				default:
					MonoSingleton<UIManager>.Instance.DisplayErrorCodePopUp(String.Empty,
							   String.Empty,
							   (int)_result);
					Debug.LogWarningFormat("PurchaseCompletedCallback {0} : {1}", _result, _message);
					break;
			}
		}

		ItemPurchaseCompletedCallback = null;
		MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
	}

	/// <summary>
	/// Only consumable real-money items are confirmed; any other item leaves
	/// ItemPurchaseCompletedCallback unchanged and nothing is sent.
	/// </summary>
	public void RequestItemConsume(ShopItem item, System.Action<string[]> callback)
	{
		if (item.isConsumable && item.isIAP)
		{
			ItemPurchaseCompletedCallback = callback;
			IAPAgent.Instance.confirmPurchase(item.identifier);
		}
	}

	/// <summary>
	/// Confirms with the store only for real-money items; gem and gold items are ignored.
	/// </summary>
	public void ConfirmItemPurchase(ShopItem item)
	{
		if (item.isIAP)
		{
			IAPAgent.Instance.confirmPurchase(item.identifier);
		}
	}

	/// <summary>
	/// Grants each ItemData returned by GetItemData in order, so a bundle grants every part it
	/// lists.
	/// </summary>
	public void GiveItem(ShopItem item)
	{
		var itemData = item.GetItemData();
		for (var i = 0; i < itemData.Length; ++i)
		{
			GiveItem(itemData[i]);
		}
	}

	/// <summary>
	/// Quantity is used only by Gems, Crystals, Chest, EventChest and SkillPoint; every other type
	/// acts once whatever the quantity. Types without a case are ignored.
	/// </summary>
	public void GiveItem(ShopItem.ItemData itemData)
	{
		var itemType = itemData.itemType;
		var itemQty = (int)itemData.quantity;
		switch (itemType)
		{
			// Power-up grants call Activate once and ignore quantity.
			case ShopItem.ItemType.MassiveGold:
				MonoSingleton<PowerUpManager>.Instance.massiveGoldSpecialPowerUp.Activate();
				break;
			case ShopItem.ItemType.InstantKill:
				MonoSingleton<PowerUpManager>.Instance.instantKillSpecialPowerUp.Activate();
				break;
			case ShopItem.ItemType.RefreshSkills:
				MonoSingleton<PowerUpManager>.Instance.refreshSkillSpecialPowerUp.Activate();
				break;
			case ShopItem.ItemType.AutoTap:
				MonoSingleton<PowerUpManager>.Instance.autoTapSpecialPowerUp.Activate();
				break;
			case ShopItem.ItemType.Gems:
				PlayerSystem.Instance.AddGems((int)itemQty);
				break;
			// Resets the new-crystal tracking and then draws one random new crystal per unit; for
			// example, the pearl value pack's 5 gives five draws and five AcquireCrystal calls.
			case ShopItem.ItemType.Crystals:
				MonoSingleton<CrystalManager>.Instance.ResetNewAcquiredCrystals();
				for (var i = 0; i < itemQty; ++i)
				{
					var randomNewCrystal = MonoSingleton<CrystalManager>.Instance.GetRandomNewCrystal();
					MonoSingleton<CrystalManager>.Instance.AcquireCrystal(randomNewCrystal);
				}
				break;
			case ShopItem.ItemType.Charge:
				MonoSingleton<GameManager>.Instance.Charge();
				break;
			// Prestige without the reset, called with both flags false.
			case ShopItem.ItemType.PrestigeNoReset:
				MonoSingleton<GameManager>.Instance.Prestige(false, false);
				break;
			case ShopItem.ItemType.AllPowers:
				MonoSingleton<PowerUpManager>.Instance.StackableActivateAllPowerUps();
				break;
			case ShopItem.ItemType.EvmevanCrab:
				SpecialCreatureSystem.Instance.UnlockCreatureSlot(SpecialCreatureSystem.CreatureType.EvmevanCrab);
				break;
			// Builds one entry per garnet crystal with count 1 and grants them all in one
			// AcquireCrystal call; the amethyst and emerald cases below do the same for their
			// types.
			case ShopItem.ItemType.GarnetGemFullSet:
				var allGarnetCrystalData = MonoSingleton<CrystalManager>.Instance.GetCrystalDataByType(CrystalManager.CrystalType.Garnet);
				var allCrystalData = new CrystalData[allGarnetCrystalData.Length];
				for (var i = 0; i < allGarnetCrystalData.Length; ++i)
				{
					allCrystalData[i] = new CrystalData();
					allCrystalData[i].crystalIndex = allGarnetCrystalData[i].crystalIndex;
					allCrystalData[i].crystalCount = 1;
				}
				MonoSingleton<CrystalManager>.Instance.AcquireCrystal(allCrystalData);
				break;
			// Ensures the VIP item exists in case this runs before Load, then starts it at the
			// server's UTC time.
			case ShopItem.ItemType.VipSubscription:
				CreateVIPSubscriptionShopItemIfNull();
				VipPackShopItem.Activate(MonoSingleton<TimeManager>.Instance.ServerUtcTime);
				break;
			case ShopItem.ItemType.Chest:
				MonoSingleton<CoopManager>.Instance.AddChest(itemQty);
				break;
			case ShopItem.ItemType.AmethystGemFullSet:
				var allAmethystCrystalData = MonoSingleton<CrystalManager>.Instance.GetCrystalDataByType(CrystalManager.CrystalType.Amethyst);
				var allAmethystCrystalDataTmp = new CrystalData[allAmethystCrystalData.Length];
				for (var i = 0; i < allAmethystCrystalData.Length; ++i)
				{
					allAmethystCrystalDataTmp[i] = new CrystalData();
					allAmethystCrystalDataTmp[i].crystalIndex = allAmethystCrystalData[i].crystalIndex;
					allAmethystCrystalDataTmp[i].crystalCount = 1;
				}
				MonoSingleton<CrystalManager>.Instance.AcquireCrystal(allAmethystCrystalDataTmp);
				break;
			case ShopItem.ItemType.EmeraldGemFullSet:
				var allEmeraldCrystalData = MonoSingleton<CrystalManager>.Instance.GetCrystalDataByType(CrystalManager.CrystalType.Emerald);
				var allEmeraldCrystalDataTmp = new CrystalData[allEmeraldCrystalData.Length];
				for (var i = 0; i < allEmeraldCrystalData.Length; ++i)
				{
					allEmeraldCrystalDataTmp[i] = new CrystalData();
					allEmeraldCrystalDataTmp[i].crystalIndex = allEmeraldCrystalData[i].crystalIndex;
					allEmeraldCrystalDataTmp[i].crystalCount = 1;
				}
				MonoSingleton<CrystalManager>.Instance.AcquireCrystal(allEmeraldCrystalDataTmp);
				break;
			case ShopItem.ItemType.EventChest:
				MonoSingleton<CoopManager>.Instance.AddEventChest(itemQty);
				break;
			case ShopItem.ItemType.Skin_CNY2019_IAP1:
				SpecialCreatureSystem.Instance.UnlockSpecialSkins("CNY2019_IAP1");
				break;
			case ShopItem.ItemType.Skin_CNY2019_IAP2:
				SpecialCreatureSystem.Instance.UnlockSpecialSkins("CNY2019_IAP2");
				break;
			case ShopItem.ItemType.Skin_CNY2019_IAP3:
				SpecialCreatureSystem.Instance.UnlockSpecialSkins("CNY2019_IAP3");
				break;
			case ShopItem.ItemType.SkillPoint:
				MonoSingleton<SkillManager>.Instance.AddSkillPoints(itemQty);
				break;
			case ShopItem.ItemType.Skin_CARNIVAL2019_IAP1:
				SpecialCreatureSystem.Instance.UnlockSpecialSkins("CARNIVAL2019_IAP1");
				break;
			case ShopItem.ItemType.Skin_CARNIVAL2019_IAP2:
				SpecialCreatureSystem.Instance.UnlockSpecialSkins("CARNIVAL2019_IAP2");
				break;
			case ShopItem.ItemType.Skin_CARNIVAL2019_IAP3:
				SpecialCreatureSystem.Instance.UnlockSpecialSkins("CARNIVAL2019_IAP3");
				break;
		}
	}
	
	/// <summary>
	/// Returns null for an unknown identifier instead of throwing.
	/// </summary>
	public ShopItem FindItem(string identifier)
	{
		if (itemsDictionary.ContainsKey(identifier))
		{
			return itemsDictionary[identifier];
		}
		
		return null;
	}

	/// <summary>
	/// Same init and product checks as a real-money purchase, with the same retry and error popup,
	/// but with no network check here.
	/// </summary>
	public void RestorePurchases(System.Action callback)
	{
		if (!isAgentInit)
		{
			InitIAPAgent();
			MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false, false);
			return;
		}

		if (!isProductRequested)
		{
			LoadIAPProducts();
			MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false, false);
			return;
		}

		// Kept until the restore finishes or fails; a second restore started meanwhile replaces
		// it.
		ItemRestoreCompletedCallback = callback;
		MonoSingleton<UIManager>.Instance.ShowProcessingOverlay();
		IAPAgent.Instance.restorePurchases(RestorePurchasesCompleteCallback);
	}

	/// <summary>
	/// On failure, the callback is dropped without being called and no event is raised.
	/// </summary>
	void RestorePurchasesCompleteCallback(IAPCode _result, string _message, List<IAPVerifiedProduct> _verifiedProducts)
	{
		if (_result == IAPCode.SUCCESS)
		{			
			StartCoroutine(RestorePurchasesSuccessCoroutine(_verifiedProducts));			
		}
		else
		{
			ItemRestoreCompletedCallback = null;
			MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
		}
	}

	/// <summary>
	/// Grants each restored product that is in the catalog and still valid. Consumables always pass
	/// the check, so each consumable the store reports is granted; non-consumables are granted only
	/// when their content is still missing.
	/// </summary>
	IEnumerator RestorePurchasesSuccessCoroutine(List<IAPVerifiedProduct> _verifiedProducts)
	{
		for (int i = 0; i < _verifiedProducts.Count; i ++)
		{
			ShopItem shopItem = FindItem(_verifiedProducts[i].productId);
			if (shopItem != null && CheckItemValidForPurchase(shopItem))
			{
				GiveItem(shopItem);
				// Saves after each grant and before confirming it with the store, the same order
				// as a single purchase.
				MonoSingleton<GameManager>.Instance.SaveGame(false);
				ConfirmItemPurchase(shopItem);

				if (OnShopItemPurchased != null)
				{
					OnShopItemPurchased(shopItem);
				}
				// Yields a frame only after a granted item; skipped products do not cost a frame.
				yield return null;
			}
		}

		// The caller's callback runs before OnPurchasesRestored, and both run before the final
		// save.
		if (ItemRestoreCompletedCallback != null)
		{
			ItemRestoreCompletedCallback();
		}
		if (OnPurchasesRestored != null)
		{
			OnPurchasesRestored();
		}
		// A final save after all grants; the per-item saves above pass false and this one passes
		// true.
		MonoSingleton<GameManager>.Instance.SaveGame(true);

		ItemRestoreCompletedCallback = null;
		MonoSingleton<UIManager>.Instance.HideProcessingOverlay();
	}

	/// <summary>
	/// Consumables are always valid. A non-consumable is invalid if any of its item data types
	/// fails the type check; one with no item data is valid.
	/// </summary>
	bool CheckItemValidForPurchase(ShopItem shopItem)
	{
		bool ret = true;
		if (shopItem.isConsumable)
		{
			ret = true;
		}
		else
		{
			// For the creature-slot bundle this checks both the slot and the gems, and only the
			// slot case can return false.
			ShopItem.ItemData[] itemData = shopItem.GetItemData();
			for (int i = 0; i < itemData.Length; i ++)
			{
				if (!CheckItemTypeValidForPurchase(itemData[i].itemType))
				{
					ret = false;
					break;
				}
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Only the creature slot and the six skins can return false; any other type is always valid.
	/// </summary>
	bool CheckItemTypeValidForPurchase(ShopItem.ItemType itemType)
	{
		bool ret = true;
		switch (itemType)
		{
			case ShopItem.ItemType.EvmevanCrab:
				// Valid only while the EvmevanCrab slot is still locked.
				ret = SpecialCreatureSystem.Instance.GetCreatureSlotByCreatureType(SpecialCreatureSystem.CreatureType.EvmevanCrab).IsLocked;
				break;
			case ShopItem.ItemType.Skin_CNY2019_IAP1:
				// Each skin is valid only while the player does not yet own the skin with the
				// matching key.
				ret = !SpecialCreatureSystem.Instance.HasSpecialSkins("CNY2019_IAP1");
				break;
			case ShopItem.ItemType.Skin_CNY2019_IAP2:
				ret = !SpecialCreatureSystem.Instance.HasSpecialSkins("CNY2019_IAP2");
				break;
			case ShopItem.ItemType.Skin_CNY2019_IAP3:
				ret = !SpecialCreatureSystem.Instance.HasSpecialSkins("CNY2019_IAP3");
				break;
			case ShopItem.ItemType.Skin_CARNIVAL2019_IAP1:
				ret = !SpecialCreatureSystem.Instance.HasSpecialSkins("CARNIVAL2019_IAP1");
				break;
			case ShopItem.ItemType.Skin_CARNIVAL2019_IAP2:
				ret = !SpecialCreatureSystem.Instance.HasSpecialSkins("CARNIVAL2019_IAP2");
				break;
			case ShopItem.ItemType.Skin_CARNIVAL2019_IAP3:
				ret = !SpecialCreatureSystem.Instance.HasSpecialSkins("CARNIVAL2019_IAP3");
				break;
			default:
				ret = true;
				break;
		}

		return ret;
	}

	/// <summary>
	/// Serialises only the VIP state; VipData stays null when the subscription is not active.
	/// </summary>
	public string GetSaveGameData()
	{
		ShopSaveData shopSaveData = new ShopSaveData();

		SubscriptionSaveData vipData = null;
		CreateVIPSubscriptionShopItemIfNull();
		// startDate.Value is read only inside this branch, so an active item is expected to carry
		// a start date.
		if (VipPackShopItem.IsActive)
		{
			vipData = new SubscriptionSaveData();
			vipData.StartDate = VipPackShopItem.startDate.Value;
			vipData.Days = VipPackShopItem.collectedDays;
		}
		shopSaveData.VipData = vipData;

		return JsonConvert.SerializeObject(shopSaveData);
	}

	/// <summary>
	/// The version number is not read. A missing VipData clears the subscription, so loading a save
	/// without VIP data resets any VIP state already in memory.
	/// </summary>
	public void LoadSaveGameData(int versionNumber, string dataString)
	{
		ShopSaveData shopSaveData = JsonConvert.DeserializeObject<ShopSaveData>(dataString);

		// Creates the VIP item if Load has not run yet, so the saved state has somewhere to go.
		CreateVIPSubscriptionShopItemIfNull();
		if(shopSaveData.VipData != null)
		{
			VipPackShopItem.startDate = shopSaveData.VipData.StartDate;
			VipPackShopItem.collectedDays = shopSaveData.VipData.Days;
		} else
		{
			// Resets both fields together so no start date survives with a nonzero collected-day
			// count.
			VipPackShopItem.startDate = null;
			VipPackShopItem.collectedDays = 0;
		}
	}
}
