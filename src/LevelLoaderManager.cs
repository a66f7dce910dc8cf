using UnityEngine;

public class LevelLoaderManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// PlayerPrefs.GetInt returns 0 when the key is unset, so that would load "Circuit0".
		int location 		= PlayerPrefs.GetInt(GameSettings.CIRCUIT_SELECTED);
		// The scene name is "Circuit" plus the saved index, e.g. 2 loads Circuit2.
		Application.LoadLevel("Circuit"+location);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
