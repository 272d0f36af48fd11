/*
 * On Escape, quits the application when typeOfBack is 0 or loads the scene named by whereToGo when
 * it is 1; other values do nothing.
 */
using UnityEngine;

public class backButtonScript : MonoBehaviour {

    public string whereToGo = "Principal";
	//0 salir, 1 ir a un nivel
    public int typeOfBack;
    /// <summary>
    /// Blocks any repeat action until setDone clears it.
    /// </summary>
    bool done;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (done == false && typeOfBack == 0) {
                done = true;
                Application.Quit();
            }

            if (done == false && typeOfBack == 1) {
                done = true;
                Application.LoadLevel(whereToGo);
            }
        }
	}

    public void setDone(bool newDone) {
        done = newDone;
    }
}
