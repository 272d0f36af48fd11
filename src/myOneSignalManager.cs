using UnityEngine;
using System.Collections.Generic;

public class myOneSignalManager : MonoBehaviour {


	string OneSignalAppId = "YOUR_ONESIGNAL_APP_ID";

	string GoogleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER";


    void Start () {
		// Static flag, so it survives scene loads; init is skipped only after IdsAvailable has run
		// once.
		if (isOSInitialized) {
			return;
		}
        OneSignal.Init (OneSignalAppId, GoogleProjectNumber, HandleNotification);
		OneSignal.GetIdsAvailable (IdsAvailable);
	}
	
	void Update () {
		
	}
     
    static bool isOSInitialized = false;
		
	// Called when your app is in focus and a notification is recieved.
	// The name of the method can be anything as long as the signature matches.
	// Method must be static or this object should be marked as DontDestroyOnLoad
	static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
		// Flags a reload only when the app is active and conFacebook is set; needs a
		// "GlobalManager" object in the scene.
		if (isActive && GameObject.Find("GlobalManager").GetComponent<GlobalVariables> ().conFacebook) {
			GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().needReload = true;
		}
	}
	
	void IdsAvailable(string userID, string pushToken) {
		GameObject.Find("GlobalManager").GetComponent<GlobalVariables> ().OneSignalId = userID;
		isOSInitialized = true;
	}
}
