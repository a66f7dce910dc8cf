// The host's stand-in for the physics engine in a race: it pushes each car that may drive along the track
// (+z) at its own pace, moves every car by its rigidbody's velocity, and makes the trigger contacts.
using System.Collections.Generic;
using UnityEngine;

public class PathPhysics : MonoBehaviour {
	public List<GameObject> cars = new List<GameObject>();
	public List<float> paces = new List<float>();
	public List<Collider> triggers = new List<Collider>();
	public float end = 240;

	// The hero drives while its CarControl reads the player's input, a computer car while its AI is on.
	void FixedUpdate() {
		for (int i = 0; i < cars.Count; i++) {
			AIDriverController ai = cars[i].GetComponent<AIDriverController>();
			bool drives = ai ? ai.active : cars[i].GetComponent<CarControl>().readUserInput;
			cars[i].rigidbody.velocity = drives && cars[i].transform.position.z < end ? new Vector3(0, 0, paces[i]) : Vector3.zero;
		}
	}

	// After the scripts' Update, so a velocity that they zero stops the car.
	void LateUpdate() {
		foreach (GameObject car in cars) {
			float from = car.transform.position.z;
			car.transform.position += car.rigidbody.velocity * Time.deltaTime;
			foreach (Collider trigger in triggers) {
				float z = trigger.transform.position.z;
				if (from < z && car.transform.position.z >= z) car.SendMessage("OnTriggerEnter", trigger);
			}
		}
	}
}
