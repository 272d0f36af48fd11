using UnityEngine;
using System;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

/// <summary>
/// Creates one banner and one interstitial, shared through GlobalManager so other scenes reuse
/// them.
/// </summary>
public class AdmobNormal : MonoBehaviour {
	public static string adAndroidBanner = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	public static string adAndroidIntersitial = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
	public static string adIOsBanner = "YOUR_IOS_BANNER_AD_UNIT_ID";
	public static string adIOsIntersitial = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";

	void Start () {
		RequestBanner ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//ADMOB
	private void RequestBanner()
	{	
		//MOSTRAR ADS EN BANNER

		if (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().bannerView != null) {
			// A banner already exists, so a second Start requests neither ads again.
			return;
		}

#if UNITY_IPHONE
		string adUnitId = adIOsBanner;
		string adUnitId2 = adIOsIntersitial;
#else
		string adUnitId = adAndroidBanner;
		string adUnitId2 = adAndroidIntersitial;
#endif

		BannerView bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
		// Register for ad events.
		bannerView.AdLoaded += HandleAdLoaded;
		AdRequest request = new AdRequest.Builder().Build();
		// Stored before LoadAd, because HandleAdLoaded reads the banner back from GlobalManager.
		GameObject.Find ("GlobalManager").GetComponent<GlobalVariables>().bannerView = bannerView;
		// Load a banner ad.
		bannerView.LoadAd(request);

		//INTERSTITIAL
		InterstitialAd interstitial = new InterstitialAd(adUnitId2);
		interstitial.AdClosed += HandleAdClosed;
		AdRequest request2 = new AdRequest.Builder().Build();
		GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().interstitial = interstitial;
		interstitial.LoadAd(request2);


	}
	
	public void HandleAdLoaded(object sender, EventArgs args)
	{

		//VERFICAR QUE ESCENA CARGA Y VERIFICAR SI TIENE QUE MOSTRARSE O OCULTARSE LA PUBLICIDAD

		if (Application.loadedLevelName == "Game01" || Application.loadedLevelName == "Game02") {
			// The scene is checked when the ad loads. The banner shows only in Game01 and Game02
			// and is hidden in every other scene.
			GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().bannerView.Show ();
		} else {
			GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().bannerView.Hide ();
		}
            
	}
	
	/// <summary>
	/// An interstitial is used once. On close it is destroyed and a fresh one is loaded. This
	/// handler is attached again so every replacement is also replaced.
	/// </summary>
	public void HandleAdClosed(object sender, EventArgs args)
	{
		//DESTRUIR EL INTERSTICIAL AL CERRARSE Y VOLVER A CARGAR UNO NUEVO

		GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().interstitial.Destroy();

		//INTERSTITIAL
#if UNITY_IPHONE
		InterstitialAd interstitial = new InterstitialAd(adIOsIntersitial);
#else
		InterstitialAd interstitial = new InterstitialAd(adAndroidIntersitial);
#endif
		interstitial.AdClosed += HandleAdClosed;
		AdRequest request2 = new AdRequest.Builder().Build();
		// Swaps in the new instance so callers show the loaded ad, not the destroyed one.
		GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().interstitial = interstitial;
		interstitial.LoadAd(request2);
	}
}
