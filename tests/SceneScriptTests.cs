/*
 * Checks the small scene scripts one at a time on bare objects: Boot, LevelLoader, Bonus,
 * BlobShadowController, SnowFollow, UIViewport, tk2dTileMapDemoCoin and DriverTest. Add creates a
 * named object with one component. Each test runs one or more Host frames, then reads positions,
 * camera values, PlayerPrefs, enabled flags or the requested level.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class SceneScriptTests {
	public SceneScriptTests() { Host.Reset(); }

	static T Add<T>(string name) where T : Component, new() { return new GameObject(name).AddComponent<T>(); }

	[Fact]
	public void BootWritesTheDefaultsAndAsksForHome() {
		PlayerPrefs.SetInt(GameSettings.IS_FINAL, 1);
		PlayerPrefs.SetInt(GameSettings.SELECTED_VEHICLE, 2);
		Scenes.Boot();
		Host.Frame();
		// The values set before boot are overwritten: IS_FINAL and SELECTED_VEHICLE go back to 0
		// and SOUND is set to 1.
		Assert.Equal(new[] { 0, 1, 0, 0 }, new[] { GameSettings.IS_FINAL, GameSettings.SOUND, GameSettings.SELECTED_VEHICLE, GameSettings.SELECTED_PERS }.Select(PlayerPrefs.GetInt));
		Assert.Equal("home", Host.levelRequested);
	}

	[Fact]
	public void LevelLoaderLoadsTheSelectedCircuit() {
		// The scenes are registered first so that the level named for circuit 2 can be loaded.
		Scenes.RegisterAll();
		PlayerPrefs.SetInt(GameSettings.CIRCUIT_SELECTED, 2);
		Scenes.LevelLoader();
		Host.Frame();
		Assert.Equal("Circuit2", Host.levelRequested);
		Assert.NotNull(Get<GameManager>("GameManager"));
	}

	[Fact]
	public void BonusHidesForTenSeconds() {
		Bonus bonus = Add<Bonus>("bonus");
		Collider collider = bonus.gameObject.AddComponent<Collider>();
		Renderer renderer = bonus.gameObject.AddComponent<Renderer>();
		Host.Frame();
		bonus.Hit();
		Assert.False(collider.enabled || renderer.enabled);
		Host.Run(9.9f);
		Assert.False(collider.enabled || renderer.enabled);
		Host.Run(0.2f);
		// The bonus is still hidden at 9.9 s and back by 10.1 s.
		Assert.True(collider.enabled && renderer.enabled);
	}

	[Fact]
	public void BlobShadowFloatsAboveItsParentFacingDown() {
		Transform parent = new GameObject("car").transform;
		parent.position = new Vector3(1, 2, 3);
		parent.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
		Transform shadow = Add<BlobShadowController>("shadow").transform;
		shadow.parent = parent;
		Host.Frame();
		// The shadow sits 8.246965 above its parent.
		Assert.Equal(new Vector3(1, 2 + 8.246965f, 3), shadow.position);
		Vector3 down = shadow.rotation * Vector3.forward, up = shadow.rotation * Vector3.up;
		Assert.Equal(-1, down.y, 5);
		// The shadow faces down, and its up points along +x, which is the parent's forward after
		// the 90 degree turn around y.
		Assert.Equal(1, up.x, 5);
	}

	[Fact]
	public void SnowFollowsSevenAboveItsTarget() {
		SnowFollow snow = Add<SnowFollow>("snow");
		snow.target = new GameObject("car").transform;
		snow.target.position = new Vector3(1, 2, 3);
		Host.Frame();
		// Same x and z as the target, and y is 2 + 7.
		Assert.Equal(new Vector3(1, 9, 3), snow.transform.position);
	}

	[Fact]
	public void ViewportTakesItsRectAndSizeFromTheCorners() {
		Camera main = Add<Camera>("main");
		main.tag = "MainCamera";
		UIViewport viewport = Add<UIViewport>("viewport");
		Camera cam = viewport.gameObject.AddComponent<Camera>();
		viewport.topLeft = new GameObject("topLeft").transform;
		viewport.topLeft.position = new Vector3(-2, 1, 0);
		viewport.bottomRight = new GameObject("bottomRight").transform;
		viewport.bottomRight.position = new Vector3(2, -1, 0);
		viewport.fullSize = 400;
		Host.Frame();
		// 60 pixels a unit on the 800 x 600 screen: the corners are at (280, 360) and (520, 240).
		Assert.Equal(new Rect(280 / 800f, 240 / 600f, 240 / 800f, 120 / 600f), cam.rect);
		// The size is fullSize times the rect's height fraction: 400 × 120/600 = 80.
		Assert.Equal(80, cam.orthographicSize, 4);
	}

	[Fact]
	public void CoinAnimatesOnlyWhileVisible() {
		tk2dTileMapDemoCoin coin = Add<tk2dTileMapDemoCoin>("coin");
		coin.animator = coin.gameObject.AddComponent<tk2dSpriteAnimator>();
		tk2dTileMapDemoCoin lost = Add<tk2dTileMapDemoCoin>("lost coin");
		Host.Frame();
		// The animator stays off until the coin becomes visible.
		Assert.False(coin.animator.enabled);
		coin.gameObject.SendMessage("OnBecameVisible");
		Assert.True(coin.animator.enabled);
		coin.gameObject.SendMessage("OnBecameInvisible");
		Assert.False(coin.animator.enabled);
		Assert.False(lost.enabled);
		// A coin with no animator turns itself off and logs this error.
		Assert.True(Logged("Error: Coin - Assign animator in the inspector before proceeding."));
	}

	[Fact]
	public void TestDriverGoesStraightAtFullThrottle() {
		CarControl car = Add<CarControl>("car");
		car.gameObject.AddComponent<DriverTest>();
		car.gearInput = -1;
		car.steerInput = car.brakeInput = car.handbrakeInput = 0.5f;
		Host.Frame();
		// DriverTest replaces every input: forward gear, no steering, full motor, no brake and no
		// handbrake.
		Assert.Equal(new float[] { 1, 0, 1, 0, 0 }, new[] { car.gearInput, car.steerInput, car.motorInput, car.brakeInput, car.handbrakeInput });
	}
}
