/*
 * Loads the Circuit1 scene with InGame and checks the countdown sprites and sounds, the barriers
 * opening, the time digits, the winning and losing finishes, what is saved to PlayerPrefs, the
 * logged calls and events, and the achievements set off by triggers. Race builds the scene and
 * runs it for the given time. Sprite values are read as the tk2d sprite name at the current id,
 * and events as lines in Host.log.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class InGameTests {
	public InGameTests() { Host.Reset(); }

	// "Go" shows at 3.33 s and the race starts at 3.93 s; the hero, the fastest, reaches the last
	// checkpoint 8 s later.
	static InGame Race(float seconds) {
		Scenes.Circuit1();
		Host.Run(seconds);
		return Get<InGame>("GameManager");
	}

	[Fact]
	public void CountdownOpensTheBarriersAndStartsTheRace() {
		InGame game = Race(1 / 30f);
		// At the start the hero is shown in position 4.
		Assert.Equal("4", Sprite("PositionSprite"));
		Host.Run(0.4f);
		Assert.Equal("3_cuenta", Sprite("Cuentatras"));
		Assert.True(Get<AudioSource>("pipCurt").isPlaying);
		Host.Run(1);
		Assert.Equal("2_cuenta", Sprite("Cuentatras"));
		Host.Run(1);
		Assert.Equal("1_cuenta", Sprite("Cuentatras"));
		Host.Run(1);
		// The sprite goes 3, 2, 1, Go, one second apart: pipCurt plays on the numbers and pipLlarg
		// on Go.
		Assert.Equal("Go", Sprite("Cuentatras"));
		Assert.True(Get<AudioSource>("pipLlarg").isPlaying);
		Assert.False(game.isPlaying);
		Host.Run(1.8f);
		Assert.True(game.isPlaying);
		Assert.False(Get<Renderer>("Cuentatras").enabled);
		Assert.True(Logged("ExternalCall InitPartida()"));
		Assert.True(Logged("GA design event InicioCarrera: "));
		Assert.Equal(180, game.barreresD.transform.FindChild("barreraD0").eulerAngles.y, 2);
		// Both barrier sets are expected to have turned to 180 degrees around y.
		Assert.Equal(180, game.barreresE.transform.FindChild("barreraE1").eulerAngles.y, 2);
		// The text after the underscore is cut off, so only the digits are compared: 00:01.
		Assert.Equal(new[] { "0", "0", "0", "1" }, new[] { "minDec", "minUni", "secDec", "secUni" }.Select(s => Sprite(s).Split('_')[0]));
		Host.Run(5.5f);
		Assert.Equal("1", Sprite("PositionSprite"));
		Input.pressed.Add(KeyCode.LeftControl);
		Host.Frame();
		Assert.Equal(0.4f, game.camScript.distance);
		Input.pressed.Add(KeyCode.RightControl);
		Host.Frame();
		// LeftControl sets the camera distance to 0.4 and RightControl sets it to 6.
		Assert.Equal(6, game.camScript.distance);
	}

	[Fact]
	public void TimeDigitsSplitMinutesSecondsAndMilliseconds() {
		InGame game = Race(4.5f);
		// With timeScale at 0 the Timer does not move, so the value set here is the one shown.
		Time.timeScale = 0;
		game.Timer = 75.125f;
		Host.Frame();
		// 75.125 s is 1 min 15 s 125 ms. The minute and second digits use the _vel_white sprites
		// and the millisecond digits use _vel.
		Assert.Equal(new[] { "0_vel_white", "1_vel_white", "1_vel_white", "5_vel_white", "1_vel", "2_vel", "5_vel" },
			new[] { "minDec", "minUni", "secDec", "secUni", "miliCent", "miliDec", "miliUni" }.Select(Sprite));
	}

	[Fact]
	public void WinningFinishSpinsTheCarAndSavesTheResult() {
		InGame game = Race(13.3f);
		Assert.True(game.racerPositions.All(r => r.juegoAcabado));
		Assert.True(game.cotxu.transform.FindChild("driver").GetComponent<Animation>().IsPlaying("Win"));
		Assert.False(game.camScript.enabled);
		// The winning car has turned to 180 degrees and the camera script is off.
		Assert.Equal(180, game.cotxu.transform.eulerAngles.y, 2);
		Assert.Equal(1, PlayerPrefs.GetInt(GameSettings.LAST_CIRCUIT_POSITION));
		Assert.Equal(8, PlayerPrefs.GetInt(GameSettings.LAST_CIRCUIT_TIME));
		Assert.Equal(1, PlayerPrefs.GetInt(GameSettings.IS_FINAL));
		// The hero was last at the comeback point and won.
		Assert.True(Logged("GA design event LogroRemontada: "));
		// The only messages allowed to have no receiver are sumalaps and isWrong.
		Assert.DoesNotContain(Host.log, line => line.Contains("no receiver") && !line.Contains("sumalaps") && !line.Contains("isWrong"));
		Host.Run(3.8f);
		Assert.Null(Host.levelRequested);
		Host.Run(0.1f);
		// Home is requested between 3.8 s and 3.9 s after the check at 13.3 s.
		Assert.Equal("home", Host.levelRequested);
	}

	[Fact]
	public void LosingFinishPlaysTheLoseAnimation() {
		Scenes.Circuit1();
		// Changed before the first frame; with this value the hero ends fourth.
		Get<PathPhysics>("Physics").paces[0] = 18;
		InGame game = Get<InGame>("GameManager");
		Host.Run(16);
		Assert.True(game.isFinish);
		Assert.True(game.cotxu.transform.FindChild("driver").GetComponent<Animation>().IsPlaying("Lose"));
		// After a loss the camera script stays on, unlike after a win.
		Assert.True(game.camScript.enabled);
		Assert.Equal(4, PlayerPrefs.GetInt(GameSettings.LAST_CIRCUIT_POSITION));
		Assert.False(Logged("GA design event LogroRemontada: "));
	}

	[Fact]
	public void StraightCountsPlacesGainedComebackNeedsLastAndComputerCarsStopAtTheEnd() {
		InGame game = Race(1 / 30f);
		StopPhysics();
		RacerPosition hero = game.racerPositions[0], rival = game.racerPositions[1];
		game.heroPosition = 2;
		Hit(hero, "iniciRecta");
		Hit(hero, "fiRecta");
		Assert.False(Logged("GA design event LogroRectas: "));
		game.heroPosition = 3;
		Hit(hero, "iniciRecta");
		game.heroPosition = 1;
		Hit(hero, "fiRecta");
		// LogroRectas is only logged when the position at fiRecta is better than at iniciRecta: 2
		// to 2 does not count, 3 to 1 does.
		Assert.True(Logged("GA design event LogroRectas: "));
		game.heroPosition = 3;
		Hit(hero, "remontada");
		Assert.False(Get<RaceResult>("GameManager").logroRemontada);
		game.heroPosition = 4;
		Hit(hero, "remontada");
		// The comeback flag is only set when the hero is 4th, the last of four.
		Assert.True(Get<RaceResult>("GameManager").logroRemontada);
		rival.rigidbody.velocity = new Vector3(0, 0, 20);
		Hit(rival, "final");
		Host.Run(1.4f);
		Assert.False(rival.parar);
		Host.Run(1.2f);
		Assert.True(rival.parar);
		Assert.Equal(Vector3.zero, rival.rigidbody.velocity);
		// A rival that hits "final" at speed 20 stops 1.4 s to 2.6 s later. It is left at zero
		// velocity, turned to 180 degrees and in pose_base.
		Assert.Equal(180, rival.transform.eulerAngles.y, 2);
		Assert.True(rival.transform.FindChild("driver").GetComponent<Animation>().IsPlaying("pose_base"));
	}
}
