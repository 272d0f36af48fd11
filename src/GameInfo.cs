using UnityEngine;

public class GameInfo : MonoBehaviour {

	public int position;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Sends this button's inspector-set position to ScenePrincipal on Main Camera.
	/// </summary>
	public void GoGame(){
		GameObject.Find ("Main Camera").GetComponent<ScenePrincipal> ().goGame (position);
	}
}
