/*
 * Puts a DriverAnim on a bare car and checks which clip its Animation plays as steering, speed,
 * gear and collisions change. Driver builds the car with a CarControl for the player or an
 * AIDriverMotor for the computer, and also makes the "xoc_snd" audio source that the crash check
 * finds by name. Speed sets the rigidbody velocity and then runs one frame, so every check sees
 * the clip chosen for the new speed. Crash sends OnCollisionEnter straight to the car, with a
 * Collision whose only field set is the other object.
 */
using UnityEngine;
using Xunit;

public class DriverAnimTests {
	Animation anim;
	DriverAnim driver;

	public DriverAnimTests() { Host.Reset(); }

	void Driver(bool computer) {
		new GameObject("xoc_snd").AddComponent<AudioSource>();
		GameObject car = new GameObject("car");
		car.AddComponent<Rigidbody>();
		if (computer) car.AddComponent<AIDriverMotor>();
		else car.AddComponent<CarControl>().gearInput = 1;
		anim = new GameObject("pers").AddComponent<Animation>();
		driver = car.AddComponent<DriverAnim>();
		driver.iscomputer = computer;
		driver.pers = anim.gameObject;
		// The first frame has to run before any check, because the car is expected to start in
		// pose_base.
		Host.Frame();
	}

	void Speed(float speed) {
		driver.rigidbody.velocity = new Vector3(0, 0, speed);
		Host.Frame();
	}

	/// <summary>
	/// Only the object's name changes between calls: "terra" and "wall" are expected to give
	/// different results.
	/// </summary>
	void Crash(string with) { driver.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject(with) }); }

	[Fact]
	public void PlayerTurnsRunsReversesCrashesAndFinishes() {
		Driver(false);
		CarControl car = driver.GetComponent<CarControl>();
		Assert.True(anim.IsPlaying("pose_base"));
		car.steerInput = 0.5f;
		Host.Frame();
		Assert.True(anim.IsPlaying("Gir_dreta"));
		car.steerInput = 0;
		Host.Frame();
		// Letting go of the wheel plays the return clip, and steering the other way at once does
		// not cut it off. The left turn only starts after the 0.3 s run.
		Assert.True(anim.IsPlaying("Gira_dreta_tornar"));
		car.steerInput = -0.5f;
		Host.Frame();
		Assert.True(anim.IsPlaying("Gira_dreta_tornar"));
		Host.Run(0.3f);
		Assert.True(anim.IsPlaying("Gir_esquerra"));
		car.steerInput = 0;
		Host.Run(0.3f);
		car.motorInput = 1;
		// With the motor on, speed 10 gives corre_rapid and speed 25 gives Impuls.
		Speed(10);
		Assert.True(anim.IsPlaying("corre_rapid"));
		Speed(25);
		Assert.True(anim.IsPlaying("Impuls"));
		car.motorInput = 0;
		car.gearInput = -1;
		Speed(2);
		// Reverse gear at a low speed (here 2) gives Enrere.
		Assert.True(anim.IsPlaying("Enrere"));
		Crash("wall");
		Assert.True(anim.IsPlaying("Choca"));
		Assert.True(GameObject.Find("xoc_snd").GetComponent<AudioSource>().isPlaying);
		driver.Finish();
		Host.Run(0.4f);
		// 0.4 s after Finish the crash clip is still playing; the win and lose clips only start
		// when they are called directly.
		Assert.True(anim.IsPlaying("Choca"));
		driver.animaWin();
		Assert.True(anim.IsPlaying("Win"));
		driver.animaLose();
		Assert.True(anim.IsPlaying("Lose"));
	}

	[Fact]
	public void SpeedThresholdsAndTheCrashLock() {
		Driver(false);
		CarControl car = driver.GetComponent<CarControl>();
		car.motorInput = 1;
		// The animation speed is twice the rigidbody speed: 40 and 60 there are 20 and 30 here.
		Speed(20);
		Assert.True(anim.IsPlaying("corre_rapid"));
		Speed(20.5f);
		// 20 stays on corre_rapid and 20.5 switches to Impuls, so the lower limit is crossed only
		// above 40.
		Assert.True(anim.IsPlaying("Impuls"));
		Speed(29.5f);
		Assert.True(anim.IsPlaying("Impuls"));
		// At 60 the hanging animation alternates with Impuls every 300 frames, Penjat from frame 601.
		Host.Run(19.9f);
		Speed(30);
		Assert.True(anim.IsPlaying("Penjat"));
		Crash("terra");
		// A crash with "terra" does not play Choca.
		Assert.False(anim.IsPlaying("Choca"));
		Crash("wall");
		car.steerInput = 0.5f;
		Host.Run(0.2f);
		Assert.True(anim.IsPlaying("Choca"));
		Host.Run(0.2f);
		// Choca holds the steering clip back for at least 0.2 s, and the turn clip has taken over
		// by 0.4 s.
		Assert.True(anim.IsPlaying("Gir_dreta"));
	}

	[Fact]
	public void ComputerTurnsBySteerAngleAndRunsByPedal() {
		Driver(true);
		AIDriverMotor ai = driver.GetComponent<AIDriverMotor>();
		ai.aiSteerAngle = 0.6f;
		Host.Frame();
		Assert.True(anim.IsPlaying("Gir_dreta"));
		ai.aiSteerAngle = -0.6f;
		Host.Frame();
		Assert.True(anim.IsPlaying("Gir_esquerra"));
		ai.aiSteerAngle = 0;
		ai.aiSpeedPedal = 1;
		Speed(10);
		Assert.True(anim.IsPlaying("corre_rapid"));
		Speed(25);
		Assert.True(anim.IsPlaying("Impuls"));
		Speed(35);
		// The computer car reaches Penjat at 35 straight away, with no frame-count wait.
		Assert.True(anim.IsPlaying("Penjat"));
		ai.aiSpeedPedal = 0;
		ai.m_wheelTurningParameter = -1;
		Speed(2);
		Assert.True(anim.IsPlaying("Enrere"));
		ai.m_wheelTurningParameter = 0;
		Speed(0);
		Assert.True(anim.IsPlaying("Enrere"));
		// At a standstill Enrere keeps playing and pose_base waits in the queue behind it.
		Assert.Equal("pose_base", anim.queued);
	}
}
