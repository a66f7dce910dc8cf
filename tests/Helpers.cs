using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's state is static: one test at a time, each starting from Host.Reset().
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene {
	public static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	public static string Sprite(string name) {
		tk2dSprite sprite = Get<tk2dSprite>(name);
		return sprite.spriteNames[sprite.spriteId];
	}

	// The engine's trigger contact between a car and the scene object of that name.
	public static void Hit(Component car, string trigger) { car.gameObject.SendMessage("OnTriggerEnter", Get<Collider>(trigger)); }

	public static void StopPhysics() { Get<PathPhysics>("Physics").enabled = false; }

	public static bool Logged(string line) { return Host.log.Contains(line); }
}
