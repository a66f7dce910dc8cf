/*
 * Each frame forces the sibling CarControl into forward gear, full throttle, straight steering and
 * no brakes, overriding other input.
 */
using UnityEngine;


public class DriverTest : MonoBehaviour {
 

	// Referencia el coche para carControl
	private CarControl carControl;	
	
	// Obtener componentes
	void Start ()
	{
		carControl = this.GetComponent<CarControl>();
		
	}

	
	void Update ()
	{
		carControl.gearInput = 1;
		carControl.steerInput = 0;
		carControl.motorInput = 1;
		carControl.brakeInput = 0;
		carControl.handbrakeInput = 0;
	}
}
