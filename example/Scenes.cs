// The host's part: builds the scenes that the engine would load from the game's scene files, with no art.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes {

	/// <summary>
	/// A level missing from this table is never built: Host.Frame drops any request it has no
	/// builder for.
	/// </summary>
	public static Dictionary<string, Action> levels = new Dictionary<string, Action> {
		{ "LevelLoader", LevelLoader }, { "Circuit1", Circuit1 }, { "Circuit2", Circuit2 },
	};

	/// <summary>
	/// Must run before the first Application.LoadLevel, since Host.Frame builds only the levels
	/// registered with it.
	/// </summary>
	public static void RegisterAll() {
		foreach (var level in levels) Host.Register(level.Key, level.Value);
	}

	/// <summary>
	/// The boot scene is built directly rather than through LoadLevel, and StartConfig gets its
	/// Awake and Start in the next Host.Frame.
	/// </summary>
	public static void Boot() { Add<StartConfig>("StartConfig"); }

	public static void LevelLoader() { Add<LevelLoaderManager>("LevelLoaderManager"); }

	/// <summary>
	/// The GameObject constructor adds the object to Host.scene, so GameObject.Find sees it at
	/// once; a null parent keeps it at the root.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// Returns the new component; its object is reached through gameObject.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component, new() { return Obj(name, parent).AddComponent<T>(); }

	static GameObject[] Objects(string name, int count, Transform parent = null) {
		// Names count up from name0, e.g. "counter0" to "counter2" for a count of 3.
		return Enumerable.Range(0, count).Select(i => Obj(name + i, parent)).ToArray();
	}

	static Collider Trigger(string name, float z, string tag, Transform parent = null) {
		// Only z counts: PathPhysics sends OnTriggerEnter when a car's z goes from below this z to
		// at or above it, whatever its x and y.
		Collider trigger = Add<Collider>(name, parent);
		trigger.tag = tag;
		trigger.transform.position = new Vector3(0, 0, z);
		return trigger;
	}

	// Checkpoints "1".."10" every 22 units from the start line; the computer cars stop past "final". The
	// InGame kind also has the straight (iniciRecta, fiRecta) and the comeback point. The hero starts
	// last and is the fastest.
	static RacerPosition[] Race(bool inGame) {
		GameObject path = Add<RacePath>("RacePath").gameObject;
		PathPhysics physics = Add<PathPhysics>("Physics");
		// Checkpoint i sits at (i - 1) * 22, so "1" is at the start line, z 0, and "10" is at 198.
		for (int i = 1; i <= 10; i++) physics.triggers.Add(Trigger("" + i, (i - 1) * 22, "Path", path.transform));
		physics.triggers.Add(Trigger("final", 210, "Untagged"));
		if (inGame) {
			physics.triggers.Add(Trigger("remontada", 15, "Untagged"));
			physics.triggers.Add(Trigger("iniciRecta", 33, "Untagged"));
			physics.triggers.Add(Trigger("fiRecta", 150, "Untagged"));
		}
		Add<AudioSource>("xoc_snd");
		// The hero must stay first, as Circuit1 and Circuit2 take racers[0] as the player. If all
		// start together, the hero reaches "final" (z 210) after 220 / 26 ≈ 8.5 s, ahead of Rival3
		// (8.6 s), Rival2 (9.3 s) and Rival1 (10.6 s).
		return new[] { Car("Hero", -10, 26, false, path, physics), Car("Rival1", -2, 20, true, path, physics),
			Car("Rival2", -4, 23, true, path, physics), Car("Rival3", -6, 25, true, path, physics) };
	}

	static RacerPosition Car(string name, float z, float pace, bool computer, GameObject path, PathPhysics physics) {
		RacerPosition racer = Add<RacerPosition>(name);
		GameObject car = racer.gameObject;
		car.transform.position = new Vector3(0, 0, z);
		racer.racePath = path;
		racer.iscomputer = computer;
		racer.pathFinal = "final";
		racer.pathRemontada = "remontada";
		// PathPhysics sets this rigidbody's velocity and moves the car by it.
		car.AddComponent<Rigidbody>();
		// PathPhysics asks for an AIDriverController first and falls back to CarControl, so every
		// car needs one of the two.
		if (computer) {
			car.AddComponent<AIDriverController>();
			car.AddComponent<AIDriverMotor>();
			car.AddComponent<AIMotorMapping>();
			car.AddComponent<AIRespawnController>();
		} else car.AddComponent<CarControl>();
		// Circuit2 finds these children by the names "body", "sled" and "driver".
		Add<Renderer>("body", car.transform);
		Add<Renderer>("sled", car.transform);
		Renderer driver = Add<Renderer>("driver", car.transform);
		driver.gameObject.AddComponent<Animation>();
		DriverAnim anim = car.AddComponent<DriverAnim>();
		anim.iscomputer = computer;
		anim.pers = driver.gameObject;
		// PathPhysics pairs cars and paces by index, so these two adds must stay together and in
		// this order.
		physics.cars.Add(car);
		physics.paces.Add(pace);
		return racer;
	}

	static Camera FollowCamera(string name) {
		Camera cam = Add<Camera>(name);
		// Camera.main is the first active object tagged "MainCamera" in scene order.
		cam.tag = "MainCamera";
		CamSmoothFollow follow = cam.gameObject.AddComponent<CamSmoothFollow>();
		follow.height = 3;
		follow.distance = 6;
		follow.targetHeightRatio = 0.5f;
		return cam;
	}

	// A race of the InGame kind: sprite digits, spoken countdown, start barriers.
	public static void Circuit1() {
		RacerPosition[] racers = Race(true);
		// Each digit d gives "d_vel" at index 2d and "d_vel_white" at 2d + 1, so the 20 digit
		// names come first and "Go" ends up at index 27.
		string[] names = Enumerable.Range(0, 10).SelectMany(d => new[] { d + "_vel", d + "_vel_white" })
			.Concat(new[] { "1", "2", "3", "4", "3_cuenta", "2_cuenta", "1_cuenta", "Go" }).ToArray();
		foreach (string sprite in new[] { "PositionSprite", "miliCent", "miliDec", "miliUni", "secDec", "secUni", "minDec", "minUni", "Cuentatras" }) {
			Add<tk2dSprite>(sprite).spriteNames = names;
		}
		// Program.Show reads this renderer's enabled flag to tell whether the countdown is
		// showing.
		GameObject.Find("Cuentatras").AddComponent<Renderer>();
		Add<AudioSource>("pipCurt");
		Add<AudioSource>("pipLlarg");

		// The object is named "GameManager" though its script is InGame; Program.Show finds it by
		// that name and, with no GameManager component on it, reads the sprites instead.
		InGame game = Add<InGame>("GameManager");
		game.gameObject.AddComponent<RaceResult>();
		game.cam = FollowCamera("Main Camera");
		game.cotxu = racers[0].gameObject;
		game.heroCar = racers[0].GetComponent<CarControl>();
		game.racerPositions = racers;
		game.carRival1 = racers[1].gameObject;
		game.carRival2 = racers[2].gameObject;
		game.carRival3 = racers[3].gameObject;
		game.barreresD = Obj("barreresD");
		game.barreresE = Obj("barreresE");
		Objects("barreraD", 2, game.barreresD.transform);
		Objects("barreraE", 2, game.barreresE.transform);
	}

	static UIButton Pedal(string tag, float x) {
		UIButton pedal = Add<UIButton>(tag);
		// The collider and layer let Physics.Raycast hit the pedal as a box at its position, sized
		// by its scale. With GUICamera at the origin, 600 pixels high and orthographicSize 5, a
		// world unit is 60 pixels, so BtnAccelerate (x 2 to 4, y -4 to -2) covers screen x 520 to
		// 640 and y 60 to 180.
		pedal.gameObject.AddComponent<Collider>();
		pedal.tag = tag;
		pedal.gameObject.layer = 12;
		pedal.transform.position = new Vector3(x, -3, 10);
		pedal.transform.localScale = new Vector3(2, 2, 1);
		return pedal;
	}

	// A race of the GameManager kind: HUD labels, start lights, on-screen pedals and the pause menu.
	public static void Circuit2() {
		RacerPosition[] racers = Race(false);
		GameManager game = Add<GameManager>("GameManager");
		game.circuitId = 2;
		game.heroCar = racers[0].GetComponent<CarControl>();
		game.racerPositions = racers;
		game.txtSpeed = Add<UILabel>("txtSpeed");
		game.txtTime = Add<UILabel>("txtTime");
		game.txtPos = Add<UILabel>("txtPos");
		game.txtLaps = Add<UILabel>("txtLaps");
		game.cameras = new[] { FollowCamera("Camera1"), FollowCamera("Camera2") };
		// Camera2 starts inactive, so Camera.main and GameObject.Find see only Camera1.
		game.cameras[1].gameObject.active = false;
		game.guiCamera = Add<Camera>("GUICamera");
		game.btnAccelerate = Pedal("BtnAccelerate", 3);
		game.btnBrake = Pedal("BtnBrake", -3);
		game.noMobileItems = Objects("noMobileItem", 1);
		game.noWebItems = Objects("noWebItem", 1);
		game.guiInstructions = Objects("instructions", 2);
		game.startCounter = Objects("counter", 3);
		game.greenLights = Objects("greenLight", 3);
		game.audioMusic = Add<AudioSource>("audioMusic");
		game.audioWin = Add<AudioSource>("audioWin");
		game.audioLose = Add<AudioSource>("audioLose");
		game.audioCounter = Add<AudioSource>("audioCounter");
		// Four materials each, e.g. "vehicle1_0" to "vehicle1_3", as many as the racers that Race
		// builds.
		game.materialVehicle1 = Materials("vehicle1_");
		game.materialVehicle2 = Materials("vehicle2_");
		game.materialPers = Materials("pers");
		// These arrays follow the racers' order, with the hero first.
		game.vehicles1 = racers.Select(r => r.transform.FindChild("body").gameObject).ToArray();
		game.vehicles2 = racers.Select(r => r.transform.FindChild("sled").gameObject).ToArray();
		game.pers = racers.Select(r => r.transform.FindChild("driver").gameObject).ToArray();
		game.guiMenuContainer = Obj("guiMenuContainer");
		game.guiMenu = Obj("guiMenu", game.guiMenuContainer.transform);
		game.guiMenuInstructions = Obj("guiMenuInstructions", game.guiMenuContainer.transform);
		game.guiMenuConfirm = Obj("guiMenuConfirm", game.guiMenuContainer.transform);
		game.audioIcon = Add<UISprite>("audioIcon");
		game.blueShader = Obj("blueShader");
		game.contraDirection = Add<UISprite>("contraDirection");
		game.minimapPoints = Objects("minimapPoint", 4);
	}

	static Material[] Materials(string name) {
		return Enumerable.Range(0, 4).Select(i => new Material(name + i)).ToArray();
	}
}
