// The start: does the engine's part for the game at 30 frames a second, from the boot scene through a race.
// Usage: dotnet run --project example [-- CIRCUIT], the circuit that the menu would store (default 1).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program {

	public static void Main(string[] args) {
		int circuit = args.Length > 0 ? int.Parse(args[0]) : 1;
		Scenes.RegisterAll();
		Scenes.Boot();
		string lastLog = null, level = null;
		bool raced = false;
		for (int frame = 1; frame <= 25 * 30; frame++) {
			Host.Frame();
			foreach (string line in Host.log.Where(line => line != lastLog)) Console.WriteLine("  log: " + (lastLog = line));
			Host.log.Clear();
			if (raced && frame % 30 == 0) Show(frame / 30);
			if (Host.levelRequested == null) continue;
			level = Host.levelRequested;
			Host.levelRequested = null;
			Console.WriteLine("level requested: " + level);
			if (level == "home" && !raced) {
				Prefs();
				// The menu scene "home" is not part of this code: store the circuit as it would, and race.
				PlayerPrefs.SetInt(GameSettings.CIRCUIT_SELECTED, circuit);
				Application.LoadLevel("LevelLoader");
			} else if (level == "home" || !Scenes.levels.ContainsKey(level)) break;
			else if (level.StartsWith("Circuit")) {
				raced = true;
				Input.held.Add(KeyCode.UpArrow);
			}
		}
		Console.WriteLine("last level requested: " + level);
		Prefs();
	}

	static void Prefs() {
		foreach (FieldInfo key in typeof(GameSettings).GetFields(BindingFlags.Public | BindingFlags.Static)) {
			Console.WriteLine("  pref " + key.GetValue(null) + " = " + PlayerPrefs.GetInt((string)key.GetValue(null)));
		}
	}

	// What the player sees.
	static void Show(int second) {
		GameObject manager = GameObject.Find("GameManager");
		GameManager game = manager.GetComponent<GameManager>();
		if (game != null) {
			Console.WriteLine("[" + second + " s] lights " + game.startLightCounter + "  time " + game.txtTime.text + "  position " + game.txtPos.text + "  laps " + game.txtLaps.text + "  speed " + game.txtSpeed.text);
		} else {
			string counter = GameObject.Find("Cuentatras").renderer.enabled ? Sprite("Cuentatras") : "-";
			Console.WriteLine("[" + second + " s] counter " + counter + "  time " + Sprite("minDec") + Sprite("minUni") + ":" + Sprite("secDec") + Sprite("secUni")
				+ "." + Sprite("miliCent") + Sprite("miliDec") + Sprite("miliUni") + "  position " + Sprite("PositionSprite"));
		}
	}

	static string Sprite(string name) {
		tk2dSprite sprite = GameObject.Find(name).GetComponent<tk2dSprite>();
		return sprite.spriteId < 0 ? "?" : sprite.spriteNames[sprite.spriteId].Replace("_vel_white", "").Replace("_vel", "");
	}
}
