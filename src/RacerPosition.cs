/*
 * Tracks one racer's progress around a circuit whose checkpoints are children of racePath, named 1
 * to N and tagged Path. OnTriggerEnter sets the current checkpoint id, flags driving the wrong way
 * and counts the player's laps. Once checkpoint 1 has been passed, Update turns that id and the
 * distances to the current and next checkpoints into lapPercent and totalPercent. StartRace and
 * FinishRace give control to the AI or to the player's input and take it back, and named triggers
 * send achievement messages to the GameManager.
 */
using UnityEngine;
using System.Collections;

public class RacerPosition : MonoBehaviour
{
	private bool[] isRightCircuit = new bool[3];
	public GameObject racePath;
	public int laps;
	public float lapPercent;
	private float lastLapPercent;
	private int percentCounter;
	public bool isWrongDirection;
	private bool lapCounted;
	public bool isInit;
	private int racePathCount;
	public AIMotorMapping aiMotorMapping;
	public AIRespawnController aiRespawn;
	public CarControl carControl;
	public AIDriverController aiDriveControl;
	public DriverAnim driverAnim;
	private float bonusForce = 4f;
	public bool isFinished;
	private int id = 1;
	public int lastpointid;
	public int totalLaps;
	public bool iscomputer;
	private bool checkOnEnter = true;
	public float totalPercent;
	public int idWrongEtapa;
	private float lastavance;
	private int penalizacion;
	private bool nyapa;
	private int count;
	private float lapPercentThis;
	private float totalPercentThis;
	private float lastTotalPercentThis;
	private AIDriverMotor aIDriverMotor;
	public bool juegoAcabado;
	public InGame inGameObj;
	public GameObject GameControl;
	public int posIniciRecta;
	public int posFiRecta;
	private bool ispreparados = true;
	public string pathRemontada;
	public bool parar;
	public string pathFinal;
	private Hashtable htCotxe = new Hashtable();
	
	private void Start()
	{
		racePathCount = racePath.transform.childCount;
		GameControl = GameObject.Find("GameManager");
		id = 1;
		// Starting at N makes the first pass of checkpoint 1 read as crossing the line forwards.
		lastpointid = racePathCount;
		aiMotorMapping = GetComponent("AIMotorMapping") as AIMotorMapping;
		aiRespawn = GetComponent("AIRespawnController") as AIRespawnController;
		aiDriveControl = GetComponent("AIDriverController") as AIDriverController;
		carControl = GetComponent("CarControl") as CarControl;
		driverAnim = GetComponent("DriverAnim") as DriverAnim;
		aIDriverMotor = GetComponent("AIDriverMotor") as AIDriverMotor;
		
		inGameObj = (InGame)GameObject.Find("GameManager").GetComponent("InGame");
		// iTween arguments used by parem: turn to y -180 over one second with sine easing.
		htCotxe.Add("y", -180);
		htCotxe.Add("time", 1);
		htCotxe.Add("easetype", iTween.EaseType.easeInOutSine);
		// Racers start without control, and StartRace turns the AI or the player's input on.
		if (aiDriveControl) {
			aiDriveControl.active = false;
		} else {
			carControl.readUserInput = false;
		}
	}
	
