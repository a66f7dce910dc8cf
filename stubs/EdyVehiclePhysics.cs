// Stand-in for Edy's Vehicle Physics: vehicle physics is not rebuilt; the fields that src/ uses.
using UnityEngine;

public class CarControl : MonoBehaviour {
	public bool readUserInput = true;
	public int gearInput;
	public float motorInput, brakeInput, steerInput, handbrakeInput;
	public float motorPerformancePeak, maxSpeed;
}

public class CamSmoothFollow : MonoBehaviour {
	public float height, distance, targetHeightRatio;
}
