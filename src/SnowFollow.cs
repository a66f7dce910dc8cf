/*
 * Keeps this object seven units above the target every frame.
 */
using UnityEngine;

public class SnowFollow : MonoBehaviour
{
	public Transform target;
	
	private void Start()
	{
	}
	
	private void Update ()
	{
		transform.position = new Vector3(target.position.x, target.position.y+7, target.position.z);
	}
}
