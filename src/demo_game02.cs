/*
 * Plays one quiz question of the current game, using laQuestionChida and juegos[juegoActual] from
 * GlobalVariables. Start shows the question, its answers and the power-up prices, then starts a
 * one-second countdown. A tap, or a timeout passed as -1, goes through validateOption. That method
 * animates the result with pintarRespuesta and records it with setValues, which updates goals,
 * turn and round. When offline, setValues also adds random opponent trophies; when signed in, it
 * reports the answer to the server. goFuther later picks the next scene from wasCorrect and
 * loseGame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class demo_game02 : MonoBehaviour {
	
	private GameObject question;
	private GameObject option1; 
	private GameObject option2; 
	private GameObject option3; 
	private GameObject option4;
	private List<GameObject> options;
	private List<GameObject> items;
	/// <summary>
	/// Set by the second-chance power-up and spent by the second tap in validateOption.
	/// </summary>
	private bool secondChance;
	public Color rojo;
	public Color verde;
	public Color disabledC;
	public Sprite good;
	public Sprite bad;
	public Sprite correct;
	public Sprite incorrect;
	public GameObject answerCosa;
	private GameObject optionContinue;
	/// <summary>
	/// Becomes true on the first answer call; it blocks power-ups and any further answers.
	/// </summary>
	private bool alreadyChose;
	private bool wasCorrect;
	private bool chooseItem;
	public AudioClip gol;
	public AudioClip gol2;
	public AudioClip gol3;

	/// <summary>
	/// Power-up prices indexed like chooseItems' options 0 to 3. price1 applies below 3 goals and
	/// price2 from 3 goals on.
	/// </summary>
	private int[] price1 = {2, 7, 4, 2};
	private int[] price2 = {3, 10, 6, 3};

	public Sprite lbl_Esp;
	public Sprite lbl_Eng;
		
	public bool ableToCountdown = true;
	/// <summary>
	/// Seconds left to answer; countdown lowers it, and the time power-up adds 30.
	/// </summary>
	public int counter = 25;

	/// <summary>
	/// Set only on the offline path, when the simulated opponent holds six trophies; it sends
	/// goFuther to the Lose scene.
	/// </summary>
	private bool loseGame;
	/// <summary>
	/// Set by activateGO; when signed in, goFuther waits for it.
	/// </summary>
	private bool canGO;
	/// <summary>
	/// Index of the next answer button that moveAnswers sends out.
	/// </summary>
	private int movement;

	// Use this for initialization
	void Start () {

		//Show banner ad
		if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().bannerView != null)
			GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().bannerView.Show();
		
		question = GameObject.Find("txt_question");
		option1 = GameObject.Find("btn_op1");
		option2 = GameObject.Find("btn_op2");
		option3 = GameObject.Find("btn_op3");
		option4 = GameObject.Find("btn_op4");
		optionContinue = GameObject.Find("btn_continue");
		initialList ();
		definedQuestion ();
		setPrices();
		Invoke("countdown",1);
		GameObject.Find("Lbl_Coins").GetComponent<Text>().text = "X  " + GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney;
	}

	void Update () {
	 
	}

	/// <summary>
	/// Needs at least four answers, which are shown as 1- to 4-. anotherQuestion also calls it, so
	/// each call rewrites the texts and plays a goal sound.
	/// </summary>
	private void definedQuestion()
	{
		Question pregunta = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().laQuestionChida;
	
		question.GetComponent<Text>().text = pregunta.getDescription();
		option1.transform.FindChild("Text").GetComponent<Text>().text = "1- "	+	pregunta.getAnswers()[0].getDescription();
		option2.transform.FindChild("Text").GetComponent<Text>().text = "2- "	+	pregunta.getAnswers()[1].getDescription();
		option3.transform.FindChild("Text").GetComponent<Text>().text = "3- "	+	pregunta.getAnswers()[2].getDescription();
		option4.transform.FindChild("Text").GetComponent<Text>().text = "4- "	+	pregunta.getAnswers()[3].getDescription();
		// Categories are 1-based, so category 3 shows categorias[2].
		GameObject.Find("Lbl_Title").GetComponent<Text>().text =  ""	+GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().categorias[ GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().laQuestionChida.getCategory() - 1];
		playSound ();
	}

	private void setPrices()
	{
		for(int i = 0; i < price1.Length; i++)
		{
			GameObject.Find("btn_item" + (1 + i)).transform.FindChild("Lbl_Price").GetComponent<Text>().text = "" + getPrice(i);
		}
	}


	//0 es correcta, 1 es la que destruyo, 2 se la jugo, 3 la equivocada
	public void validateOption(int position)
	{
		// Without a second chance, only the first call counts and later calls return at once.
		bool timedOut = false;
		if(alreadyChose && !secondChance)
		{
			return;	
		}
		if(alreadyChose && secondChance)
		{
			secondChance = false;
		}
		alreadyChose = true;
		wasCorrect = true;
		Question pregunta = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().laQuestionChida;
		if(position == -1)
		{
			wasCorrect = false;
			timedOut = true;
		}
		// wasCorrect stays true only when the tapped index is a correct answer.
		for(int i= 0; i < 4; i++)
		{
			if(!pregunta.getAnswers()[i].getIsCorrect())
			{
				if(position == i && position > -1)
				{
					wasCorrect = false;
				}
			}
		}
		// With a second chance available, a wrong tap only flashes that button and returns.
		// Because alreadyChose is now true, the next tap spends the second chance in the branch
		// above.
		if(!wasCorrect && secondChance && !timedOut)
		{
			options[position].GetComponent<Animator> ().SetTrigger("Bad");
			return;
		}
		else
		{
			pintarRespuesta(pregunta, position, wasCorrect);
			setValues(wasCorrect);
		}
	}


	/// <summary>
	/// Every correct answer gets Good, and only a tapped wrong answer gets Bad, so a timeout
	/// highlights the correct answer alone.
	/// </summary>
	private void pintarRespuesta(Question pregunta, int position, bool wasCorrect)
	{
		for(int i = 0; i < 4; i++)
		{
			if(pregunta.getAnswers()[i].getIsCorrect())
			{
				options[i].GetComponent<Animator> ().SetTrigger("Good");
			}
			else
			{
				if(position == i && position > -1)
				{
					options[i].GetComponent<Animator> ().SetTrigger("Bad");
				}
			}
		}

		GameObject answerMark = (GameObject)Instantiate(answerCosa,new Vector3 (0,2.65f,0), default(Quaternion));
		if(wasCorrect)
		{
			answerMark.transform.GetComponent<SpriteRenderer>().sprite = correct;
		}
		else
		{
			answerMark.transform.GetComponent<SpriteRenderer>().sprite = incorrect;
		}

	}

	/// <summary>
	/// Stops the countdown, schedules moveAnswers and updates the shared Game. estatus is sent as 1
	/// for a correct answer and 0 otherwise.
	/// </summary>
	private void setValues(bool wasCorrect)
	{
		ableToCountdown = false;
		int juegoActual = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().juegoActual;

		GameObject.Find("Lbl_Time").GetComponent<Text>().text = "";

		int questionID = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().laQuestionChida.getId();
		int gameID = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().juegos[juegoActual].getId();
		int estatus = 0; 
		if(wasCorrect)
		{
			estatus = 1;
		}
		int playerID = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().playerID;
		// These IDs and the round are read before the game changes below, so the report carries
		// the round in which the question was answered.
		int round = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().juegos[juegoActual].getRound();

		Invoke ("moveAnswers", 1.6f);

		// aqui se define la parte de guardar la session
		if(wasCorrect)
		{
			// Goals rise by one per correct answer, up to 4, and stay at 4 after that.
			if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().juegos[juegoActual].getGoles() != 4)
			{
				GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().juegos[juegoActual].addGoles(1);
			}
		}
		else
		{
			GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().juegos[juegoActual].setGoles(0);
			Game game = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().juegos [juegoActual];
		

			// Signed in, a miss passes the turn, and the round advances only when the turn returns
			// to the first player.
			if (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().conFacebook) {
				if (game.getFirstPlayerTurn ()) {
					GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos [juegoActual].setFirstPlayerTurn (false);
				} else {
					GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos [juegoActual].setFirstPlayerTurn (true);
					GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos [juegoActual].addRound (1);
				}
			} else {
				// Offline, the round advances and the simulated opponent gains 0 to 3 new trophies
				// numbered 1 to 6, skipping numbers it already holds.
				GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos [juegoActual].addRound (1);
				int maxInsert = randomEnemyRounds ();

				if (maxInsert > 0) {
					int contador = 0;
					while (contador < maxInsert) {
						int randomInt = getRandomNumber(6) + 1;
						Debug.Log ("random a insertar: " + randomInt);
						if (!GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos [juegoActual].getTrophiesP2 ().Contains (randomInt)) {
							GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos [juegoActual].getTrophiesP2 ().Add (randomInt);
							contador++;
							Debug.Log ("se insertato el : " + randomInt);
						}
						//verificacion para la derrota. 
						if (GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos [juegoActual].getTrophiesP2 ().Count >= 6) {
							// Six distinct trophies means every number from 1 to 6 is held.
							// Setting contador to 6 ends the loop even if fewer trophies were
							// inserted this time.
							contador = 6;
							loseGame = true;
							GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().juegos [juegoActual].setIsOver (true);
						}
					}
				}
			}
			//aqui va el anuncios
			if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().interstitial.IsLoaded())
			{
				GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().interstitial.Show();
			}
		}

		if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().conFacebook)
		{
			GameObject.Find ("RestManager").GetComponent<myRestManager> ().createGameAnswer (questionID, gameID, estatus, playerID, round,loseGame); 
		}


	}


	private void initialList(){
		options = new List<GameObject> ();
		options.Add (option1);
		options.Add (option2);
		options.Add (option3);
		options.Add (option4);
		GameObject btn_item1 = GameObject.Find ("btn_item1");
		GameObject btn_item2 = GameObject.Find ("btn_item2");
		GameObject btn_item3 = GameObject.Find ("btn_item3");
		GameObject btn_item4 = GameObject.Find ("btn_item4");
		items = new List<GameObject> ();
		items.Add (btn_item1);
		items.Add (btn_item2);
		items.Add (btn_item3);
		items.Add (btn_item4);
	}


	public void activateGO()
	{
		canGO = true;
	}

	// esta es la validacion para si vas a la siguiente pregunta
	public void goFuther()
	{
		// Offline it leaves at once; signed in, it checks again every 0.2 s until activateGO sets
		// canGO. A correct answer uses ChangeScene's default next scene. A miss goes to "Lose"
		// when loseGame is set, and to "Principal" otherwise.
		if(canGO || !GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().conFacebook){
			if (wasCorrect) {
				GameObject.Find ("FadeMaster").GetComponent<ChangeScene> ().goFuther ();
			} else {
				if (loseGame) {
					GameObject.Find ("FadeMaster").GetComponent<ChangeScene> ().goFuther ("Lose");
				} else {
					GameObject.Find ("FadeMaster").GetComponent<ChangeScene> ().goFuther ("Principal");
				}
			}
			return;
		}
		else
		{
			Invoke("goFuther",0.2f);
		}
	}

	// Animacion de los botones de respuesta para esconderse
	private void moveAnswers()
	{
		// The first call comes 1.6 s after setValues. Each call sends one answer button its Exit
		// trigger and schedules the next call 0.2 s later. The buttons therefore leave at 1.6,
		// 1.8, 2.0 and 2.2 s, and the continue button enters at 2.4 s.
		if (movement < 4) {
			options [movement].GetComponent<Animator> ().SetTrigger ("Exit");
			movement++;
			Invoke ("moveAnswers", 0.2f);
		} else {
			optionContinue.GetComponent<Animator> ().SetTrigger ("Enter");
		}
	}


	//regresa el numero de juegos que insertaran en el segundo jugador, este numero se determina segun probabilidades
	private int randomEnemyRounds()
	{
		// Random.Range with int bounds yields 1 to 999. Of those values, 450 give 0 trophies, 300
		// give 1, 175 give 2 and 74 give 3.
		int random = Random.Range(1, 1000);
		int randomOutput = 0;
		if(random <= 450)
		{
			randomOutput = 0;
		}
		if(random > 450 && random <= 750)
		{
			randomOutput = 1;
		}
		if(random > 750 && random <= 925)
		{
			randomOutput = 2;
		}
		if(random > 925)
		{
			randomOutput = 3;
		}
		return randomOutput;
	}



	private void countdown()
	{
		// Each tick schedules the next one second later. From 25 the label reads 24 after the
		// first tick, and the tick that brings counter to 0 submits a timeout. setValues clears
		// ableToCountdown, so a pending tick stops the chain once an answer is recorded.
		if(ableToCountdown)
		{
			counter--;
			if(counter > 0)
			{
				GameObject.Find("Lbl_Time").GetComponent<Text>().text = ""+counter;
				Invoke("countdown", 1);
			}
			else
			{
				validateOption(-1);
			}
		}
	}


	/// <summary>
	/// Changes only the question text and the language badge; the answer texts stay as set. Option
	/// 2 changes nothing.
	/// </summary>
	public void changeLenguage(int option)
	{
		Question pregunta = GameObject.Find ("GlobalManager").GetComponent<GlobalVariables> ().laQuestionChida;

		switch (option) {
		case 0: 
			question.GetComponent<Text> ().text = pregunta.getDescription ();
			GameObject.Find("Img_Cuadro2").GetComponent<Image>().sprite = lbl_Esp;
			break;
		case 1:
			question.GetComponent<Text> ().text = pregunta.getDescriptionEng ();
			GameObject.Find("Img_Cuadro2").GetComponent<Image>().sprite = lbl_Eng;
			break;
		case 2:
			break;
		}
	}

	//0 Tiempo, 1 Exploson, 2 Otra oportunidad, 3 otra pregunta
	public void chooseItems(int option)
	{
		// The money check comes first. The effect is then applied before getPrice(option) is
		// charged, and the charge is also sent to the server when signed in.
		if(!ableToItem(option))
		{
			return;
		}
		// Only one item per question, and none once it is answered. All item buttons are greyed
		// once one is bought.
		if(chooseItem || alreadyChose)
		{
			return;
		}
		chooseItem = true;
		for(int i = 0; i < items.Count; i++)
		{
			items[i].transform.FindChild("Img_Icon").GetComponent<Image>().color = disabledC;
			items[i].transform.FindChild("Img_Coin").GetComponent<Image>().color = disabledC;
			items[i].transform.FindChild("Lbl_Price").GetComponent<Text>().color = disabledC;
			items[i].transform.FindChild("Lbl_Info").GetComponent<Text>().color = disabledC;
		}
		switch(option)
		{
		case 0:
			//aqui iria el avion que te da 30 segundos mas
			counter = counter + 30;
			break;
		case 1:
			//aqui iria la explosion que destruye 2 respuestas falsas
			explodeQuestion();
			break;
		case 2:
			//aqui iria la opcion de 2 oportunidad si te equivocas
			secondChance = true;
			break;
		case 3:
			//aqui iria la de ha variar la pregunta
			anotherQuestion();
			break;
		case -1:
			break;
		}
		if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().conFacebook)
		{
			GameObject.Find("RestManager").GetComponent<myRestManager>().useCoins(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().playerID , this.getPrice(option));
		}

		GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney -= this.getPrice(option);
		GameObject.Find("Lbl_Coins").GetComponent<Text>().text = "X  " + GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney;
	}

	// Valida si tienes suficiento dinero para comprar el item
	private bool ableToItem(int option)
	{
		// Money must exceed the price strictly, so a player with 2 coins is refused a 2-coin item.
		if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney > this.getPrice(option))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	// Regresa el precio que se va a cobrar
	public int getPrice(int position)
	{
		int price = 0;
		// For example, item 1 costs 7 below 3 goals and 10 from 3 goals on.
		if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().juegos[GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().juegoActual].getGoles() < 3)
		{
			price = price1[position]; 
		}
		else
		{
			price = price2[position]; 
		}
		return price;
	}

	/// <summary>
	/// Takes the last correct index, then draws random indices until two distinct wrong ones are
	/// marked Bad; saved holds the first so it is not marked twice. Example: with correct answer 2,
	/// draws of 2, 0, 0 and 3 mark 0 and then 3.
	/// </summary>
	public void explodeQuestion()
	{
		Question pregunta = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().laQuestionChida;
		int correcta = 0;
		for(int i= 0; i < 4; i++)
		{
			if(pregunta.getAnswers()[i].getIsCorrect())
			{
				correcta = i;
			}
		}
		Debug.Log("Respuesta Correcta: " + correcta);
		int contador = 0;

		int saved = -1;
		while(contador < 2)
		{
			int index = getRandomNumber(4);
			Debug.Log("Random Salio: " +  index);
			if(correcta != index)
			{
				if(saved >= 0)
				{
					if(saved != index)
					{
						options[index].GetComponent<Animator>().SetTrigger("Bad");
						contador++;
					}
				}
				else
				{
					saved = index;
					options[index].GetComponent<Animator>().SetTrigger("Bad");
					contador++;
				}
			}
		}
	}

	//funcion para regresar un numero random mas equitativo
	public int getRandomNumber(int maxRandom)
	{
		// Random.Range excludes its upper int bound, so the draw runs from 0 to 100*maxRandom - 2.
		// Subtracting maxRandom until the value falls below it leaves the remainder. For example,
		// with maxRandom 4 a draw of 398 becomes 2.
		int value = 100 * maxRandom;
		value = value - 1;
		int temp = Random.Range(0, value);
		while(!(temp < maxRandom))
		{
			temp -= maxRandom;
		}
		return temp;
	}
	//cambia a la otra pregunta
	public void anotherQuestion()
	{
		// Replaces the question with laQuestionChida2 and redraws it, while the countdown keeps
		// running.
		GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().laQuestionChida = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().laQuestionChida2;
		definedQuestion();
	}
	
	public void test()
	{
		// Schedules itself again every second, so once started it keeps logging a draw each
		// second.
		Debug.Log("salio: " + getRandomNumber (4));
		Invoke ("test", 1);
	}

	public void playSound()
	{
		int clip = getRandomNumber(3);
		switch (clip) {
		case 0: 
			AudioSource.PlayClipAtPoint(gol, Camera.main.transform.position,0.8f);
			break;
		case 1: 
			AudioSource.PlayClipAtPoint(gol2, Camera.main.transform.position,0.8f);
			break;
		case 2: 
			AudioSource.PlayClipAtPoint(gol3, Camera.main.transform.position,0.8f);
			break;
		}
	}


}
