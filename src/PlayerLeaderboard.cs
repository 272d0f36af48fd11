/// <summary>
/// A row of the leaderboard: the player, the games won (JG) and the place.
/// </summary>
public class PlayerLeaderboard {
	private int id;
	private string name;
	private int JG;
	private int rank;

	public void setId(int newId){
		this.id = newId;
	}

	public void setName(string newName){
		this.name = newName;
	}

	public void setJG(int JG){
		this.JG = JG;
	}

	public void setRank(int rank){
		this.rank = rank;
	}

	public string getName(){
		return this.name;
	}

	public int getJG(){
		return this.JG;
	}

	public int getRank(){
		return this.rank;
	}
}
