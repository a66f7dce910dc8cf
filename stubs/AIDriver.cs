// Stand-in for the AI driver kit: AI driving is not rebuilt; the fields that src/ uses.
using UnityEngine;

public class AIDriverController : MonoBehaviour {
	public bool active = true;
}

public class AIDriverMotor : MonoBehaviour {
	public float aiSteerAngle, aiSpeedPedal, m_wheelTurningParameter;
}

public class AIMotorMapping : MonoBehaviour {
	public float steerInput, motorInput, brakeInput;
}

public class AIRespawnController : MonoBehaviour { }
