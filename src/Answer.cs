/*
 * Holds one answer's id, text and correctness flag behind getter and setter methods, and orders
 * answers by id so a list of them can be sorted.
 */
using System;

public class Answer: IComparable<Answer> {
	private int id;
	private string description;
	private bool isCorrect;

	public Answer(){}

	public Answer(int id, string description, bool isCorrect){
		this.id = id;
		this.description = description;
		this.isCorrect = isCorrect;
	}

	public void setId(int newId){
		this.id = newId;
	}

	public void setDescription(string newDescription){
		this.description = newDescription;
	}
	
	public void setIsCorrect(bool isCorrect){
		this.isCorrect = isCorrect;
	}

	public int getId(){
		return this.id;
	}
	
	public string getDescription(){
		return this.description;
	}

	public bool getIsCorrect(){
		return this.isCorrect;
	}

	//PARA PODER REALIZAR EL SORT POR ID
	public int CompareTo(Answer other){
	
		// A null other counts as smaller, so it sorts first.
		if (other== null) {
			return 1;
		}
		
		// Ids 3 and 5 give -2, so lower ids come first.
		return this.id - other.id;
	}
}
