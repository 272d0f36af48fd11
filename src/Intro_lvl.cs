using UnityEngine;

/// <summary>
/// On the Intro camera. Logged in with Facebook, the server finds or creates the player first;
/// RestManager sets profileCheked when done. Then the game goes on to Principal, once.
/// </summary>
public class Intro_lvl : MonoBehaviour {

	public bool profileCheked;
	bool done;

	void Start () {
		if (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().conFacebook) {
			GameObject.Find ("RestManager").GetComponent<myRestManager> ().getFacebookExist ();
		} else {
			profileCheked = true;
		}
	}

	void Update () {
		if (profileCheked && !done) {
			done = true;
			GameObject.Find ("FadeMaster").GetComponent<ChangeScene> ().goFuther ("Principal");
		}
	}
}
