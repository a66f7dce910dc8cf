/*
 * Loads the Circuit2 scene, runs it on Host time and checks what GameManager does: the countdown,
 * the items removed per platform, the materials given out, the HUD text, the ranking, the hero's
 * input, what the finish saves in PlayerPrefs, the pause menu and sound. Race builds the scene,
 * runs it for the given number of seconds and returns the manager, found by name. Touch places a
 * touch on the screen point of a pedal, projected through the GUI camera. Tests that set
 * positions, laps or velocities by hand call StopPhysics first, so PathPhysics does not move the
 * cars in the meantime.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class GameManagerTests {
	public GameManagerTests() { Host.Reset(); }

	// The race starts at 5.53 s: the counter waits 2 s, then the race 3.5 s more.
	static GameManager Race(float seconds) {
		Scenes.Circuit2();
		Host.Run(seconds);
		return Get<GameManager>("GameManager");
	}

	static void Touch(Component pedal) {
		// The pedal's world position is projected through GUICamera so the touch lands on the
		// drawn pedal.
		Input.touches.Add(new Touch { position = Get<Camera>("GUICamera").WorldToScreenPoint(pedal.transform.position) });
	}

	[Fact]
	public void CountdownLightsUpAndStartsTheRace() {
		// With sound on, the music is expected at volume 0.5.
		PlayerPrefs.SetInt(GameSettings.SOUND, 1);
		GameManager game = Race(1 / 30f);
		Assert.Null(GameObject.Find("noMobileItem0"));
		// On the default platform the noMobileItem objects are removed and the noWebItem ones
		// stay; the web-player test expects the reverse.
		Assert.NotNull(GameObject.Find("noWebItem0"));
		// LAST_CIRCUIT is set to this circuit's number, 2.
		Assert.Equal(2, PlayerPrefs.GetInt(GameSettings.LAST_CIRCUIT));
		Assert.Equal(0.5f, game.audioMusic.volume);
		Assert.Equal("vehicle1_0", game.vehicles1[0].renderer.material.name);
		Assert.False(game.greenLights[0].active);
		Host.Run(2.77f);
		Assert.True(game.audioCounter.isPlaying);
		Assert.Equal(Vector3.one, game.startCounter[0].transform.localScale);
		// At 2.8 s the counter sound plays, the first digit is at full scale and only the first of
		// the three green lights is on.
		Assert.Equal(new[] { true, false, false }, game.greenLights.Select(l => l.active));
		Host.Run(1.8f);
		Assert.True(game.greenLights.All(l => l.active));
		// At 4.6 s all lights are on but the race has not started yet; by 5.6 s it has, which fits
		// the 5.53 s start.
		Assert.False(game.isPlaying);
		Host.Run(1);
		Assert.True(game.isPlaying);
		Assert.True(game.heroCar.readUserInput);
		// Every racer after index 0 is a rival, and each one's AIDriverController is expected to
		// be enabled.
		Assert.True(game.racerPositions.Skip(1).All(r => r.GetComponent<AIDriverController>().active));
	}

	[Fact]
	public void WebPlayerDropsWebItemsAndLeavesTheInputToTheCar() {
		Application.platform = RuntimePlatform.WindowsWebPlayer;
		Input.held.Add(KeyCode.UpArrow);
		GameManager game = Race(5.7f);
		Assert.Null(GameObject.Find("noWebItem0"));
		Assert.NotNull(GameObject.Find("noMobileItem0"));
		Assert.Null(GameObject.Find("instructions1"));
		Assert.True(game.heroCar.readUserInput);
		// Even with UpArrow held, motorInput stays 0 on the web player, while on the default
		// platform the same key gives 1.
		Assert.Equal(0, game.heroCar.motorInput);
	}

	[Fact]
	public void NoRivalGetsTheHeroMaterial() {
		PlayerPrefs.SetInt(GameSettings.SELECTED_VEHICLE, 1);
		PlayerPrefs.SetInt(GameSettings.SELECTED_PERS, 3);
		GameManager game = Race(1 / 30f);
		// The hero takes the selected index 1, and the rivals get the other materials in order
		// with that index left out: 0, 2, 3.
		Assert.Equal(new[] { "vehicle1_1", "vehicle1_0", "vehicle1_2", "vehicle1_3" }, game.vehicles1.Select(v => v.renderer.material.name));
		Assert.Equal(new[] { "vehicle2_1", "vehicle2_0", "vehicle2_2", "vehicle2_3" }, game.vehicles2.Select(v => v.renderer.material.name));
		// The same rule applies to drivers: pers3 goes to the hero and the rivals get pers0, pers1
		// and pers2.
		Assert.Equal(new[] { "pers3", "pers0", "pers1", "pers2" }, game.pers.Select(p => p.renderer.material.name));
	}

	[Fact]
	public void HudShowsTimeLapsSpeedWrongWayAndMinimap() {
		GameManager game = Race(7.8f);
		// At 7.8 s about 2.27 s have passed since the start, and the timer shows whole seconds.
		Assert.Equal("00:02", game.txtTime.text);
		Assert.Equal("0", game.txtLaps.text);
		Assert.False(string.IsNullOrEmpty(game.txtPos.text));
		Assert.Equal("104KM/H", game.txtSpeed.text);
		StopPhysics();
		// Physics stays off so that the flag set by hand is the one the manager reads.
		game.racerPositions[0].isWrongDirection = true;
		Host.Frame();
		Assert.True(game.contraDirection.enabled);
		Assert.Equal(game.racerPositions[2].transform.position.z, game.minimapPoints[2].transform.position.z);
	}

	[Fact]
	public void PositionCountsLapsFirstThenLapPercentAndTiesDoNotPushBack() {
		GameManager game = Race(5.7f);
		StopPhysics();
		RacerPosition[] racers = game.racerPositions;
		// Only the hero is marked as started.
		foreach (RacerPosition rival in racers.Skip(1)) rival.isInit = false;
		racers[0].isInit = true;
		racers[0].laps = 1;
		racers[1].laps = 2;
		racers[2].laps = 1;
		racers[2].lapPercent = 0.1f;
		racers[3].lapPercent = 0.9f;
		// Racer 1 ranks first with 2 laps. The hero and racer 2 both have 1 lap, and the hero's
		// lapPercent becomes 0.1, level with racer 2. The tie does not push the hero back, so it
		// shows 2.
		Host.Run(0.4f);
		Assert.Equal(0.1f, racers[0].lapPercent);
		Assert.Equal("2", game.txtPos.text);
		Assert.Equal("1", game.txtLaps.text);
	}

	[Fact]
	public void PedalsKeysTiltAndCtrlDriveTheHero() {
		GameManager game = Race(5.7f);
		StopPhysics();
		game.heroCar.rigidbody.velocity = Vector3.zero;
		Input.mouseHeld = true;
		Input.mousePosition = game.guiCamera.WorldToScreenPoint(game.btnAccelerate.transform.position);
		Host.Run(2 / 30f);
		// Holding the mouse over the accelerate pedal gives forward gear at full motor.
		Assert.Equal(1, game.heroCar.motorInput);
		Assert.Equal(1, game.heroCar.gearInput);
		Input.mouseHeld = false;
		Touch(game.btnBrake);
		Host.Run(2 / 30f);
		// Braking while stopped puts the car in reverse at half motor with no brake.
		Assert.Equal(new float[] { -1, 0.5f, 0 }, new[] { game.heroCar.gearInput, game.heroCar.motorInput, game.heroCar.brakeInput });
		Input.touches.Clear();
		Input.held.Add(KeyCode.UpArrow);
		Input.acceleration = new Vector3(-1, 1, 0);
		Host.Run(2 / 30f);
		Assert.Equal(new float[] { 1, 1, 0 }, new[] { game.heroCar.gearInput, game.heroCar.motorInput, game.heroCar.brakeInput });
		// Tilt of 45 degrees, scaled by -0.002, and half of it after one frame.
		Assert.Equal(-0.045, game.heroCar.steerInput, 4);
		Input.pressed.Add(KeyCode.LeftControl);
		Host.Frame();
		Assert.False(game.cameras[0].gameObject.active);
		// One LeftControl press moves the view from camera 0 to camera 1.
		Assert.True(game.cameras[1].gameObject.active);
	}

	[Fact]
	public void BrakeReversesOnlyWhenNearlyStoppedThenKeepsReversing() {
		GameManager game = Race(5.7f);
		StopPhysics();
		game.heroCar.rigidbody.velocity = new Vector3(0, 0, 5);
		Touch(game.btnBrake);
		Host.Run(2 / 30f);
		// At speed 5 the brake pedal only brakes: gear stays 1 and the motor is 0.
		Assert.Equal(new float[] { 1, 0, 1 }, new[] { game.heroCar.gearInput, game.heroCar.motorInput, game.heroCar.brakeInput });
		game.heroCar.rigidbody.velocity = new Vector3(0, 0, 1);
		Host.Run(2 / 30f);
		// At speed 1 the car counts as nearly stopped, so the brake switches to reverse.
		Assert.Equal(-1, game.heroCar.gearInput);
		game.heroCar.rigidbody.velocity = new Vector3(0, 0, 5);
		Host.Run(2 / 30f);
		// Once reversing, the car stays in reverse at speed 5 for as long as the pedal is held;
		// letting go brings gear 1 back.
		Assert.Equal(-1, game.heroCar.gearInput);
		Input.touches.Clear();
		Host.Run(2 / 30f);
		Assert.Equal(1, game.heroCar.gearInput);
	}

	[Fact]
	public void FinishSavesTheResultOnceAndGoesHome() {
		GameManager game = Race(8.6f);
		game.CarFinished(false);
		game.CarFinished(true);
		game.CarFinished(false);
		game.CarFinished(true);
		Assert.False(game.isPlaying);
		// The hero's finish comes after one rival's, so position 2 is saved. The two later calls
		// do not save a second result.
		Assert.Equal(2, PlayerPrefs.GetInt(GameSettings.LAST_CIRCUIT_POSITION));
		Assert.Equal(3, PlayerPrefs.GetInt(GameSettings.LAST_CIRCUIT_TIME));
		// The time is about 3.07 s after the 5.53 s start, saved as 3, and it sets the empty
		// record.
		Assert.Equal(3, PlayerPrefs.GetInt(GameSettings.CIRCUIT2_RECORD));
		// Second place does not unlock circuit 3.
		Assert.Equal(0, PlayerPrefs.GetInt(GameSettings.CIRCUIT3_AVAILABLE));
		Assert.Equal(1, PlayerPrefs.GetInt(GameSettings.IS_FINAL));
		Assert.True(game.audioLose.isPlaying);
		Assert.False(game.audioWin.isPlaying);
		Host.Run(2);
		// The timer stays at the finish time instead of counting on.
		Assert.Equal("00:03", game.txtTime.text);
		Host.Run(2.9f);
		Assert.Null(Host.levelRequested);
		Host.Run(0.2f);
		// The home level is requested between 4.9 s and 5.1 s after the finish.
		Assert.Equal("home", Host.levelRequested);
	}

	[Fact]
	public void RecordKeepsTheBetterTimeAndOnlyFirstPlaceUnlocks() {
		PlayerPrefs.SetInt(GameSettings.CIRCUIT1_RECORD, 2);
		GameManager game = Race(8.6f);
		game.circuitId = 1;
		game.CarFinished(true);
		// The old record of 2 is kept against a time of 3, so a lower time counts as better.
		Assert.Equal(2, PlayerPrefs.GetInt(GameSettings.CIRCUIT1_RECORD));
		Assert.Equal(1, PlayerPrefs.GetInt(GameSettings.CIRCUIT2_AVAILABLE));
		Assert.True(game.audioWin.isPlaying);
		Host.Reset();
		PlayerPrefs.SetInt(GameSettings.CIRCUIT3_RECORD, 100);
		game = Race(8.6f);
		game.circuitId = 3;
		game.CarFinished(true);
		// A record of 100 is replaced by the new time, 3.
		Assert.Equal(3, PlayerPrefs.GetInt(GameSettings.CIRCUIT3_RECORD));
	}

	[Fact]
	public void PauseMenuButtons() {
		PlayerPrefs.SetInt(GameSettings.SOUND, 1);
		GameManager game = Race(3);
		game.BtnAction("BtnPause");
		// Pause stops time, mutes the listener and pauses the countdown sound, which is playing at
		// 3 s.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(0, AudioListener.volume);
		Assert.False(game.audioCounter.isPlaying);
		Assert.True(game.guiMenu.active);
		Assert.False(game.guiMenuConfirm.active);
		game.BtnAction("BtnExit");
		Assert.False(game.guiMenu.active);
		Assert.True(game.guiMenuConfirm.active);
		game.BtnAction("BtnNo");
		Assert.True(game.guiMenu.active);
		Assert.False(game.guiMenuConfirm.active);
		game.BtnAction("BtnInstructions");
		Assert.False(game.guiMenu.active);
		Assert.True(game.guiMenuInstructions.active);
		game.BtnAction("BtnBack");
		Assert.True(game.guiMenu.active);
		Assert.False(game.guiMenuInstructions.active);
		game.BtnAction("BtnContinue");
		Assert.False(game.guiMenuContainer.active);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, AudioListener.volume);
		// Continue undoes all three.
		Assert.True(game.audioCounter.isPlaying);
		game.BtnAction("BtnSound");
		Assert.Equal(0, PlayerPrefs.GetInt(GameSettings.SOUND));
		// BtnSound turns SOUND off and shows the muted icon.
		Assert.True(game.audioIcon.enabled);
		game.BtnAction("BtnChangeCamera");
		Assert.True(game.cameras[1].gameObject.active);
		game.BtnAction("BtnRestart");
		// Restart asks for the LevelLoader level.
		Assert.Equal("LevelLoader", Host.levelRequested);
		game.BtnAction("BtnPause");
		game.BtnAction("BtnYes");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, PlayerPrefs.GetInt(GameSettings.IS_FINAL));
		// Leaving through pause and Yes starts time again, clears IS_FINAL and asks for home.
		Assert.Equal("home", Host.levelRequested);
	}

	[Fact]
	public void ContinueGivesTheVolumeBackOnlyWithSoundOn() {
		PlayerPrefs.SetInt(GameSettings.SOUND, 0);
		GameManager game = Race(1 / 30f);
		Assert.Equal(0, game.audioMusic.volume);
		// With sound off from the start, music and listener are both at 0 and the muted icon
		// shows.
		Assert.Equal(0, AudioListener.volume);
		Assert.True(game.audioIcon.enabled);
		game.BtnAction("BtnPause");
		game.BtnAction("BtnContinue");
		Assert.Equal(0, AudioListener.volume);
		game.BtnAction("BtnSound");
		// Turning sound on does not give the volume back at once; only the next Continue sets it
		// to 1.
		Assert.Equal(0, AudioListener.volume);
		game.BtnAction("BtnPause");
		game.BtnAction("BtnContinue");
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void BlueShaderGrowsThenShrinksAfterThreeSeconds() {
		GameManager game = Race(1 / 30f);
		game.AddShader();
		Host.Run(1);
		Assert.Equal(new Vector3(2, 2, 2), game.blueShader.transform.localScale);
		Host.Run(2.5f);
		// The shader reaches scale 2 within a second and is back at zero by 3.5 s.
		Assert.Equal(Vector3.zero, game.blueShader.transform.localScale);
	}
}
