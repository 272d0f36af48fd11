/*
 * Holds a player's id, name, Facebook id, push id and avatar, each set and read as given with no
 * checks. Host.Login fills only the Facebook id and name, leaving id 0 and the others null.
 */
using UnityEngine;

public class Player {
	private int id;
	private string name;
	private string faceId;
	private string oneSignalId;
	private Sprite avatar;

	public void setId(int newId){
		this.id = newId;
	}

	public void setName(string newName){
		this.name = newName;
	}

	public void setFaceId(string faceId){
		this.faceId = faceId;
	}

	public void setOneSignalId(string oneSignalId){
		this.oneSignalId = oneSignalId;
	}

	public void setAvatar(Sprite avatar){
		this.avatar = avatar;
	}

	public int getId(){
		return this.id;
	}

	public string getName(){
		return this.name;
	}

	public string getFaceId(){
		return this.faceId;
	}

	public string getOneSignalId(){
		return this.oneSignalId;
	}

	public Sprite getAvatar(){
		return this.avatar;
	}
}
