/*
 * Connects the game to the Soomla store so players can buy gem and coin packs. The first
 * IAPController to start becomes a persistent singleton, creates one IAPEventHandler and
 * initializes the store with AssetImplementation's catalog. A Purchase method starts the billing
 * service and asks StoreInventory to buy a pack. When the market reports success, IAPEventHandler
 * calls OnPurchaseDone, which credits the game, changes state and logs analytics, and then the
 * billing service is stopped. The other store events write a status line into InfoUI._IAPMsg.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;


public class IAPController : MonoBehaviour
{

    /// <summary>
    /// Set by the first instance's Start and then used as the singleton reference; later instances
    /// compare themselves against it.
    /// </summary>
    public static IAPController _instance_;

    /// <summary>
    /// Static, so the handler and its event subscriptions are created once per process rather than
    /// once per controller object.
    /// </summary>
    static IAPEventHandler  __IAPEventHandler__;


	void Start()
	{
        // The first controller survives scene loads and is the only one that initializes the
        // store.
        if (_instance_ == null)
        {
            DontDestroyOnLoad(gameObject);
            _instance_ = this;
            InitialIAP();
        }
        else if (_instance_ != this)
        {

            // A later copy, such as one from a reloaded scene, removes its own GameObject so that
            // only one controller and one set of store subscriptions exist.
            Destroy(gameObject);

        }
	}	


  private void InitialIAP()
  {
        // The handler is built before Initialize so its subscriptions are already attached when
        // the store starts raising events.
        __IAPEventHandler__ = new IAPEventHandler();
        SoomlaStore.Initialize(new AssetImplementation());
  }



    public static void OnPurchaseDone(string itemId)
    {
		// Maps each pack item id to the currency it grants, and an id not listed here does
		// nothing. The amount comes from the pack's CurrencyAmount: gem_pack_2 adds 50 gems and
		// coin_pack_3 adds 15000000 coins. Gem packs set gs_afterGemPurchase and coin packs set
		// gs_afterCoinPurchase. The GameController, StateManager and AnalyticsManager singletons
		// must already exist when a purchase completes.
		switch(itemId)
		{
		case AssetImplementation.GEM_PACK_1_ITEMID:
			GameController._instance_.AddGem(AssetImplementation.GEM_PACK_1.CurrencyAmount);
            StateManager._instance_.SetState(StateManager.GameState.gs_afterGemPurchase);
            AnalyticsManager._instance_._GA.LogEvent("Purchase", "Done", AssetImplementation.GEM_PACK_1_ITEMID, AssetImplementation.GEM_PACK_1.CurrencyAmount);
			break;

		case AssetImplementation.GEM_PACK_2_ITEMID:
			GameController._instance_.AddGem(AssetImplementation.GEM_PACK_2.CurrencyAmount);
            StateManager._instance_.SetState(StateManager.GameState.gs_afterGemPurchase);
            AnalyticsManager._instance_._GA.LogEvent("Purchase", "Done", AssetImplementation.GEM_PACK_2_ITEMID, AssetImplementation.GEM_PACK_2.CurrencyAmount);
			break;

		case AssetImplementation.GEM_PACK_3_ITEMID:
			GameController._instance_.AddGem(AssetImplementation.GEM_PACK_3.CurrencyAmount);
            StateManager._instance_.SetState(StateManager.GameState.gs_afterGemPurchase);
            AnalyticsManager._instance_._GA.LogEvent("Purchase", "Done", AssetImplementation.GEM_PACK_3_ITEMID, AssetImplementation.GEM_PACK_3.CurrencyAmount);
			break;

		case AssetImplementation.COIN_PACK_1_ITEMID:
			GameController._instance_.AddCoin(AssetImplementation.COIN_PACK_1.CurrencyAmount);
            StateManager._instance_.SetState(StateManager.GameState.gs_afterCoinPurchase);
            AnalyticsManager._instance_._GA.LogEvent("Purchase", "Done", AssetImplementation.COIN_PACK_1_ITEMID, AssetImplementation.COIN_PACK_1.CurrencyAmount);
			break;

		case AssetImplementation.COIN_PACK_2_ITEMID:
			GameController._instance_.AddCoin(AssetImplementation.COIN_PACK_2.CurrencyAmount);
            StateManager._instance_.SetState(StateManager.GameState.gs_afterCoinPurchase);
            AnalyticsManager._instance_._GA.LogEvent("Purchase", "Done", AssetImplementation.COIN_PACK_2_ITEMID, AssetImplementation.COIN_PACK_2.CurrencyAmount);
			break;

		case AssetImplementation.COIN_PACK_3_ITEMID:
			GameController._instance_.AddCoin(AssetImplementation.COIN_PACK_3.CurrencyAmount);
            StateManager._instance_.SetState(StateManager.GameState.gs_afterCoinPurchase);
            AnalyticsManager._instance_._GA.LogEvent("Purchase", "Done", AssetImplementation.COIN_PACK_3_ITEMID, AssetImplementation.COIN_PACK_3.CurrencyAmount);
			break;
		}
    }

    public void PurchaseGemPack1()
    {
        // The billing service is started before each buy; IAPEventHandler stops it again once the
        // market purchase completes or is cancelled.
        StartIAP();

        try
        {
            StoreInventory.BuyItem(AssetImplementation.GEM_PACK_1_ITEMID);
        }
        catch (System.Exception e)
        {
            // A synchronous failure from BuyItem only surfaces its message. Crediting happens
            // later through the market purchase event, never in this method.
            InfoUI._IAPMsg = e.Message;
        }
    }
    public void PurchaseGemPack2()
    {
        StartIAP();

        try
        {
            StoreInventory.BuyItem(AssetImplementation.GEM_PACK_2_ITEMID);
        }
        catch (System.Exception e)
        {
            InfoUI._IAPMsg = e.Message;
        }
    }
    public void PurchaseGemPack3()
    {
        StartIAP();

        try
        {
            StoreInventory.BuyItem(AssetImplementation.GEM_PACK_3_ITEMID);
        }
        catch (System.Exception e)
        {
            InfoUI._IAPMsg = e.Message;
        }
    }


    public void PurchaseCoinPack1()
    {
        StartIAP();

        try
        {
            StoreInventory.BuyItem(AssetImplementation.COIN_PACK_1_ITEMID);
        }
        catch (System.Exception e)
        {
            InfoUI._IAPMsg = e.Message;
        }
    }
    public void PurchaseCoinPack2()
    {
        StartIAP();

        try
        {
            StoreInventory.BuyItem(AssetImplementation.COIN_PACK_2_ITEMID);
        }
        catch (System.Exception e)
        {
            InfoUI._IAPMsg = e.Message;
        }
    }
    public void PurchaseCoinPack3()
    {
        StartIAP();

        try
        {
            StoreInventory.BuyItem(AssetImplementation.COIN_PACK_3_ITEMID);
        }
        catch (System.Exception e)
        {
            InfoUI._IAPMsg = e.Message;
        }
    }

    /// <summary>
    /// Static so IAPEventHandler can also call it without an instance.
    /// </summary>
    public static void StartIAP()
    {
        Soomla.Store.SoomlaStore.StartIabServiceInBg();
    }
    public static void StopIAP()
    {
        Soomla.Store.SoomlaStore.StopIabServiceInBg();
    }
}

public class IAPEventHandler
{
    public IAPEventHandler()
    {
        // Each store event is wired to one instance method. Constructing a second handler would
        // add another set of subscriptions and run every handler twice, which is why it is created
        // only from the first controller's InitialIAP.
        StoreEvents.OnMarketPurchase += new Action<PurchasableVirtualItem, string, Dictionary<string, string>>(onMarketPurchase);
        StoreEvents.OnMarketRefund += new Action<PurchasableVirtualItem>(onMarketRefund);
        StoreEvents.OnItemPurchased += new Action<PurchasableVirtualItem, string>(onItemPurchased);
        StoreEvents.OnGoodEquipped += new Action<EquippableVG>(onGoodEquipped);
        StoreEvents.OnGoodUnEquipped += new Action<EquippableVG>(onGoodUnequipped);
        StoreEvents.OnGoodUpgrade += new Action<VirtualGood, UpgradeVG>(onGoodUpgrade);
        StoreEvents.OnBillingSupported += new Soomla.Store.StoreEvents.Action(onBillingSupported);
        StoreEvents.OnBillingNotSupported += new Soomla.Store.StoreEvents.Action(onBillingNotSupported);
        StoreEvents.OnMarketPurchaseStarted += new Action<PurchasableVirtualItem>(onMarketPurchaseStarted);
        StoreEvents.OnItemPurchaseStarted += new Action<PurchasableVirtualItem>(onItemPurchaseStarted);
        StoreEvents.OnUnexpectedErrorInStore += new Action<string>(onUnexpectedErrorInStore);
        StoreEvents.OnCurrencyBalanceChanged += new Action<VirtualCurrency, int, int>(onCurrencyBalanceChanged);
        StoreEvents.OnGoodBalanceChanged += new Action<VirtualGood, int, int>(onGoodBalanceChanged);
        StoreEvents.OnMarketPurchaseCancelled += new Action<PurchasableVirtualItem>(onMarketPurchaseCancelled);
        StoreEvents.OnRestoreTransactionsStarted += new Soomla.Store.StoreEvents.Action(onRestoreTransactionsStarted);
        StoreEvents.OnRestoreTransactionsFinished += new Action<bool>(onRestoreTransactionsFinished);
        StoreEvents.OnSoomlaStoreInitialized += new Soomla.Store.StoreEvents.Action(onStoreControllerInitialized);
        StoreEvents.OnIabServiceStarted += new Soomla.Store.StoreEvents.Action(onIabServiceStarted);
        StoreEvents.OnIabServiceStopped += new Soomla.Store.StoreEvents.Action(onIabServiceStopped);
    }

    public void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
        InfoUI._IAPMsg = "OnMarketPurchaseStarted: " + pvi.ItemId;
    }

    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload,Dictionary<string, string> extra)
    {
        // The currency is credited before the billing service is stopped, both on the store's
        // success callback.
        IAPController.OnPurchaseDone(pvi.ItemId);
        IAPController.StopIAP();
    }

    public void onStoreControllerInitialized()
    {
    }

    public void onMarketRefund(PurchasableVirtualItem pvi)
    {
        InfoUI._IAPMsg = "onMarketRefund : " + pvi.ItemId;
    }

    public void onItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        InfoUI._IAPMsg = "onItemPurchased : " + pvi.ItemId;
    }

    public void onGoodEquipped(EquippableVG good)
    {
    }

    public void onGoodUnequipped(EquippableVG good)
    {
    }

    public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade)
    {
    }

    public void onBillingSupported()
    {
    }

    public void onBillingNotSupported()
    {
    }

    public void onItemPurchaseStarted(PurchasableVirtualItem pvi)
    {
        InfoUI._IAPMsg = "onItemPurchaseStarted : " + pvi.ItemId;
    }

    public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        InfoUI._IAPMsg = "onMarketPurchaseCancelled: " + pvi.ItemId;
        // A cancelled purchase stops the billing service without crediting anything.
        IAPController.StopIAP();
    }

    public void onUnexpectedErrorInStore(string message)
    {
        InfoUI._IAPMsg = "onUnexpectedErrorInStore : " + message;
    }

    public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {
        InfoUI._IAPMsg = "onCurrencyBalanceChanged";
    }

    public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
    {
        InfoUI._IAPMsg = "onGoodBalanceChanged : " + good.ItemId;
    }

    public void onRestoreTransactionsStarted()
    {
        InfoUI._IAPMsg = "onRestoreTransactionsStarted";
    }

    public void onRestoreTransactionsFinished(bool success)
    {
        InfoUI._IAPMsg ="onRestoreTransactionsFinished : " + success;
    }

    public void onIabServiceStarted()
    {
        InfoUI._IAPMsg = "onIabServiceStarted";
    }

    public void onIabServiceStopped()
    {
        InfoUI._IAPMsg = "onIabServiceStopped";
    }

    public void onSoomlaStoreInitialized()
    {
        InfoUI._IAPMsg = "onSoomlaStoreInitialized";
    }
}
