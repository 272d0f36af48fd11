using UnityEngine;

/// <summary>
/// On FadeMaster in each scene: loads the scene's next scene, or the one named.
/// </summary>
public class ChangeScene : MonoBehaviour {

	public string nextScene;

	public void goFuther(){
		goFuther (nextScene);
	}

	public void goFuther(string scene){
		Application.LoadLevel (scene);
	}
}
