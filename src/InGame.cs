/*
 * Runs a race with a tk2d sprite HUD. Start finds the HUD sprites and beeps by scene object name,
 * saves the follow-camera settings, calls FinishRace on each racer and starts the CuentaAtras
 * countdown. The countdown ends by starting StartGame, which opens the barriers, zeroes the clock,
 * starts CheckPosition and calls StartRace on each racer. Update adds to Timer, draws it through
 * calculaTime and toggles a close camera. When the hero's laps reach numeroLaps, FinJugar stops
 * the cars and reports place, time and result by SendMessage to components on this GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGame : MonoBehaviour {
	
	public bool isPlaying = false;
	public GameObject cotxu;

	// GUI
	public GUIText txtPos;
	

	public Camera cam;
	public CamSmoothFollow camScript;

	public CarControl heroCar;
	public DriverAnim driverAnim;
	public int heroPosition = 1;
	public bool isFirst = true;
	private bool heroFinished = false;
	
	public RacerPosition[] racerPositions;

	public bool isFinish = false;
	public int lapsNum = 1;

	/// <summary>
	/// Race time in seconds, built from deltaTime. Once isFinish is set, Update returns before
	/// touching it, so it keeps the final time passed to setTempsPartida.
	/// </summary>
	public float Timer = 0;

	private tk2dSprite tfTimeMilCent;
	private tk2dSprite tfTimeMilDec;
	private tk2dSprite tfTimeMilUni;

	private tk2dSprite tfTimeSecUni;
	private tk2dSprite tfTimeSecDec;

	private tk2dSprite tfTimeMinUni;
	private tk2dSprite tfTimeMinDec;

	private tk2dSprite tfPos;

	private tk2dSprite tfCuentatras;
	

	private float miliseconds;
	private float seconds;
	private float minutos;
	private string TimeTotal;

	/// <summary>
	/// Follow-camera values saved in Start and written back when the close camera is toggled off.
	/// </summary>
	private float alturaInitCam;
	private float distInitCam;
	private float targetHeightRatioInitCam;





	public bool changecamera = false;

	public GameObject pers;

	public int numeroLaps = 1;

	Hashtable htBarreres = new Hashtable();
	Hashtable htCotxe = new Hashtable();

	public int retoConstant;
	public int posicioInici;

	public int posicioAccident;
	public int posicioPostAccident;
	public bool contraPronosticoOps;

	public int voltes;

	public int posicioinitFinish;
	public int posicioFinal;

	public GameObject barreresD;
	public GameObject barreresE;

	public GameObject carRival1;
	public GameObject carRival2;
	public GameObject carRival3;

	public GameObject wheelColider1;
	public GameObject wheelColider2;
	public GameObject wheelColider3;
	public GameObject wheelColider4;

	public AudioSource pipCurt;
	public AudioSource pipLlarg;

	// Use this for initialization
	void Start () {

		// Both tweens turn to y -180 over one second. htBarreres opens the start barriers and
		// htCotxe spins the hero car after a win.
		htBarreres.Add ("y",-180);
		htBarreres.Add ("time", 1);
		htBarreres.Add ("easetype", iTween.EaseType.easeInOutSine);

		htCotxe.Add ("y",-180);
		htCotxe.Add ("time", 1);
		htCotxe.Add ("easetype", iTween.EaseType.easeInOutSine);

		tfPos = (tk2dSprite)GameObject.Find("PositionSprite").GetComponent("tk2dSprite");
		// Shows sprite "4" until CheckPosition first sets the real place.
		tfPos.spriteId = tfPos.GetSpriteIdByName("4");

		
		// GameObject.Find only sees active objects, so each named HUD object must be active when
		// Start runs.
		tfTimeMilCent = (tk2dSprite)GameObject.Find("miliCent").GetComponent("tk2dSprite");
		tfTimeMilDec = (tk2dSprite)GameObject.Find("miliDec").GetComponent("tk2dSprite");
		tfTimeMilUni = (tk2dSprite)GameObject.Find("miliUni").GetComponent("tk2dSprite");

		tfTimeSecDec = (tk2dSprite)GameObject.Find("secDec").GetComponent("tk2dSprite");
		tfTimeSecUni = (tk2dSprite)GameObject.Find("secUni").GetComponent("tk2dSprite");

		tfTimeMinDec = (tk2dSprite)GameObject.Find("minDec").GetComponent("tk2dSprite");
		tfTimeMinUni = (tk2dSprite)GameObject.Find("minUni").GetComponent("tk2dSprite");

		tfCuentatras = (tk2dSprite)GameObject.Find("Cuentatras").GetComponent("tk2dSprite");

		pipCurt = (AudioSource)GameObject.Find ("pipCurt").GetComponent ("AudioSource");

		pipLlarg = (AudioSource)GameObject.Find ("pipLlarg").GetComponent ("AudioSource");
		


		camScript = (CamSmoothFollow)cam.GetComponent("CamSmoothFollow");
		alturaInitCam = camScript.height;
		distInitCam = camScript.distance;
		targetHeightRatioInitCam = camScript.targetHeightRatio;

		Debug.Log ("alturaInitCam " + alturaInitCam + " distInitCam " + distInitCam);

		voltes = 1;

		driverAnim = (DriverAnim)heroCar.GetComponent("DriverAnim");

		// Every racer gets FinishRace before the countdown, and StartGame later calls StartRace on
		// them.
		foreach(RacerPosition rp in racerPositions ){
			rp.FinishRace();
		}

		StartCoroutine("CuentaAtras");

	}

	/// <summary>
	/// The "3" shows at 0.3 s, "2" at 1.3 s, "1" at 2.3 s and "Go" at 3.3 s, each with a beep.
	/// StartGame starts at 3.4 s, and the countdown sprite is hidden at 4.2 s.
	/// </summary>
	IEnumerator CuentaAtras() {
		
		yield return new WaitForSeconds(0.3f);

		tfCuentatras.spriteId = tfCuentatras.GetSpriteIdByName("3_cuenta");

		pipCurt.Play ();

		yield return new WaitForSeconds (1);

		tfCuentatras.spriteId = tfCuentatras.GetSpriteIdByName("2_cuenta");
		
		pipCurt.Play ();

		yield return new WaitForSeconds (1);

		tfCuentatras.spriteId = tfCuentatras.GetSpriteIdByName("1_cuenta");
		
		pipCurt.Play ();

		yield return new WaitForSeconds (1);

		tfCuentatras.spriteId = tfCuentatras.GetSpriteIdByName("Go");

		pipLlarg.Play ();
		

		yield return new WaitForSeconds(0.1f);
		StartCoroutine("StartGame");

		yield return new WaitForSeconds(0.8f);
		tfCuentatras.transform.renderer.enabled = false;
		
	}


	public void substituirCar( GameObject _ob ){
		Debug.Log("substituirCar");
		pers = _ob;
	}

	
	// Update is called once per frame
	void Update () {


		// After the finish nothing below runs, including the camera toggle.
		if( isFinish ) return;

		// Fires when the hero's lap count equals numeroLaps; isFinish stops FinJugar from starting
		// twice.
		if( racerPositions[0].laps == numeroLaps ){
			Debug.Log("END GAME Has terminado:"+racerPositions[0].laps+ " "+numeroLaps);
			StartCoroutine("FinJugar");
			isFinish = true;
		}
		
		if( isPlaying ){
			Timer += Time.deltaTime;
			calculaTime(Timer);
		}else{
			// The clock stays at 0 until StartGame sets isPlaying.
			Timer = 0;
		}



		if( Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl) ) {

			Debug.Log("Aqui");

			if(!changecamera ){
					
					changecamera = true;

			}else{

					changecamera = false;
					
			}
					
			}


				// These values are written every frame, so close mode overrides any other change
				// to camScript.
				if( changecamera ){
					camScript.distance = 0.4f;
					camScript.height = 1.5f ;
					camScript.targetHeightRatio = 0.9f;
				
				}else{
					camScript.distance = distInitCam;
					camScript.height = alturaInitCam;
					camScript.targetHeightRatio = targetHeightRatioInitCam;
				
				}



		
	}

	void ShowRanking(){

	}

	/// <summary>
	/// Splits a time in seconds into digit sprite names. For 83.5 s that gives minutes "0","1",
	/// seconds "2","3" and milliseconds "5","0","0". Millisecond digits use the "_vel" sprites, and
	/// seconds and minutes use "_vel_white".
	/// </summary>
	void calculaTime(float num){



		//obtenim minuts i segons
		minutos = Mathf.Floor(num / 60);
		seconds = Mathf.Floor(num) - (minutos * 60);

		//obtenim milisegons
		miliseconds = num - Mathf.Floor(num);

		string minDec;
		string minUni;

		if( minutos>0){

			minDec = ""+Mathf.Floor(minutos / 10);
			minUni = ""+(minutos - (Mathf.Floor(minutos / 10) * 10));

		}else{

			minDec= "0";
			minUni = "0";
		}

		string secDec = ""+Mathf.Floor(seconds / 10);
		string secUni = ""+(seconds - (Mathf.Floor(seconds / 10) * 10));

		miliseconds = miliseconds*1000;

		string cen = ""+Mathf.Floor(miliseconds / 100);

		string dec = ""+Mathf.Floor((miliseconds - Mathf.Floor(miliseconds/100)* 100)/10);
		string uni = ""+Mathf.Floor((miliseconds - Mathf.Floor(miliseconds/100)* 100) - Mathf.Floor((miliseconds - Mathf.Floor(miliseconds/100)* 100)/10)*10);

		tfTimeMilCent.spriteId = tfTimeMilCent.GetSpriteIdByName(cen+"_vel");
		tfTimeMilDec.spriteId = tfTimeMilDec.GetSpriteIdByName(dec+"_vel");
		tfTimeMilUni.spriteId = tfTimeMilUni.GetSpriteIdByName(uni+"_vel");

		tfTimeSecDec.spriteId = tfTimeSecDec.GetSpriteIdByName(""+secDec+"_vel_white");
		tfTimeSecUni.spriteId = tfTimeSecUni.GetSpriteIdByName(""+secUni+"_vel_white");

		tfTimeMinDec.spriteId = tfTimeMinDec.GetSpriteIdByName(""+minDec+"_vel_white");
		tfTimeMinUni.spriteId = tfTimeMinUni.GetSpriteIdByName(""+minUni+"_vel_white");

	}




	private IEnumerator StartGame() {

		Debug.Log("START GAME");

		Debug.Log ("InitPartida");

		// Application.ExternalCall calls the named JavaScript function in the page that hosts the
		// web player; GA then logs a design event.
		Application.ExternalCall("InitPartida", "");

		GA.API.Design.NewEvent("InicioCarrera: ");

		obrirBarreres ();



		// The clock shows zeros and play begins half a second after the barriers start opening.
		yield return new WaitForSeconds(0.5f);


		tfTimeMilCent.spriteId = tfTimeMilCent.GetSpriteIdByName(0+"_vel");
		tfTimeMilDec.spriteId = tfTimeMilDec.GetSpriteIdByName(0+"_vel");
		tfTimeMilUni.spriteId = tfTimeMilUni.GetSpriteIdByName(0+"_vel");
		tfTimeSecDec.spriteId = tfTimeSecDec.GetSpriteIdByName(0+"_vel_white");
		tfTimeSecUni.spriteId = tfTimeSecUni.GetSpriteIdByName(0+"_vel_white");
		tfTimeMinDec.spriteId = tfTimeMinDec.GetSpriteIdByName(0+"_vel_white");
		tfTimeMinUni.spriteId = tfTimeMinUni.GetSpriteIdByName(0+"_vel_white");

		StartCoroutine("CheckPosition");
		isPlaying = true;
		foreach(RacerPosition rp in racerPositions ){
			rp.StartRace();
		}
	}

	/// <summary>
	/// Every direct child of both barrier objects turns to y -180, all sharing the same htBarreres
	/// tween settings.
	/// </summary>
	private void obrirBarreres(){

		foreach (Transform child in barreresD.transform)
		{
			GameObject myChild = child.gameObject;
			iTween.RotateTo(myChild, htBarreres  );
		}

		foreach (Transform child in barreresE.transform)
		{
			GameObject myChild = child.gameObject;
			iTween.RotateTo(myChild, htBarreres  );
		}

	}

	/// <summary>
	/// Every 0.3 s the hero's place is one plus the number of racers with more laps, or with equal
	/// laps and a higher totalPercent; ties keep the hero ahead. The result goes into heroPosition,
	/// and the place sprite is looked up by that number.
	/// </summary>
	private IEnumerator CheckPosition(){
		
		yield return new WaitForSeconds(0.3f);
		int pos = 1;
		
		for( int i=1; i<racerPositions.Length; i++){
			if( racerPositions[i].laps > racerPositions[0].laps || 
			                    (racerPositions[i].laps == racerPositions[0].laps && 
			         racerPositions[i].totalPercent > racerPositions[0].totalPercent) ) pos++;
		}
		
		heroPosition = pos;

		tfPos.spriteId = tfPos.GetSpriteIdByName(heroPosition.ToString());
		
		StartCoroutine("CheckPosition");



	}

	private IEnumerator FinJugar(){

		driverAnim.Finish ();

		// With plain SendMessage, Unity logs an error if the target has no setJuegoAcabado
		// receiver, so the hero car and all three rivals need one.
		cotxu.SendMessage ("setJuegoAcabado");

		carRival1.SendMessage ("setJuegoAcabado");
		carRival2.SendMessage ("setJuegoAcabado");
		carRival3.SendMessage ("setJuegoAcabado");

		// Takes a copy because CheckPosition keeps running and can still change heroPosition.
		posicioFinal = heroPosition;

		bool guanyat = false;

	

		yield return new WaitForSeconds (0.1f); 


		if( posicioFinal == 1 ){

			guanyat = true;

			Debug.Log("ANIMA WIN");
			driverAnim.animaWin();

			yield return new WaitForSeconds (0.1f);
			// The follow camera is switched off so it stays still while htCotxe turns the winning
			// car.
			camScript.enabled = false;
			iTween.RotateTo(cotxu, htCotxe  );

		}else{
			driverAnim.animaLose ();
			Debug.Log ("ANIMA Loose");
		}

		
		// These messages go to components on this same GameObject, in this order: place, time, win
		// flag, then pantallaPasada.
		gameObject.SendMessage("setPosicioFinal",posicioFinal);

		gameObject.SendMessage("setTempsPartida", Timer );

		gameObject.SendMessage("setPartidaGuanyada",guanyat );

		gameObject.SendMessage("pantallaPasada");

		Debug.Log(" INGAME FIN Juego--------> " + Timer + " posicioFinal " + posicioFinal + " guanyat " + guanyat);

	}
		

	public int getPosition(){

		return heroPosition;
		
	}




	/// <summary>
	/// Stores the lap number it is given in voltes and logs it.
	/// </summary>
	private void voltesActuals(int numLaps){

		voltes = numLaps;

		Debug.Log ("VOLTA!!! " + voltes);

	}






}
