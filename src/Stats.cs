/// <summary>
/// A player's answers in one category: how many in all and how many right.
/// </summary>
public class Stats {
	private int category;
	private int total;
	private int correct;

	public void setCategory(int category){
		this.category = category;
	}

	public void setTotal(int total){
		this.total = total;
	}

	public void setCorrect(int correct){
		this.correct = correct;
	}

	public int getCategory(){
		return this.category;
	}

	public int getTotal(){
		return this.total;
	}

	public int getCorrect(){
		return this.correct;
	}
}
