/*
 * Runs once as the win scene starts. Signed in with Facebook, it reports gameToWin for playerID
 * through myRestManager; otherwise it adds one life locally. In either case the player gains 10
 * coins.
 */
using UnityEngine;

public class WinScene : MonoBehaviour {
	
	void Awake () {
		
	}
	
	void Start () {
		if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().conFacebook)
		{
			int gameId = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().gameToWin;
			int playerId = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().playerID;  
			GameObject.Find ("RestManager").GetComponent<myRestManager> ().WinGame(gameId,playerId);
		}
		else
		{
			//le damos una vida va :)
			GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().life++;
		}
		GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney += 10;
	}
	
	void Update () {
		
	}
}
