/*
 * Runs the shop screen from the values in the GlobalManager's GlobalVariables. Coin packs (items
 * 0, 1 and 4) are requested from SoomlaManager only when the player is signed in with Facebook.
 * Life packs (items 2 and 3) are checked by validateLife, which opens either the confirmation
 * panel popup1 or the message panel popup2. Lives are added and coins deducted only when answer is
 * later called with a nonzero value. optionSelected and message carry that pending choice between
 * calls and are reset after each answer.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;
using UnityEngine.UI;

	public class Shop : MonoBehaviour {

		public Sprite item1;
		public Sprite item2;
		public Sprite item3;
		public Sprite item4;

	
		/// <summary>
		/// Both panels are found by name in Start and must exist before any popup method runs.
		/// </summary>
		private GameObject popup1;
		private GameObject popup2;

		/// <summary>
		/// The shop item chosen in openPopUp, where -1 means none; answer reads it to decide which
		/// life pack to charge.
		/// </summary>
		private int optionSelected = -1;
		/// <summary>
		/// Text for popup2, written by validateCoin and validateLife, read by showPopUp and cleared
		/// after each answer.
		/// </summary>
		private string message = string.Empty;
				
		// Use this for initialization
		void Start () {
			popup1 = GameObject.Find("PopUp");
			popup2 = GameObject.Find("PopUp2");
	
			onLoad();

		}

		
		// Update is called once per frame
		void Update () {
	
		}

		/// <summary>
		/// Pads short coin counts with spaces so the digits line up. For 50 coins the first two
		/// branches add 3 plus 2 spaces after "X ". For 5 coins all three branches add 7 spaces,
		/// and 1000 or more adds none.
		/// </summary>
		public void onLoad(){
			int coins = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney;
			string cadena = "X ";	

			if(coins < 1000){
				cadena = cadena + "   ";
			}
			if(coins < 100){
				cadena = cadena + "  ";
			}
			if(coins < 10){
				cadena = cadena + "  ";
			}
			cadena = cadena + coins;
			GameObject.Find("Header").transform.FindChild("Txt_Coins").GetComponent<Text>().text = cadena;
			GameObject.Find("Header").transform.FindChild("Txt_Life").GetComponent<Text>().text = "X " + GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().life;
		}

		/// <summary>
		/// For life packs, a passing check opens popup1 (0) and a failing one opens popup2 (1),
		/// with the reason in message.
		/// </summary>
		public void openPopUp(int item)
		{
			optionSelected = item;
			switch(item)
			{ 

			case 0:
				validateCoin(100);
				break;

			case 1:
				validateCoin(500);
				break;

			case 2:
				showPopUp(validateLife(1) ? 0 : 1,true);
				break;
			case 3:
				showPopUp(validateLife(5) ? 0 : 1,true);
				break;
			case 4:
				validateCoin(1000);
				break;

			}
		}

		/// <summary>
		/// Only 100, 500 and 1000 lead to a request, and any other amount does nothing. Without the
		/// Facebook flag, popup2 is shown instead of a purchase.
		/// </summary>
		private void validateCoin(int coins)
		{
			GameObject soomla = GameObject.Find ("SoomlaCosa");
			if(coins == 100)
			{
				if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().conFacebook)
				{
					soomla.GetComponent<SoomlaManager> ().coin100();
				}
				else
				{
					message = "Se requiere iniciar con Facebook para utilizar esta opcion.";
					showPopUp(1, true);
				}
			}
			if(coins == 500)
			{
				if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().conFacebook)
				{
					soomla.GetComponent<SoomlaManager> ().coin500();
				}
				else
				{
					message = "Se requiere iniciar con Facebook para utilizar esta opcion.";
					showPopUp(1, true);
				}
			}
			if(coins == 1000)
			{
				if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().conFacebook)
				{
					soomla.GetComponent<SoomlaManager> ().coin1000();
				}
				else
				{
					message = "Se requiere iniciar con Facebook para utilizar esta opcion.";
					showPopUp(1, true);
				}
			}
		}


		/// <summary>
		/// Checks the 99-life cap first, then the cost: 5 coins for 1 life, 20 coins for 5 lives.
		/// It deducts nothing itself. On success it sets popup1's picture and clears message.
		/// </summary>
		private bool validateLife(int life)
		{
			int lifes = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().life;
			int coins = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney;

			// Example: 97 lives plus a 5-life pack is 102, so the pack is refused.
			if(lifes + life > 99)
			{
				Debug.Log("Shop - Tienes demasiadas vidas.");
				message = "Tienes demasiadas vidas.";
				return false;
			}

			if(life == 1 && coins < 5)
			{
				Debug.Log("Shop - No te alcanzan las monedas.");
				message = "No tienes las monedas necesarias. Necesitas " + (5 - coins) + " monedas mas.";
				return false;
			}

			if(life == 5 && coins < 20)
			{
				Debug.Log("Shop - No te alcanzan las monedas.");
				message = "No tienes las monedas necesarias. Necesitas " + (20 - coins) + " monedas mas.";
				return false;
			}

			if(life == 1)
			{
				popup1.transform.FindChild("Img_item").GetComponent<Image>().sprite = item3;
			}
			else
			{
				popup1.transform.FindChild("Img_item").GetComponent<Image>().sprite = item4;
			}
			message = string.Empty;
			return true;
		}


		private void showPopUp(int popup, bool show)
		{
			if(show)
			{
				if(popup == 0)
				{
					popup1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
				}
				if(popup == 1)
				{
					// A message of five characters or fewer, such as the empty one left after a
					// successful check, falls back to a placeholder header.
					if(message.Length > 5)
					{
						popup2.transform.FindChild("Lbl_PopHeader").GetComponent<Text>().text = message;
					}
					else
					{
						popup2.transform.FindChild("Lbl_PopHeader").GetComponent<Text>().text = "proximamente";
					}

					popup2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);

				}
			}
			else
			{
				// Hiding ignores popup and moves both panels off screen, popup1 to the right and
				// popup2 to the left.
				popup1.GetComponent<RectTransform>().anchoredPosition = new Vector2(1100,0);
				popup2.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1100,0);
			}
		}


		/// <summary>
		/// A value of 0 cancels and forgets the pending choice. Any other value confirms it: 1 life
		/// for 5 coins, or 5 lives for 20 coins. The change is applied locally and, when signed in,
		/// also reported through myRestManager.
		/// </summary>
		public void answer(int value)
		{
			if(value == 0)
			{
				showPopUp(0, false);
				optionSelected = -1;
				this.message = string.Empty;
				return;
			}

			int playerID = GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().playerID; 

			if(optionSelected == 2)
			{
				GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().life++;
				GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney -= 5;
				if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().conFacebook)
				{
					GameObject.Find("RestManager").GetComponent<myRestManager> ().buyPack1 (playerID);
				}

			}
			if(optionSelected == 3)
			{
				GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().life+= 5;
				GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().myMoney -= 20;
				if(GameObject.Find("GlobalManager").GetComponent<GlobalVariables>().conFacebook)
				{
					GameObject.Find("RestManager").GetComponent<myRestManager> ().buyPack2 (playerID); 
				}

			}


			this.onLoad();
			this.showPopUp(0, false);
			this.optionSelected = -1;
			this.message = string.Empty;

		}

	}