	void Update ()
	{
		// Once parem sets parar, the car is held still every frame.
		if(parar){
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
		if (!juegoAcabado) {
			
			// Until StartRace, and again after FinishRace, an AI car is kept braking with no
			// steering or throttle.
			if (ispreparados) {
				if (aiDriveControl) {
					aiDriveControl.active = false;
					aiMotorMapping.steerInput = 0;
					aiMotorMapping.motorInput = 0;
					aiMotorMapping.brakeInput = 1;
				}
			}
			if (isInit) {
				float d1 = Vector3.Distance (transform.position, racePath.transform.FindChild (id.ToString ()).transform.position);
				int id2 = id + 1;
				// After the last checkpoint, the next one wraps back to 1.
				if (id2 > racePathCount) {
					id2 = 1;
				}
				float d2 = Vector3.Distance (transform.position, racePath.transform.FindChild (id2.ToString ()).transform.position);
				// Example with 10 checkpoints, id 3, 4 units to checkpoint 3 and 12 to checkpoint
				// 4: p is 0.25, lapPercent is 0.3 and totalPercent is 0.325 plus penalizacion. p
				// grows as the car moves from id towards the next point.
				lapPercent = id / (float)racePathCount;
				lapPercentThis = id / (float)racePathCount;
				float p = d1 / (d1 + d2);
				totalPercent = lapPercent + (p / (racePathCount) + penalizacion);
				totalPercentThis = lapPercentThis + (p / (racePathCount) + penalizacion);
				// A racer going the wrong way reports zero progress.
				if (isWrongDirection) {
					totalPercent = 0;
					lapPercent = 0;
				}
			}
		}
	}
	
	public void StartRace ()
	{
		ispreparados = false;
		if (aiDriveControl) {
			aiDriveControl.active = true;
		} else {
			carControl.readUserInput = true;
			gameObject.SendMessage("isWrongFalse");
			isWrongDirection = false;

		}
	}
	
	public void setJuegoAcabado ()
	{
		juegoAcabado = true;
		Debug.Log("FINAL JUEGO");
	}
	
	public void FinishRace ()
	{
		ispreparados = true;
		if (aiDriveControl) {
			aiDriveControl.active = false;
			aiMotorMapping.steerInput = 0;
			aiMotorMapping.motorInput = 0;
			aiMotorMapping.brakeInput = 1;
		} else {
			carControl.readUserInput = false;
		}
	}
	
	public string getName ()
	{
		return this.name;
	}
	
	private IEnumerator NormalMode ()
	{
		yield return new WaitForSeconds(4);
		// Lowers both values by bonusForce, which is 4, after four seconds.
		carControl.motorPerformancePeak -= bonusForce;
		carControl.maxSpeed -= bonusForce;
	}
	private IEnumerator DoDelay ()
	{
		yield return new WaitForSeconds(0.5f);
		checkOnEnter = true;
	}
	
	private IEnumerator parem ()
	{
		// After 1.5 seconds the car is frozen, turned with htCotxe and sent poseBase.
		yield return new WaitForSeconds(1.5f);
		parar = true;
		iTween.RotateTo(gameObject,htCotxe);
		gameObject.SendMessage("poseBase");
	}
	
	private void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.name == pathFinal && iscomputer) {
			
			StartCoroutine("parem");
		}
		
		// Records the player's place on entering and leaving the straight, and a lower value at
		// fiRecta than at iniciRecta sends logroRectas.
		if (other.gameObject.name == "iniciRecta" && !iscomputer) {
			posIniciRecta = inGameObj.heroPosition;
			Debug.Log("INICI RECTA  pos "+posIniciRecta);
		}
		if (other.gameObject.name == "fiRecta" && !iscomputer) {
			posFiRecta = inGameObj.heroPosition;
			Debug.Log("FINAL RECTA  posFiRecta "+posFiRecta);
			if(posFiRecta < posIniciRecta){
				GameControl.SendMessage("logroRectas");
			}
		}
		// Passing pathRemontada while getPosition returns 4 sends inicioLogroRemontada.
		if (other.gameObject.name == pathRemontada && !iscomputer) {
			int pos = inGameObj.getPosition();
			if(pos == 4){
				GameControl.SendMessage("inicioLogroRemontada");
			}
		}
		
		
		if (other.tag == "Path") {
			// Checkpoint names must parse as integers, otherwise int.Parse throws.
			id = int.Parse (other.name);
			if (id == 1) {
				isInit = true;
			}
			if (id != lastpointid) {
				// When the player goes from the last checkpoint to 1, lastpointid drops to 0, so 1
				// counts as forward and a lap can count again.
				if (!iscomputer && lastpointid == racePathCount && id == 1) {
					lastpointid = 0;
					lapCounted = false;
				}
				// Going back from 1 to the last checkpoint puts lastpointid above N, so the move
				// reads as wrong way.
				if (lastpointid == 1 && id == racePathCount) {
					lastpointid = racePathCount + 1;
				}
				
				if (lastpointid < id) {
					// The wrong-way flag clears only when the player reaches the checkpoint where
					// it was raised, or one past it.
					if (!iscomputer && isWrongDirection == true && id >= idWrongEtapa) {
						gameObject.SendMessage ("isWrongFalse");
						isWrongDirection = false;
					}
					
				} else {	
					if (!iscomputer) {
						gameObject.SendMessage ("isWrongTrue");
						isWrongDirection = true;
						idWrongEtapa = id;
					}
				}
				// A lap counts on reaching the last checkpoint while going forwards, and only for
				// the player, once until the first checkpoint is passed again.
				if (id >= racePathCount && isWrongDirection == false && !lapCounted) {
					if (!iscomputer) {
						laps++;
					}
					if (!iscomputer) {
						gameObject.SendMessage ("sumalaps", laps);
					}
					lapCounted = true;
				}
				lastpointid = id;
			}
		}
	}
}
