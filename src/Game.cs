/*
 * Keeps one match's state as the client sees it, behind plain setters and getters with no checks.
 * The two trophy lists exist from the start and have no setters, so they are filled through the
 * lists their getters return.
 */
using System.Collections.Generic;

/// <summary>
/// A match of two players. A new game is in round 1 with the first player's turn. Trophies are
/// the category numbers (1-6) each player has won; p2 stays null until a rival joins.
/// </summary>
public class Game {
	private int id;
	private bool isOver;
	private int round = 1;
	private bool firstPlayerTurn = true;
	private Player p1;
	private Player p2;
	private List<int> trophiesP1 = new List<int>();
	private List<int> trophiesP2 = new List<int>();
	private int goles;
	private long timeSinceLastUpdate;
	private int positionTemp;

	public void setId(int newId){
		this.id = newId;
	}

	public void setIsOver(bool isOver){
		this.isOver = isOver;
	}

	public void setRound(int round){
		this.round = round;
	}

	/// <summary>
	/// Adds to the round rather than setting it: round 2 with addRound(1) becomes 3. A negative
	/// count lowers the round, with no bound.
	/// </summary>
	public void addRound(int rounds){
		this.round += rounds;
	}

	public void setFirstPlayerTurn(bool firstPlayerTurn){
		this.firstPlayerTurn = firstPlayerTurn;
	}

	public void setP1(Player p1){
		this.p1 = p1;
	}

	public void setP2(Player p2){
		this.p2 = p2;
	}

	public void setGoles(int goles){
		this.goles = goles;
	}

	/// <summary>
	/// Adds to goles the same way: 3 with addGoles(2) becomes 5.
	/// </summary>
	public void addGoles(int goles){
		this.goles += goles;
	}

	public void setTimeSinceLastUpdate(long time){
		this.timeSinceLastUpdate = time;
	}

	public void setPositionTemp(int position){
		this.positionTemp = position;
	}

	public int getId(){
		return this.id;
	}

	public bool getIsOver(){
		return this.isOver;
	}

	public int getRound(){
		return this.round;
	}

	public bool getFirstPlayerTurn(){
		return this.firstPlayerTurn;
	}

	public Player getP1(){
		return this.p1;
	}

	public Player getP2(){
		return this.p2;
	}

	/// <summary>
	/// Returns the game's own list, not a copy, so adding a category to it adds a trophy to the
	/// game.
	/// </summary>
	public List<int> getTrophiesP1(){
		return this.trophiesP1;
	}

	public List<int> getTrophiesP2(){
		return this.trophiesP2;
	}

	public int getGoles(){
		return this.goles;
	}

	public long getTimeSinceLastUpdate(){
		return this.timeSinceLastUpdate;
	}

	public int getPositionTemp(){
		return this.positionTemp;
	}
}
