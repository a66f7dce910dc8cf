using UnityEngine;
using System.Collections;

public class Bonus : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Hit ()
	{
		this.GetComponent<Collider>().enabled=false;
		this.GetComponent<Renderer>().enabled=false;
		// The collider and renderer both stay off for ten seconds, so the pickup can't be hit
		// again while hidden.
		StartCoroutine("Reactivate");
	}
	
	IEnumerator Reactivate ()
	{
		yield return new WaitForSeconds (10);
		this.GetComponent<Collider>().enabled=true;
		this.GetComponent<Renderer>().enabled=true;
	}
}
