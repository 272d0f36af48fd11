using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {
	// Use this for initialization
	void Awake () {

		// Initialized in Awake, before any click can call Show. The second argument turns on Unity
		// Ads test mode.
		if (Advertisement.isSupported) { // Check if UnityAds is supported on the current platform
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);
			Debug.Log("se cargo el id de unity ads para android.");
		}
	}
	
	void Start () {
		
	}
	
	public void click(){
		
		ShowOptions adsOptions = new ShowOptions();
		
		adsOptions.resultCallback = AdCallbackhandler;
		
		
		// A null placement uses the default one. If no ad is ready, nothing is shown, no callback
		// runs, and typeOfAdvertising keeps its old value.
		if(Advertisement.IsReady(null)){ //check if video ad is ready
			Advertisement.Show(null, adsOptions);//if yes show video ad
		}
	}
	
	private void AdCallbackhandler(ShowResult result){
		
		// Stored codes are 0 finished, 1 skipped, 401 failed, and -1 for any other result.
		int typeOfAdvert = -1;
		
		switch(result){
			
		case ShowResult.Finished:
			Debug.Log ("Ad Finished. Rewarding player...");
			typeOfAdvert = 0;
			break;
		case ShowResult.Skipped:
			Debug.Log ("Ad skipped. Son, I am dissapointed in you");
			typeOfAdvert = 1;
			break;
		case ShowResult.Failed:
			Debug.Log ("I swear this has never happened to me before");
			typeOfAdvert = 401;
			break;
		}

		GameObject.Find ("GlobalManager").GetComponent<GlobalVariables>().typeOfAdvertising = typeOfAdvert;
	}
}
