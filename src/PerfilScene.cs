using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the Perfil camera. Logged in with Facebook, it asks the server for the player's stats and
/// the leaderboard; RestManager calls updateInfo and createRecord when they arrive.
/// </summary>
public class PerfilScene : MonoBehaviour {

	public GameObject cosaRecord;

	void Start () {
		GlobalVariables globals = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ();
		if (globals.conFacebook) {
			GameObject.Find ("RestManager").GetComponent<myRestManager> ().getStadistics (globals.playerID);
			GameObject.Find ("RestManager").GetComponent<myRestManager> ().getRecordJG ();
		}
	}

	//ganados, perdidos, abandonados y las respuestas por categoria
	public void updateInfo(){
		GlobalVariables globals = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ();
		GameObject.Find ("Lbl_Ganados").GetComponent<Text> ().text = "" + globals.gamesRecord [0];
		GameObject.Find ("Lbl_Perdidos").GetComponent<Text> ().text = "" + globals.gamesRecord [1];
		GameObject.Find ("Lbl_Abandonados").GetComponent<Text> ().text = "" + globals.gamesRecord [2];
		for (int i = 0; i < globals.record.Count; i++) {
			Stats stats = globals.record [i];
			GameObject.Find ("Lbl_Cat" + stats.getCategory ()).GetComponent<Text> ().text =
				globals.categorias [stats.getCategory () - 1] + ": " + stats.getCorrect () + " de " + stats.getTotal ();
		}
	}

	//una fila por ganador: lugar, nombre y juegos ganados
	public void createRecord(){
		GameObject GO = GameObject.Find ("GridRecord");
		List<PlayerLeaderboard> winners = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().recordWins;
		for (int i = 0; i < winners.Count; i++) {
			GameObject go = (GameObject)Instantiate (cosaRecord, new Vector3 (0, 0, 0), Quaternion.identity);
			go.transform.SetParent (GO.transform, false);
			go.transform.FindChild ("Lbl_Rank").GetComponent<Text> ().text = "" + winners [i].getRank ();
			go.transform.FindChild ("Lbl_Nombre").GetComponent<Text> ().text = winners [i].getName ();
			go.transform.FindChild ("Lbl_JG").GetComponent<Text> ().text = "" + winners [i].getJG ();
		}
	}
}
