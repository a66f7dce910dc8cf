/*
 * Resets stored settings: final flag off, sound on, first vehicle and character. Then it loads the
 * home scene.
 */
using UnityEngine;

public class StartConfig : MonoBehaviour {
	void Start () {
		PlayerPrefs.SetInt(GameSettings.IS_FINAL,0);
		
		PlayerPrefs.SetInt(GameSettings.SOUND,1);
		PlayerPrefs.SetInt(GameSettings.SELECTED_VEHICLE,0);
		PlayerPrefs.SetInt(GameSettings.SELECTED_PERS,0);
		
		Application.LoadLevel("home");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
