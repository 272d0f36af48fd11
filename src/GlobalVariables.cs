using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// On GlobalManager, which lives through every scene: the player's state, the shared ads and the
/// data the scenes hand on to each other. A new player has 5 lives and 20 coins.
/// </summary>
public class GlobalVariables : MonoBehaviour {

	public BannerView bannerView;
	public InterstitialAd interstitial;
	//-1 sin resultado, 0 terminado, 1 saltado, 401 fallo
	public int typeOfAdvertising = -1;
	public bool conFacebook;
	public int gameToWin;
	public int playerID;
	public int life = 5;
	public int myMoney = 20;
	public string OneSignalId = string.Empty;
	public bool needReload;
	public bool tieneJuego;
	public List<Game> juegos = new List<Game> ();
	public int juegoActual;
	public List<Player> amigos = new List<Player> ();
	public List<Player> amigosCheck = new List<Player> ();
	public int amigosCheckCounter;
	public Sprite FB_avatar;
	public string FB_name;
	public string FB_email;
	public Question laQuestionChida;
	public Question laQuestionChida2;
	// La categoria n es categorias[n - 1]
	public string[] categorias = {"Historia", "Geografia", "Ciencia", "Deportes", "Arte", "Entretenimiento"};
	public List<int> gamesRecord;
	public List<Stats> record = new List<Stats> ();
	public List<PlayerLeaderboard> recordWins;

	void Awake () {
		DontDestroyOnLoad (gameObject);
	}

	/// <summary>
	/// Back to a new player's state. The ads and the push id belong to the device and stay.
	/// </summary>
	public void resetGame(){
		typeOfAdvertising = -1;
		conFacebook = false;
		gameToWin = 0;
		playerID = 0;
		life = 5;
		myMoney = 20;
		needReload = false;
		tieneJuego = false;
		juegos = new List<Game> ();
		juegoActual = 0;
		amigos = new List<Player> ();
		amigosCheck = new List<Player> ();
		amigosCheckCounter = 0;
		FB_avatar = null;
		FB_name = null;
		FB_email = null;
		laQuestionChida = null;
		laQuestionChida2 = null;
		gamesRecord = null;
		record = new List<Stats> ();
		recordWins = null;
	}
}
