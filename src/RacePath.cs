using UnityEngine;

public class RacePath : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		int id = 1;
			GameObject lastT = null;
			// Iterating a Transform visits its direct children in hierarchy order.
			foreach (Transform t in this.transform) {
				id++;
			    if (lastT != null) {
				}
				lastT = t.gameObject;
			}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
