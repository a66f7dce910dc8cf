/*
 * Holds the PlayerPrefs key names as static strings so every scene reads and writes the same keys;
 * its Start and Update do nothing.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour {


	/// <summary>
	/// Stored as 0 for muted and anything else for on; a missing key reads as 0.
	/// </summary>
	public static string SOUND = "isSound";
	public static string SOUND_FX = "isSoundFx";

	public static string CIRCUIT2_AVAILABLE = "circuit2_available";
	public static string CIRCUIT3_AVAILABLE = "circuit3_available";

	public static string CIRCUIT_SELECTED = "circuit_selected";

	/// <summary>
	/// Set to 1 when the hero finishes a race and to 0 when the player quits mid-race.
	/// </summary>
	public static string IS_FINAL = "is_final";

	public static string LAST_CIRCUIT = "last_circuit";
	public static string LAST_CIRCUIT_POSITION = "last_circuit_position";
	public static string LAST_CIRCUIT_TIME = "last_circuit_time";

	/// <summary>
	/// A value of 0 means no record yet.
	/// </summary>
	public static string CIRCUIT1_RECORD = "circuit1_record";
	public static string CIRCUIT2_RECORD = "circuit2_record";
	public static string CIRCUIT3_RECORD = "circuit3_record";

	public static string SELECTED_VEHICLE = "selected_vehicle";
	public static string SELECTED_PERS = "selected_pers";

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
