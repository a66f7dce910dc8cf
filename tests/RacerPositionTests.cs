/*
 * Builds a bare path of four checkpoints and a single car, then checks how RacerPosition tracks
 * progress, laps and the wrong-way flag from checkpoint triggers. Racer adds CarControl for the
 * player, or AIDriverController with AIMotorMapping for the computer, plus the RacerPosition tied
 * to the path. Hits sends each trigger in order and then runs one frame, so the values checked are
 * the ones for the last checkpoint hit.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class RacerPositionTests {
	public RacerPositionTests() { Host.Reset(); }

	// A path of checkpoints "1".."4" every 10 units along z, and one car.
	static RacerPosition Racer(bool computer) {
		new GameObject("GameManager");
		GameObject path = new GameObject("path");
		for (int i = 1; i <= 4; i++) {
			GameObject checkpoint = new GameObject("" + i);
			checkpoint.AddComponent<Collider>();
			// Checkpoints carry the "Path" tag and are children of the path object; their names
			// give their order.
			checkpoint.tag = "Path";
			checkpoint.transform.parent = path.transform;
			checkpoint.transform.position = new Vector3(0, 0, 10 * i);
		}
		GameObject car = new GameObject("car");
		car.AddComponent<Rigidbody>();
		if (computer) {
			car.AddComponent<AIDriverController>();
			car.AddComponent<AIMotorMapping>();
		} else car.AddComponent<CarControl>();
		RacerPosition racer = car.AddComponent<RacerPosition>();
		racer.racePath = path;
		racer.iscomputer = computer;
		Host.Frame();
		return racer;
	}

	static void Hits(RacerPosition racer, params string[] checkpoints) {
		foreach (string checkpoint in checkpoints) Hit(racer, checkpoint);
		Host.Frame();
	}

	[Fact]
	public void PlayerProgressLapsAndWrongWay() {
		RacerPosition racer = Racer(false);
		CarControl car = racer.GetComponent<CarControl>();
		Assert.False(car.readUserInput);
		racer.StartRace();
		Assert.True(car.readUserInput);
		racer.transform.position = new Vector3(0, 0, 15);
		Hits(racer, "1");
		Assert.True(racer.isInit);
		Assert.Equal(0.25f, racer.lapPercent);
		// At z 15 after "1": the lap is 1/4 done (0.25), plus half of the next quarter (0.125),
		// which makes 0.375.
		Assert.Equal(0.375f, racer.totalPercent);
		Hits(racer, "2", "3");
		Assert.False(racer.isWrongDirection);
		Hits(racer, "2");
		Assert.True(racer.isWrongDirection);
		// Going back from "3" to "2" sets the wrong-way flag and totalPercent drops to 0.
		Assert.Equal(0, racer.totalPercent);
		Hits(racer, "3", "4");
		Assert.False(racer.isWrongDirection);
		// Going past "3" again and on to "4" clears the flag and counts the first lap.
		Assert.Equal(1, racer.laps);
		// Backing onto "3" and crossing "4" again is not another lap.
		Hits(racer, "3", "4");
		Assert.False(racer.isWrongDirection);
		Assert.Equal(1, racer.laps);
		racer.FinishRace();
		Assert.False(car.readUserInput);
		racer.setJuegoAcabado();
		Hits(racer, "1");
		// After setJuegoAcabado, hitting "1" gives a lapPercent of 1.
		Assert.Equal(1, racer.lapPercent);
	}

	[Fact]
	public void WrapsAtTheEndsAndWrongWayClearsOnlyPastWhereItBegan() {
		RacerPosition racer = Racer(false);
		racer.transform.position = new Vector3(0, 0, 32);
		// Hitting "3" twice in a row changes nothing.
		Hits(racer, "1", "2", "3", "3");
		// Between "3" and "4": 3/4 of the lap, plus 2/10 of a quarter.
		Assert.Equal(0.8f, racer.totalPercent, 5);
		Hits(racer, "4", "1");
		Assert.Equal(1, racer.laps);
		Assert.False(racer.isWrongDirection);
		Hits(racer, "4");
		// Stepping back over the wrap from "1" to "4" counts as going the wrong way.
		Assert.True(racer.isWrongDirection);
		Hits(racer, "1", "2", "3");
		// The flag stays set on "1", "2" and "3", because it began at "4".
		Assert.True(racer.isWrongDirection);
		Hits(racer, "4");
		Assert.False(racer.isWrongDirection);
		// Crossing "4" again clears the flag and counts lap 2.
		Assert.Equal(2, racer.laps);
	}

	[Fact]
	public void ComputerCarIsHeldUntilStartAndCountsNoLapsNorWrongWay() {
		RacerPosition racer = Racer(true);
		AIMotorMapping motor = racer.GetComponent<AIMotorMapping>();
		Assert.False(racer.GetComponent<AIDriverController>().active);
		// Before the start the computer car is held: its controller is off and the brake is full.
		Assert.Equal(1, motor.brakeInput);
		racer.StartRace();
		// The brake is cleared by hand, so the later check shows it is not set back to 1.
		motor.brakeInput = 0;
		Hits(racer, "1", "3", "2", "4");
		Assert.True(racer.GetComponent<AIDriverController>().active);
		Assert.Equal(0, motor.brakeInput);
		Assert.False(racer.isWrongDirection);
		// Hits out of order mark no wrong way and count no lap for a computer car.
		Assert.Equal(0, racer.laps);
	}
}
