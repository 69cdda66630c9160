/*
 * Shows the prices of four coin packs in the UI and credits coins when the store reports a
 * purchase. Start attaches the store's refresh and purchase handlers before initializing the
 * store, and OnDestroy detaches them. The refresh handler maps product ids to the four price
 * labels. The purchase handler turns ads off, adds that pack's coins to the currency and saves
 * both. The four button methods only request a purchase, and coins are credited later through the
 * purchase event.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class BuyManager : MonoBehaviour {

	public Text txtPack1;
	public Text txtPack2;
	public Text txtPack3;
	public Text txtPack4;

    public Text txtDummy;

	/// <summary>
	/// Coins granted per pack, in the same order as the ids coinpack0 to coinpack3.
	/// </summary>
	private int coins1Value=50000;
	private int coins2Value=115000;
	private int coins3Value=250000;
	private int coins4Value=415000;

	// Use this for initialization
	void Start () {
		// Subscribing before Initialize means any refresh raised during initialization reaches
		// these handlers.
		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
		SoomlaStore.Initialize (new SoomlaInitializer ());

	}

	void OnDestroy(){
		StoreEvents.OnMarketPurchase -= onMarketPurchase;
		StoreEvents.OnMarketItemsRefreshFinished -= onMarketItemsRefreshFinished;
	}

	void Update(){

    }

	void onMarketItemsRefreshFinished (List<MarketItem> items){

		// Labels start empty, so an id missing from the returned list leaves its label blank.
		string item1="";
		string item2="";
		string item3="";
		string item4="";

		foreach (MarketItem item in items) {

			switch(item.ProductId){
				case "coinpack0": item1=item.MarketPriceAndCurrency; break;
				case "coinpack1": item2=item.MarketPriceAndCurrency; break;
				case "coinpack2": item3=item.MarketPriceAndCurrency; break;
				case "coinpack3": item4=item.MarketPriceAndCurrency; break;
				default: break;
			}

		}


		// Only the first pack is checked: if the store gave no price for coinpack0, all four
		// labels switch to the configured prices with "USD" appended, replacing any store prices
		// already found for the others.
		if(item1==string.Empty){
			item1=SoomlaInitializer.COINSPACK1.PurchaseType.GetPrice()+"USD";
			item2=SoomlaInitializer.COINSPACK2.PurchaseType.GetPrice()+"USD";
			item3=SoomlaInitializer.COINSPACK3.PurchaseType.GetPrice()+"USD";
			item4=SoomlaInitializer.COINSPACK4.PurchaseType.GetPrice()+"USD";
		}

		txtPack1.text=item1;
		txtPack2.text=item2;
		txtPack3.text=item3;
		txtPack4.text=item4;

	}

	public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {

		// Every purchase, including an unrecognised id, turns ads off and saves that flag.
		AdManager.Instance.showAds = false;
		Save.SetBool("showAds", AdManager.Instance.showAds);

        switch (pvi.ItemId)
        {
            
            case "coinpack0":
              
                // For example, currency 1000 plus coinpack0 gives 51000, which is written to
                // PlayerPrefs at once.
                StartupSetup.Instance.currency+=coins1Value;
			    PlayerPrefs.SetInt("currency", StartupSetup.Instance.currency);
			    GUIManager.Instance.UpdateAdsInfoText();
			    break;
            case "coinpack1":

                StartupSetup.Instance.currency+=coins2Value;
			    PlayerPrefs.SetInt("currency", StartupSetup.Instance.currency);
			    GUIManager.Instance.UpdateAdsInfoText();
			    break;
		    case "coinpack2":

                StartupSetup.Instance.currency+=coins3Value;
			    PlayerPrefs.SetInt("currency", StartupSetup.Instance.currency);
			    GUIManager.Instance.UpdateAdsInfoText();
			    break;
		    case "coinpack3":

                StartupSetup.Instance.currency+=coins4Value;
			    PlayerPrefs.SetInt("currency", StartupSetup.Instance.currency);
			    GUIManager.Instance.UpdateAdsInfoText();
			    break;

            default:
                break;
        }

	}

	public void ButtonCoinsPack1(){

		// A failure to start a purchase is logged and swallowed, and no coins are added here.
		try{
			
			StoreInventory.BuyItem("coinpack0");}
		
		catch(Exception e){
			
			Debug.LogError("SOOMLA/UNITY " + e.Message);
			
		}
		
	}

	public void ButtonCoinsPack2(){

		try{

			StoreInventory.BuyItem("coinpack1");}

		catch(Exception e){

			Debug.LogError("SOOMLA/UNITY " + e.Message);

		}

	}

	public void ButtonCoinsPack3(){

		try{

			StoreInventory.BuyItem("coinpack2");}

		catch(Exception e){

			Debug.LogError("SOOMLA/UNITY " + e.Message);

		}

	}

	public void ButtonCoinsPack4(){

		try{

			StoreInventory.BuyItem("coinpack3");}

		catch(Exception e){

			Debug.LogError("SOOMLA/UNITY " + e.Message);

		}

	}

}
