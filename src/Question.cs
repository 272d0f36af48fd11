/*
 * Holds one question: its id, Spanish and English texts, a category number and its answers, each
 * set and read as given with no checks.
 */
using System.Collections.Generic;

/// <summary>
/// A question of one category (1-6), in Spanish and English, with its four answers.
/// </summary>
public class Question {
	private int id;
	private string description;
	private string descriptionEng;
	private int category;
	/// <summary>
	/// setAnswers keeps the list it is given rather than a copy, so later changes to that list show
	/// through getAnswers.
	/// </summary>
	private List<Answer> answers;

	public void setId(int newId){
		this.id = newId;
	}

	public void setDescription(string newDescription){
		this.description = newDescription;
	}

	public void setDescriptionEng(string newDescription){
		this.descriptionEng = newDescription;
	}

	public void setCategory(int category){
		this.category = category;
	}

	public void setAnswers(List<Answer> answers){
		this.answers = answers;
	}

	public int getId(){
		return this.id;
	}

	public string getDescription(){
		return this.description;
	}

	public string getDescriptionEng(){
		return this.descriptionEng;
	}

	public int getCategory(){
		return this.category;
	}

	public List<Answer> getAnswers(){
		return this.answers;
	}
}
