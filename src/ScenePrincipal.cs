/*
 * Builds the main menu: it lists the player's games in three sections (awaiting the local player,
 * awaiting the rival, finished), shows coins and lives, and for Facebook sessions sets avatars,
 * runs the hourly life timer and fills the friends panel. All shared state is read from the
 * GlobalVariables component on "GlobalManager", looked up by name on each access; server calls go
 * through myRestManager on "RestManager" and scene changes through ChangeScene on "FadeMaster".
 * The `changing` flag lets goNew ignore button presses while one is being handled, and
 * `canAddLife` links the life timer in checkLastLife and CalculateTime to addLife. Invites and
 * lives store their last timestamps in PlayerPrefs as strings of local-time milliseconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.Unity;
using System;
using SimpleJSON;

public class ScenePrincipal : MonoBehaviour {

	/// <summary>
	/// Row prefab that move() instantiates once per game; its Button and its child labels
	/// Lbl_Round, Lbl_Restan, Lbl_Tu, Lbl_Rival and Lbl_Nombre are filled from that game.
	/// </summary>
	public GameObject cosa; //esto es para un nuevo juego
	/// <summary>
	/// Section headers placed in GridChilo before each group of rows: lbl_TT (its Btn_Refresh child
	/// is wired to refresh), then lbl_ST, then lbl_PT.
	/// </summary>
	public GameObject lbl_TT;
	public GameObject lbl_ST;
	public GameObject lbl_PT;
	public Color enableC;
	public Color disableC;
	/// <summary>
	/// Row prefab for each friend in fillFriends; clicking it starts a game with that friend.
	/// </summary>
	public GameObject cosaAmigo;
	/// <summary>
	/// Set by goNew before it dispatches; later goNew calls do nothing until a handler sets it back
	/// to false. showFriends, hideFriends and createAGame's no-life path reset it; cases 3, -1 and
	/// default do not.
	/// </summary>
	bool changing = false;
	/// <summary>
	/// True once an hour has passed since "lastDate" and life is below 5; addLife consumes it to
	/// grant one life.
	/// </summary>
	bool canAddLife = false;

	// Use this for initialization
	void Start ()
    {
		// Runs before move so a pending reload request is sent before the list is drawn from the
		// current games.
		checkUpdates ();
		move ();
        // Delayed by half a second, then sends the OneSignal id to the server.
        Invoke("enableNotifications", 0.5f);
        if (GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().bannerView != null)
            GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().bannerView.Hide();
    }

	/// <summary>
	/// Turns a game's age in milliseconds into a "time left" label for a 48-hour turn window. The
	/// loops use strict &gt;, so an exact multiple is counted one unit short: 3,600,000 ms gives 0
	/// hours, 59 minutes and 59 seconds.
	/// </summary>
	public string checkrestanTime(long time){

		string retorno = "restan ";
		long miTiempo = time;
		int horas = 0;
		int minutos = 0;
		int segundos = 0;
		int numberHora = 1000 * 60 * 60; //1 hour
		int numberMinuto = 1000 * 60; //1 minuto
		int numberSegundo = 1000; //1 segundo

		while (miTiempo - numberHora > 0) {
			horas++;
			miTiempo -= numberHora;
		}
		while (miTiempo - numberMinuto > 0) {
			minutos++;
			miTiempo -= numberMinuto;
		}
		while (miTiempo - numberSegundo > 0) {
			segundos++;
			miTiempo -= numberSegundo;
		}
		Debug.Log ("ultima actualizacion fue hace: " + horas + " horas, " + minutos + " minutos y " + segundos + " segundos");

		// Older than 172,800,000 ms (two days) is reported as already over.
		if (time > 2 * 24 * 60 * 60 * 1000) { //es decir, es mas de 2 dias
			return "ya debio terminar";
		} else if (48-1 - horas > 0) {
			return retorno + (48-1 - horas) + " horas"; // Horas
		} else {
			// Only reached in the last hour (horas = 47): an age of 47 h 20 m gives "restan 39
			// minutos"; under 5 minutes left gives a fixed label.
			if (60 - 1 - minutos >= 5)
				return retorno + (60 - 1 - minutos) + " minutos"; // Minutos
			else
				return "menos de 5 min";
		}
	}


	void move(){
		// Grid that receives the headers and game rows in order.
		GameObject GO = GameObject.Find ("GridChilo");

		// Rows are only built when a GlobalManager exists and the player has a game; the coin and
		// life labels below are updated either way.
		if (GameObject.Find ("GlobalManager") != null && GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().tieneJuego) {//si tiene juego, para crearlos
			int myID = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().playerID;

			GameObject myTurnHeader = (GameObject)Instantiate (lbl_TT, new Vector3 (0, 0, 0), Quaternion.identity);
			myTurnHeader.transform.SetParent (GO.transform, false);
			myTurnHeader.gameObject.transform.FindChild("Btn_Refresh").GetComponent<Button>().onClick.AddListener(() => refresh());

			List<Game> juegos = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos;


			List<Game> myGame = new List<Game> ();
			List<Game> otherGame = new List<Game> ();
			List<Game> overGame = new List<Game> ();

			// Each game records its index in juegos so a row's click can still open the right game
			// after the games are split into three lists.
			for (int i = 0; i < juegos.Count; i++) {
				Game juego = juegos [i];
				juego.setPositionTemp(i);
				// Finished games are checked first. Without Facebook every unfinished game counts
				// as the player's turn. Otherwise a game is the player's turn when P1 is to move
				// and the player is P1, or P2 is to move and the player is P2; P2 may be null.
				if (juegos [i].getIsOver ()) {
					overGame.Add (juego);
				}else if (!GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().conFacebook) {
					myGame.Add (juego);
				} else if ((juego.getFirstPlayerTurn () && juego.getP1 ().getId() == myID) || (!juego.getFirstPlayerTurn () && juego.getP2 () != null && juego.getP2().getId() == myID)) {
					myGame.Add (juego); //si es mio adicionarlo
				} else {
					otherGame.Add (juego);
				}
			}

			if (myGame.Count > 0) {
				for (int i = 0; i < myGame.Count; i++) {
					GameObject go = (GameObject)Instantiate (cosa, new Vector3 (0, 0, 0), Quaternion.identity);
					go.transform.SetParent (GO.transform, false);
					Debug.Log("se agrego un juego con indice: " + myGame[i].getPositionTemp()); //es el i original
					// Copied into a fresh local so each listener captures its own index; a lambda
					// capturing the for variable would see the value left after the loop.
					int num = myGame[i].getPositionTemp();
					go.GetComponent<Button>().onClick.AddListener (() => goGame(num));
					go.gameObject.transform.FindChild ("Lbl_Round").GetComponent<Text> ().text = "Round " + myGame[i].getRound ();
					go.gameObject.transform.FindChild ("Lbl_Restan").GetComponent<Text> ().text = checkrestanTime (myGame[i].getTimeSinceLastUpdate ());
					// Lbl_Tu always holds the local player's trophy count and Lbl_Rival the
					// opponent's. The rival name is only set when P2 exists with a non-empty name,
					// so an unmatched game keeps the prefab's default text.
					if (myGame[i].getP1().getId() == myID) {
						go.gameObject.transform.FindChild ("Lbl_Tu").GetComponent<Text> ().text = "" + myGame[i].getTrophiesP1().Count;
						go.gameObject.transform.FindChild ("Lbl_Rival").GetComponent<Text> ().text = "" + myGame[i].getTrophiesP2().Count;
						if (myGame[i].getP2() != null && myGame[i].getP2().getName() != string.Empty)
							go.gameObject.transform.FindChild ("Lbl_Nombre").GetComponent<Text> ().text = myGame[i].getP2().getName();
					} else {
						go.gameObject.transform.FindChild ("Lbl_Tu").GetComponent<Text> ().text = "" + myGame[i].getTrophiesP2().Count;
						go.gameObject.transform.FindChild ("Lbl_Rival").GetComponent<Text> ().text = "" + myGame[i].getTrophiesP1().Count;
						go.gameObject.transform.FindChild ("Lbl_Nombre").GetComponent<Text> ().text = myGame[i].getP1().getName();
					}
				}
			}
			GameObject otherTurnHeader = (GameObject)Instantiate (lbl_ST, new Vector3 (0, 0, 0), Quaternion.identity);
			otherTurnHeader.transform.SetParent (GO.transform, false);

			// These rows get no click listener, so a game waiting on the rival cannot be opened
			// from the list.
			if(otherGame.Count>0){
				for(int i=0;i<otherGame.Count;i++){
					GameObject go = (GameObject)Instantiate(cosa, new Vector3(0, 0, 0), Quaternion.identity);
					go.transform.SetParent(GO.transform, false);

					go.gameObject.transform.FindChild("Lbl_Round").GetComponent<Text>().text = "Round " + otherGame[i].getRound();

					go.gameObject.transform.FindChild ("Lbl_Restan").GetComponent<Text> ().text = checkrestanTime (otherGame[i].getTimeSinceLastUpdate ());
					if (otherGame[i].getP1().getId() == myID) {
						go.gameObject.transform.FindChild ("Lbl_Tu").GetComponent<Text> ().text = "" + otherGame[i].getTrophiesP1().Count;
						go.gameObject.transform.FindChild ("Lbl_Rival").GetComponent<Text> ().text = "" + otherGame[i].getTrophiesP2().Count;
						if (otherGame[i].getP2() != null && otherGame[i].getP2().getName() != string.Empty)
							go.gameObject.transform.FindChild ("Lbl_Nombre").GetComponent<Text> ().text = otherGame[i].getP2().getName();
					} else {
						go.gameObject.transform.FindChild ("Lbl_Tu").GetComponent<Text> ().text = "" + otherGame[i].getTrophiesP2().Count;
						go.gameObject.transform.FindChild ("Lbl_Rival").GetComponent<Text> ().text = "" + otherGame[i].getTrophiesP1().Count;
						go.gameObject.transform.FindChild ("Lbl_Nombre").GetComponent<Text> ().text = otherGame[i].getP1().getName();
					}
				}
			}

			GameObject overHeader = (GameObject)Instantiate (lbl_PT, new Vector3 (0, 0, 0), Quaternion.identity);
			overHeader.transform.SetParent (GO.transform, false);

			// Finished rows show a fixed "Termino." instead of a time left and are not clickable
			// either.
			if(overGame.Count>0){
				for(int i=0;i<overGame.Count;i++){
					GameObject go = (GameObject)Instantiate(cosa, new Vector3(0, 0, 0), Quaternion.identity);
					go.transform.SetParent(GO.transform, false);

					go.gameObject.transform.FindChild("Lbl_Restan").GetComponent<Text>().text = "Termino.";
					go.gameObject.transform.FindChild("Lbl_Round").GetComponent<Text>().text = "Round " + overGame[i].getRound();
					if (overGame[i].getP1().getId() == myID) {
						go.gameObject.transform.FindChild("Lbl_Tu").GetComponent<Text>().text = "" + overGame[i].getTrophiesP1().Count;
						go.gameObject.transform.FindChild("Lbl_Rival").GetComponent<Text>().text = "" + overGame[i].getTrophiesP2().Count;
						if (overGame[i].getP2() != null && overGame[i].getP2().getName() != string.Empty)
							go.gameObject.transform.FindChild("Lbl_Nombre").GetComponent<Text>().text = overGame[i].getP2().getName();
					} else {
						go.gameObject.transform.FindChild("Lbl_Tu").GetComponent<Text>().text = "" + overGame[i].getTrophiesP2().Count;
						go.gameObject.transform.FindChild("Lbl_Rival").GetComponent<Text>().text = "" + overGame[i].getTrophiesP1().Count;
						go.gameObject.transform.FindChild("Lbl_Nombre").GetComponent<Text>().text = overGame[i].getP1().getName();
					}
				}
			}

			// With no lives left, the new-game button is disabled, matching the life check in
			// createAGame.
			if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().life<=0){
				GameObject.Find("Btn_Nueva").GetComponent<Button>().interactable = false;
			}
		}

		GameObject.Find ("Lbl_Coins").GetComponent<Text> ().text = "X " + GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().myMoney;
		GameObject.Find ("Btn_Life").transform.FindChild ("Text").GetComponent<Text> ().text = "X " + GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().life;

		if (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().conFacebook) {
			// testLogout sets this key back to 0.
			PlayerPrefs.SetInt ("playerId", 1);
			setSpritePlayer1 ();
			checkLastLife ();
			checkFriends ();
		}
	}

	/// <summary>
	/// Gives the Facebook avatar to the local player's side of every game. A game whose P1 id
	/// differs from the player's is assumed to have the player as P2.
	/// </summary>
	void setSpritePlayer1(){
		List<Game> juegos = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos;
		int myID = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().playerID;
		for (int i = 0; i < juegos.Count; i++) {
			if(juegos [i].getP1 ().getId () == myID){
				GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos [i].getP1 ().setAvatar (GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().FB_avatar);
			}else{
				GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos [i].getP2 ().setAvatar (GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().FB_avatar);
			}
		}
	}

	void checkLastLife(){
		// Stored as a string of local-time milliseconds; ahora uses the same unit (ticks divided
		// by ticks per millisecond).
		string lastDate = PlayerPrefs.GetString ("lastDate");
		long lastLifeMillis = 0;
		long ahora = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

		// First run: the clock starts now, and CalculateTime is not started on this call.
		if (lastDate == null || lastDate == string.Empty) {
			PlayerPrefs.SetString ("lastDate", "" + ahora);
			return;
		} else {
			lastLifeMillis = long.Parse (lastDate);
			Debug.Log ("ha pasado un total de milisegundos: " + (ahora - lastLifeMillis));
			// One hour is 3,600,000 ms. Lives only refill up to 5, and the PopUp trigger shows the
			// "add life" badge on Btn_Life.
			if (ahora - lastLifeMillis >= 1000 * 60 * 60) { //si han pasado mas de una hora
				Debug.Log ("ha pasado mas de 1 hora.");
				if (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().life < 5) {
                    canAddLife = true;
                    GameObject.Find("Btn_Life").transform.FindChild("Img_AddLife").GetComponent<Animator>().SetTrigger("PopUp");
				}
			}
		}
        // Starts the self-repeating countdown that keeps canAddLife and the Img_NextLife text
        // current.
        CalculateTime();
	}

	public void checkFriends(){
		List<Player> friends = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().amigos;
		// amigosCheckCounter counts calls across scene loads in GlobalVariables.
		int checkFrCounter = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().amigosCheckCounter;
		if (friends == null || friends.Count == 0)
			return;

		// While the counter is below 5, a call only increments it and draws the cached amigosCheck
		// list. From the sixth call on, the friend ids are sent to the server instead.
		if (checkFrCounter < 5) {
			GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().amigosCheckCounter++;
			fillFriends ();
			return;
		}

		// Builds a comma-separated list of Facebook ids, for example "123,456", with spaces
		// removed before sending.
		string forRest = string.Empty;
		for (int i = 0; i < friends.Count; i++) {
			forRest += string.Empty + friends [i].getFaceId ();
			if (i < friends.Count - 1)
				forRest += ",";
		}
		string forRestCheck = forRest.Replace (" ", string.Empty);
		Debug.Log ("se formo la siguiente lista de amigos: " + forRestCheck);
		if (forRest.Length > 1) {
			GameObject.Find ("RestManager").GetComponent<myRestManager> ().checkFriends (forRestCheck);
		}
	}

	public void fillFriends(){
		// Draws the friends from amigosCheck (not amigos) into GridChilo2.
		List<Player> friends = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().amigosCheck;
		GameObject GO = GameObject.Find ("GridChilo2");

		for (int i = 0; i < friends.Count; i++) {
			GameObject go = (GameObject)Instantiate(cosaAmigo, new Vector3(0, 0, 0), Quaternion.identity);
			go.transform.SetParent(GO.transform, false);
			go.transform.FindChild ("Lbl_Nombre").GetComponent<Text> ().text = friends [i].getName ();
			// Copied into a local so each button's lambda keeps its own friend id.
			int num = friends [i].getId ();
			go.GetComponent<Button>().onClick.AddListener (() => createAFriendGame(num));

			if (friends [i].getAvatar () == null) {
				// A missing avatar is fetched from the Graph API's 128x128 square picture.
				string url = "http://graph.facebook.com/" + friends [i].getFaceId () + "/picture?width=128&height=128&type=square";

				WWW www = new WWW (url);
				// Spins on the main thread until the download finishes or 2 s of real time pass,
				// so the frame stalls meanwhile.
				float userListStartTime = Time.realtimeSinceStartup + 2f;
				bool userListTimedOut = false;
				do {
					if (Time.realtimeSinceStartup > userListStartTime) {
						userListTimedOut = true;
						break;
					}
				} while (!www.isDone);

				// On timeout or a download error, the row keeps the prefab's image and nothing is
				// cached.
				if (userListTimedOut) {
					Debug.Log ("tardo mucho en encontrar la imagen...");
				} else if (www.error == null) {
					Texture2D texture = www.texture;
					if (texture != null) {
						// The sprite is stored on the friend in amigosCheck, so later fills reuse
						// it instead of downloading again.
						Sprite result = Sprite.Create (texture, new Rect (0, 0, 128, 128), new Vector2 ());
						GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().amigosCheck [i].setAvatar (result);
						go.transform.FindChild ("Img_Avatar").GetComponent<Image> ().sprite = result;
					}

				}

			} else {
				go.transform.FindChild ("Img_Avatar").GetComponent<Image>().sprite = friends [i].getAvatar ();
			}
		}
	}

	/// <summary>
	/// Options: 0 new game, 1 show friends, 2 hide friends, 3 nothing, -1 go to the "Perfil" scene.
	/// </summary>
	public void goNew(int option){
		if (!changing) {
			changing = true;
			switch (option) {
			case 0:
				createAGame ();
				break;
			case 1:
				showFriends ();
				break;
			case 2:
				hideFriends ();
				break;
			case 3: //no hay implementado
				break;
			case -1:
				GameObject.Find ("FadeMaster").GetComponent<ChangeScene> ().goFuther ("Perfil");
				break;
			default:
				break;
			}
		}
	}

	public void showFriends(){
		// The friends panel is only opened for Facebook sessions with at least one life, since
		// starting a friend game spends one.
		if (!GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().conFacebook) {
			changing = false;
			return;
		}
		int ulife = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().life;
		if (ulife <= 0) {
			changing = false;
			return;
		}
		GameObject panelAmigos = GameObject.Find ("Img_AmigoPrin");
		// The panel is shown or hidden by moving it: (0,0) puts it on screen and hideFriends moves
		// it to x = -1000.
		panelAmigos.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
		changing = false;
	}

	public void hideFriends(){
		GameObject panelAmigos = GameObject.Find ("Img_AmigoPrin");
		panelAmigos.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000,0);
		changing = false;
	}


	/// <summary>
	/// option is the index into juegos recorded by setPositionTemp; finished games are ignored.
	/// </summary>
	public void goGame(int option){
		Debug.Log ("goGame + :" + option);
		if (!GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos[option].getIsOver ()) {
			GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegoActual = option;
			// With no scene name, the fade moves on to the next scene, where juegoActual selects
			// the game.
			GameObject.Find ("FadeMaster").GetComponent<ChangeScene> ().goFuther ();
		}
	}

	/// <summary>
	/// Spends a life and marks that the player has a game. With Facebook the server creates the
	/// game; otherwise a local game is created and opened at once.
	/// </summary>
	public void createAGame(){
		int ulife = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().life;
		if (ulife <= 0) {
			changing = false;
			return;
		}
		GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().tieneJuego = true;
		GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().life--;
		if (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().conFacebook) {
			GameObject.Find ("RestManager").GetComponent<myRestManager> ().createGame ();
		} else {
			Game juego = new Game();
			// The id equals the game's index in juegos, so juegoActual and the id match.
			int index = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables>().juegos.Count;
			juego.setId(index);
			Player jugador = new Player();
			jugador.setId(0);
			jugador.setName("ANONIMO");
			juego.setP1(jugador);
			// 1000 ms of age makes the list show "restan 47 horas" for this game.
			juego.setTimeSinceLastUpdate(1000);
			GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().juegos.Add(juego);
			GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().juegoActual = index;
			GameObject.Find ("FadeMaster").GetComponent<ChangeScene> ().goFuther ();
		}
	}

	/// <summary>
	/// Life is not checked here; the buttons that call this sit in the panel that showFriends only
	/// moves on screen when life is above 0.
	/// </summary>
	public void createAFriendGame(int idAmigo){
		int myID = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().playerID;
		GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().tieneJuego = true;
		GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().life--;
		GameObject.Find ("RestManager").GetComponent<myRestManager> ().createFriendGame (myID, idAmigo);
	}



	/// <summary>
	/// Opens the Facebook request dialog. In the callback, coins are granted for the recipients
	/// unless an invite was rewarded in the last 24 hours.
	/// </summary>
	public void testInvite(){
		if (!GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().conFacebook)
			return;
		FacebookDelegate<IAppRequestResult> callback = delegate (IAppRequestResult result) {
			if (result.Error != null) {
				Debug.Log ("ScenePrincipal - testInvite :ERROR: " + result.Error);
				return;
			}
			// The cooldown is checked after the dialog closes, so the dialog still opens during it
			// but no coins are given.
			if(!canInvite()){
				Debug.Log ("ScenePrincipal - testInvite : ya invito a gente.");
				return;
			}
			Debug.Log ("ScenePrincipal - testInvite : " + result.RawResult);
			var dict = JSON.Parse (result.RawResult);
			// The "to" field of the raw result holds the recipient ids as a comma-separated
			// string.
			string lista = dict["to"];
			string[] recipients = string.IsNullOrEmpty(lista) ? new string[0] : lista.Split(',');
			int myID = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().playerID;
			if(recipients.Length>0){
				Debug.Log ("ScenePrincipal - testInvite : " + recipients.Length);
				int coinsToEarn = 0;
				// One coin per recipient, capped at 10: 3 recipients give 3 coins, 14 give 10.
				if(recipients.Length>=10){
					coinsToEarn = 10;
				}else{
					coinsToEarn = recipients.Length;
				}
				GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().myMoney += coinsToEarn;
				// The local total and the server are both credited before the cooldown timestamp
				// is stored.
				GameObject.Find ("RestManager").GetComponent<myRestManager> ().addCoins (myID, coinsToEarn);
				GameObject.Find ("Lbl_Coins").GetComponent<Text> ().text = "X  " + GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().myMoney;
				long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
				PlayerPrefs.SetString("lastInvite",""+now);
			}else{
				Debug.Log ("ScenePrincipal - testInvite : Vacio");
			}
		};
		FB.AppRequest ("Invitacion.", null, null, null, null, String.Empty, String.Empty, callback);
	}

	/// <summary>
	/// True when no invite was ever rewarded, or when more than 86,400,000 ms (24 hours) have
	/// passed since the last one.
	/// </summary>
	bool canInvite(){
		string lastInvite = PlayerPrefs.GetString ("lastInvite");
		long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		long lastInviteMillis = 0;
		if(lastInvite.Length>0){
			lastInviteMillis = long.Parse (lastInvite);
		}else{
			return true;
		}
		long res = now - lastInviteMillis;
		if (res > 86400000) { //24horas
			return true;
		}
		return false;
	}

	public void moreMoney(){
		// Adds 50 coins only while the total is below 1998, so the highest reachable total is
		// 2047.
		if (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().myMoney < 1998) {
			GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().myMoney += 50;
			GameObject.Find ("Lbl_Coins").GetComponent<Text> ().text = "X  " + GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().myMoney;
		}
	}

	/// <summary>
	/// Clears the stored login keys and game state, then returns to the "Intro" scene.
	/// </summary>
	public void testLogout(){
		PlayerPrefs.SetString ("playerFacebookId", string.Empty);
		PlayerPrefs.SetInt ("playerId", 0);
		GameObject.Find ("GlobalManager").GetComponent<GlobalVariables>().resetGame();
		GameObject.Find ("FadeMaster").GetComponent<ChangeScene> ().goFuther ("Intro");
	}

	public void addLife(){
		// The flag is cleared first so a second tap cannot grant another life.
		if (canAddLife) {
            canAddLife = false;
			GameObject.Find ("RestManager").GetComponent<myRestManager> ().addLife (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables>().playerID, 1);
			GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().life++;
			GameObject.Find ("Btn_Life").transform.FindChild ("Text").GetComponent<Text> ().text = "X " + GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().life;
            
            GameObject.Find("Btn_Life").transform.FindChild ("Img_AddLife").GetComponent<Animator>().SetTrigger("PopDown");
			long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			// Restarting "lastDate" at now means the next life needs another full hour.
			PlayerPrefs.SetString ("lastDate", "" + now);
		} else if (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().life < 5) {
            showWaitTime();
		}
	}

    /// <summary>
    /// Slides Img_NextLife on screen for 3.3 seconds, then hideWaitTime moves it to x = 1100.
    /// </summary>
    public void showWaitTime(){
        GameObject.Find("Img_NextLife").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        Invoke("hideWaitTime", 3.3f);
    }

    public void hideWaitTime(){
        GameObject.Find("Img_NextLife").GetComponent<RectTransform>().anchoredPosition = new Vector2(1100, 0);
    }

    /// <summary>
    /// Re-reads "lastDate" on every call. After the hour has passed it only re-arms the add-life
    /// badge and checks again every 5 s; before that it redraws the countdown every second.
    /// </summary>
    public void CalculateTime(){
        long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        // checkLastLife stores this key before the first call, so it holds a number here.
        long lastLife = long.Parse(PlayerPrefs.GetString("lastDate"));
        long resLastTime = now - lastLife;
        if (resLastTime > 1000 * 60 * 60){
            if (!canAddLife && GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().life < 5) {
                canAddLife = true;
                GameObject.Find("Btn_Life").transform.FindChild("Img_AddLife").GetComponent<Animator>().SetTrigger("PopUp");
            }
            Invoke("CalculateTime", 5.0f);
            return;
        }
        // Below the one-hour mark the whole hours are always 0, so the text counts 59:59 down to
        // 00:00. For example, 1,215,500 ms elapsed gives 20 minutes and 15 seconds, shown as
        // "00:39:44".
        int horas = 0;
        int minutos = 0;
        int segundos = 0;

        while (resLastTime > 1000 * 60 * 60){
            horas++;
            resLastTime -= 1000 * 60 * 60;
        }
        while (resLastTime > 1000 * 60){
            minutos++;
            resLastTime -= 1000 * 60;
        }
        while (resLastTime > 1000){
            segundos++;
            resLastTime -= 1000;
        }
        string re = "0"+(0 - horas) + ":"+
                    (59 - minutos < 10 ? "0" + (59 - minutos):""+ (59 - minutos))+":" +
                    (59 - segundos < 10 ? "0" + (59 - segundos):""+(59 - segundos));
        GameObject.Find("Img_NextLife").transform.FindChild("Text").GetComponent<Text>().text = re;
        Invoke("CalculateTime", 1.0f);
	}

	public void refresh(){
		// Only Facebook sessions have server games to reload.
		if (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().conFacebook) {
			GameObject.Find ("RestManager").GetComponent<myRestManager> ().getGames (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().playerID,1);
		}
	}

	/// <summary>
	/// Shows the pending advertising type in Lbl_Ads, then sets it to -1.
	/// </summary>
	private void checkAds(){
		int currentAds = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().typeOfAdvertising;
		GameObject lblAds = GameObject.Find ("Lbl_Ads");
		lblAds.GetComponent<Text>().text = "" + currentAds;
		GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().typeOfAdvertising = -1;
	}

	public void enableNotifications(){
		string idOneSignal = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().OneSignalId;
		int idUser = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().playerID;
		// Only sent for Facebook sessions and when the OneSignal id is longer than 5 characters.
		if (idOneSignal.Length > 5 && GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().conFacebook) { //si lo encontro que procese.
			GameObject.Find ("RestManager").GetComponent<myRestManager> ().enableNotifications(idUser, idOneSignal);
		}
	}

	public void checkUpdates(){
		// The flag is cleared before refresh runs, so each reload request triggers only one
		// refresh.
		if (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().needReload) {
			GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().needReload = false;
			refresh();
		}
	}

    // Update is called once per frame
    void Update()
    {
    }
}
