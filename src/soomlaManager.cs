/*
 * Runs the coin shop on the Soomla store. The first instance subscribes its handlers to store
 * events and initializes the store, while later instances see the static initSoomla flag and only
 * refresh the inventory. The buy methods request a product and store its coin amount in the static
 * optionSelected. onMarketPurchase reads that amount to credit GlobalVariables, send the coins
 * through myRestManager and reload the Shop, then clears it. Lbl_Items shows the goods count or an
 * error code.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

using Soomla;
using Soomla.Store;

public class SoomlaManager : MonoBehaviour {

    /// <summary>
    /// Static, so it outlives each instance; it becomes true only in onSoomlaStoreInitialized, and
    /// after that Start no longer subscribes or initializes.
    /// </summary>
    public static bool initSoomla = false;
    public GameObject cosa;
    GameObject Boton;

    private string itemsText = "0";
    private bool GH_check;
    private bool GM_check;
    private bool GS_check;

    // Static: the store events stay with the first SoomlaManager, which reads the choice of the current one.
    public static int optionSelected;


    void Start () {
		Debug.Log ("SoomlaManager - start");
        if (initSoomla) {
            SoomlaStore.RefreshInventory();
            itemsText = "" + StoreInfo.Goods.Count;
            showItems();
        } else {
            // Handlers are added before Initialize so that the initialization event reaches
            // onSoomlaStoreInitialized.
            StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
            StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
            StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
            StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
            StoreEvents.OnMarketPurchase += onMarketPurchase;
            SoomlaStore.Initialize(new ExampleAssets());
        }
	}
	
	
	void Update () {
		
	}
	
	public void onSoomlaStoreInitialized() {
	
        initSoomla = true;
        itemsText = "" + StoreInfo.Goods.Count;
        showItems();
		
	}
	
	public void onUnexpectedStoreError(int errorCode) {
	
        SoomlaUtils.LogError("ExampleEventHandler", "error with code: " + errorCode);
        itemsText = "Error: " + errorCode;
        showItems();
		
	}
	
	
	/// <summary>
	/// itemsText still holds the goods count, so the new balance appears only in the log.
	/// </summary>
	public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
        // update your UI to show the updated balance of a virtual good!
        SoomlaUtils.LogDebug("TAG", good.ID + " now has a balance of " + balance);
        showItems();
    }
	
	public void onMarketPurchaseStarted(PurchasableVirtualItem pvi) {
    }

	public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
		int playerID = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().playerID;
        // For example, after coin500 sets 500, only the second branch runs: myMoney grows by 500
        // and 500 coins are sent for playerID. Any other value matches no branch and credits
        // nothing.
        if (optionSelected == 100) {
            GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney += 100;
            GameObject.Find("RestManager").GetComponent<myRestManager>().addCoins(playerID, 100);
            GameObject.Find("Main Camera").GetComponent<Shop>().onLoad();
        }

        if (optionSelected == 500) {
            GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney += 500;
            GameObject.Find("RestManager").GetComponent<myRestManager>().addCoins(playerID, 500);
            GameObject.Find("Main Camera").GetComponent<Shop>().onLoad();
        }

        if (optionSelected == 1000) {
            GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney += 1000;
            GameObject.Find("RestManager").GetComponent<myRestManager>().addCoins(playerID, 1000);
            GameObject.Find("Main Camera").GetComponent<Shop>().onLoad();
        }
        // Clearing the choice means a later purchase event with no new selection credits nothing.
        optionSelected = 0;
    }

	private void showItems(){
		GameObject.Find ("Lbl_Items").GetComponent<Text> ().text = itemsText;

	}

    /// <summary>
    /// optionSelected is set only if BuyItem returns without throwing; on an exception the message
    /// is logged and the earlier choice stays.
    /// </summary>
    public void coin100() {
        try {
            StoreInventory.BuyItem("monedas100");
            optionSelected = 100;
        } catch (Exception e) {
            Debug.Log("SOOMLA/UNITY " + e.Message);
        }
    }

    public void coin500() {
        try {
            StoreInventory.BuyItem("monedas500");
            optionSelected = 500;
        } catch (Exception e) {
            Debug.Log("SOOMLA/UNITY " + e.Message);
        }
    }

    public void coin1000() {
        try {
            StoreInventory.BuyItem("monedas1000");
            optionSelected = 1000;
        } catch (Exception e) {
            Debug.Log("SOOMLA/UNITY " + e.Message);
        }
    }

}
