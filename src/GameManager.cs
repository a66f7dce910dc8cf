/*
 * Runs one race scene. Start picks the platform's UI, applies the stored vehicle and rider
 * materials and starts StartCounter, which tweens the countdown and then starts StartGame.
 * StartGame waits 3.5 seconds, then starts the self-restarting Timer and CheckPosition loops and
 * calls StartRace on every RacerPosition. While the race runs, Update refreshes the HUD and, on
 * non-web platforms, turns accelerometer and touch input into drive values that FixedUpdate copies
 * into heroCar. CarFinished counts rivals who finish before the hero; once the hero finishes it
 * saves the result and records in PlayerPrefs and loads "home" five seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so it stays null until a GameManager has started.
	/// </summary>
	public static GameManager instance;

	public int circuitId = 0;

	public Camera[] cameras;
	/// <summary>
	/// Index of the active camera; ChangeCamera only ever flips it between 0 and 1.
	/// </summary>
	private int cameraId;
	public bool isPlaying = false;
	public int lapsNum = 1;

	// GUI
	public UILabel txtSpeed;
	public UILabel txtTime;
	public UILabel txtPos;
	public UILabel txtLaps;

	public CarControl heroCar;
	/// <summary>
	/// Not set by CheckPosition. It starts at 1 and rises once for each non-hero CarFinished call
	/// before the hero finishes, so two rivals finishing first give a final place of 3.
	/// </summary>
	private int heroPosition = 1;
	public bool isFirst = true;
	private bool heroFinished = false;
	
	public RacerPosition[] racerPositions;

	public GameObject[] noMobileItems;
	public GameObject[] noWebItems;
	public GameObject[] startCounter;

	public AudioSource 	audioMusic;
	public AudioSource 	audioWin;
	public AudioSource 	audioLose;
	public AudioSource 	audioCounter;

	/// <summary>
	/// Whole seconds counted by Timer while isPlaying; stored as the race time and compared against
	/// the circuit record.
	/// </summary>
	private int seconds = 0;

	private float _acceleration = 0;
	private float _brake = 0;
	private float _steer = 0;
	private float _steerFilter = 0f;

	public Camera guiCamera;	
	
	public UIButton btnAccelerate;
	public UIButton btnBrake;

	private List< Ray > rays;
	private List< Vector2 > inputPositions;
	/// <summary>
	/// 1 drives forward and -1 reverses; Update sets it and FixedUpdate hands it to heroCar.
	/// </summary>
	private int _gear = 1;
	private bool _isWebPlayer = false;

	public Material[] materialVehicle1;
	public Material[] materialVehicle2;
	public Material[] materialPers;
	public GameObject[] vehicles1;
	public GameObject[] vehicles2;
	public GameObject[] pers;

	// UI ELEMENTS IN MENU
	public GameObject guiMenuContainer;
	public GameObject guiMenu;
	public GameObject guiMenuInstructions;
	public GameObject guiMenuConfirm;
	public  GameObject[] guiInstructions;
	public UISprite audioIcon;


	public GameObject blueShader;

	public float musicVolume = 0.5f;

	private bool _isSound = false;
	private bool _isCounterPaused = false;

	public UISprite contraDirection;

	public GameObject[] minimapPoints;

	public GameObject[] greenLights;
	public int startLightCounter;

	void Start () {
		instance = this;

		// The OS X editor counts as a web player too, so editor runs take the keyboard path
		// through heroCar.readUserInput instead of the touch and accelerometer path.
		_isWebPlayer = (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.OSXEditor) ? true : false;

		if (_isWebPlayer) {
			// Web keeps guiInstructions[0]; other platforms keep guiInstructions[1].
			foreach( GameObject go in noWebItems ) Destroy( go );
			Destroy( guiInstructions[1] );
			
		}else{
			foreach( GameObject go in noMobileItems ) Destroy( go );
			Destroy( guiInstructions[0] );			
		}

		// The car ignores its own input during the countdown; StartGame re-enables it on web, and
		// elsewhere FixedUpdate feeds it instead.
		heroCar.readUserInput = false;

		PlayerPrefs.SetInt( GameSettings.LAST_CIRCUIT, circuitId );

		// PlayerPrefs.GetInt returns 0 for a missing key, so music starts muted until sound has
		// been switched on and saved.
		if( PlayerPrefs.GetInt(GameSettings.SOUND) == 0 ){
			audioMusic.volume = 0;
		}else{
			audioMusic.volume = musicVolume;
		}

		// Counter items start at zero scale so they stay hidden until StartCounter tweens them in.
		foreach( GameObject go in startCounter ) go.transform.localScale = Vector3.zero;
		StartCoroutine("StartCounter");

		setupMaterials();		

		guiMenuContainer.SetActiveRecursively(false);
		// Time.timeScale survives scene loads, so it is reset here in case a pause left it at 0.
		Time.timeScale = 1;
		_isSound = (PlayerPrefs.GetInt(GameSettings.SOUND) == 0) ? false : true;
		// The icon marks the muted state, so it shows only when sound is off.
		audioIcon.enabled =  (_isSound)?false:true;
		AudioListener.volume = (_isSound)?1:0;

		blueShader.transform.localScale = Vector3.zero;

		contraDirection.enabled = false;

		// switch off start lights
		foreach( GameObject go in greenLights ) go.active = false;

	}



	/// <summary>
	/// Both tweens are queued at once: the first grows blueShader to scale 2 over 0.8 s, and the
	/// second waits 3 s before shrinking it back in 0.3 s.
	/// </summary>
	public void AddShader(){
		iTween.ScaleTo(blueShader, iTween.Hash("scale",new Vector3(2,2,2), "time",0.8f, "ease",iTween.EaseType.easeInOutQuad));
		iTween.ScaleTo(blueShader, iTween.Hash("scale",Vector3.zero, "time",0.3f, "delay",3, "ease",iTween.EaseType.easeInOutQuad));	
	}



	/// <summary>
	/// Index 0 of each array is the hero and gets the chosen material; indices 1 to 3 get the next
	/// ids in order, skipping the chosen one. With vehicle id 1, the rivals get 0, 2 and 3. Each
	/// array therefore needs at least four entries.
	/// </summary>
	private void setupMaterials(){

		int vehicleMaterialId = PlayerPrefs.GetInt( GameSettings.SELECTED_VEHICLE );
		int persMaterialId = PlayerPrefs.GetInt( GameSettings.SELECTED_PERS );

		Debug.Log("VEHICLE = "+vehicleMaterialId+" // PERS = "+persMaterialId);

		vehicles1[0].renderer.material = materialVehicle1[ vehicleMaterialId ];
		vehicles2[0].renderer.material = materialVehicle2[ vehicleMaterialId ];
		pers[0].renderer.material = materialPers[ persMaterialId ];

		int nextVehicleMaterialId = 0;
		int nextPersMaterialId = 0;

		for( int i=1; i<4; i+=1){
			
			// The counter only ever steps by one, so it can meet the chosen id at most once; a
			// single skip per pass is enough.
			if( nextVehicleMaterialId == vehicleMaterialId ) nextVehicleMaterialId++;
			if( nextPersMaterialId == persMaterialId ) nextPersMaterialId++;

			vehicles1[i].renderer.material = materialVehicle1[ nextVehicleMaterialId ];
			vehicles2[i].renderer.material = materialVehicle2[ nextVehicleMaterialId ];
			pers[i].renderer.material = materialPers[ nextPersMaterialId ];
						

			nextVehicleMaterialId++;
			nextPersMaterialId++;
		}

	}
	
	/// <summary>
	/// After 2 s it schedules every counter tween at once, staggered by 1 s delays. Each tween's
	/// onstart calls setGreenLight, lighting one light per item. StartGame is started right away,
	/// and its own 3.5 s wait decides when the race begins: 5.5 s after Start.
	/// </summary>
	private IEnumerator StartCounter() {

		yield return new WaitForSeconds(2);

		audioCounter.Play();

		int delay = 0;
		foreach( GameObject go in startCounter ){

			go.transform.localScale = Vector3.zero;

			Hashtable ht = iTween.Hash("scale",Vector3.one, 
				                                               "time",0.7f, 
				                                               "delay",delay,
				                                               "ease",iTween.EaseType.easeOutBack, 
				                                               "onstart","setGreenLight",
				                                               "onstarttarget",gameObject
				                                               );

			iTween.ScaleTo(go, ht );
			// The shrink starts 0.8 s after the pop-in begins, which is 0.1 s after the 0.7 s grow
			// has ended.
			iTween.ScaleTo(go, iTween.Hash("scale",Vector3.zero, "time",0.3f, "delay",delay+0.8f, "ease",iTween.EaseType.easeInOutQuad));
			delay++;
		}
			StartCoroutine("StartGame");
	}

	/// <summary>
	/// Advances once per counter item from the Inspector value of startLightCounter, so greenLights
	/// needs an entry for each item from that index on.
	/// </summary>
	private void setGreenLight(){
		greenLights[ startLightCounter ].active = true;
		startLightCounter++;
	}

	

	private IEnumerator StartGame() {
		yield return new WaitForSeconds(3.5f);
		Debug.Log("START GAME");
		StartCoroutine("Timer");
		StartCoroutine("CheckPosition");
		isPlaying = true;
		foreach(RacerPosition rp in racerPositions ){
			rp.StartRace();
		}

		// Only the web path lets the car read its own input; other platforms get their input from
		// FixedUpdate.
		if( _isWebPlayer ) heroCar.readUserInput = true;

	}


	/// <summary>
	/// Restarts itself every second instead of looping, and keeps ticking until CarFinished stops
	/// it. For example, 75 seconds shows as "01:15".
	/// </summary>
	private IEnumerator Timer() {

		yield return new WaitForSeconds(1);
		if( isPlaying ){
			seconds++;
			int mins = seconds/60;
			int secs = seconds % 60;
			string minsTxt = (mins<10) ? "0"+mins : mins+"";
			string secsTxt = (secs<10) ? "0"+secs : secs+"";
			txtTime.text = minsTxt + ":"+secsTxt;
		}
		StartCoroutine("Timer");
	}

	/// <summary>
	/// Every 0.3 s the hero's rank is one plus the number of racers 1 to 3 with more laps, or with
	/// equal laps and a higher lapPercent; ties keep the hero ahead. It only updates the labels and
	/// never sets heroPosition.
	/// </summary>
	private IEnumerator CheckPosition(){
		
		yield return new WaitForSeconds(0.3f);

		if( isPlaying && racerPositions[0].isInit){

			int pos = 1;
			for( int i=1; i<4; i++){
				if( racerPositions[i].laps > racerPositions[0].laps || (racerPositions[i].laps == racerPositions[0].laps && racerPositions[i].lapPercent > racerPositions[0].lapPercent ) ) pos++;
			}

			txtPos.text = ""+pos;
			txtLaps.text = ""+racerPositions[0].laps;
		}

		StartCoroutine("CheckPosition");
	}

	public void CarFinished( bool isHero ){
		
		Debug.Log("CAR FINISHED isHero="+isHero);

		// After the hero finishes, every later call is ignored.
		if( !heroFinished ){

			if( isHero ){
				heroFinished = true;
				StopCoroutine("Timer");
				StopCoroutine("CheckPosition");
				isPlaying = false;
				
				PlayerPrefs.SetInt(GameSettings.LAST_CIRCUIT_POSITION, heroPosition );
				PlayerPrefs.SetInt(GameSettings.LAST_CIRCUIT_TIME, seconds );

				// UPDATE RECORDS
				if( circuitId == 1 ){

					int circuitRecord = PlayerPrefs.GetInt(GameSettings.CIRCUIT1_RECORD);

					if( heroPosition == 1 ) PlayerPrefs.SetInt(GameSettings.CIRCUIT2_AVAILABLE, 1 );

					if( seconds < circuitRecord || circuitRecord == 0 ) PlayerPrefs.SetInt(GameSettings.CIRCUIT1_RECORD, seconds );

				}else if( circuitId == 2 ){

					if( heroPosition == 1 ) PlayerPrefs.SetInt(GameSettings.CIRCUIT3_AVAILABLE, 1 );

					int circuitRecord = PlayerPrefs.GetInt(GameSettings.CIRCUIT2_RECORD);

					if( seconds < circuitRecord || circuitRecord == 0 ) PlayerPrefs.SetInt(GameSettings.CIRCUIT2_RECORD, seconds );

				}else if( circuitId == 3 ){

					int circuitRecord = PlayerPrefs.GetInt(GameSettings.CIRCUIT3_RECORD);

					if( seconds < circuitRecord || circuitRecord == 0 ) PlayerPrefs.SetInt(GameSettings.CIRCUIT3_RECORD, seconds );
				
				}

				// Set to 1 here on a finished race and to 0 when the player quits through BtnYes.
				PlayerPrefs.SetInt(GameSettings.IS_FINAL, 1 );

				// PLAY SOUND
				if( heroPosition == 1 ) audioWin.Play(); else audioLose.Play();

				StartCoroutine("GameOver");

			}else{

				heroPosition++;
			}
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so pausing during these 5 s delays the return to "home".
	/// </summary>
	private IEnumerator GameOver() {
		yield return new WaitForSeconds(5);
		
		Application.LoadLevel("home");
	}


	void Update () {

		int pointIndex = 0;
		foreach( GameObject go in minimapPoints ){
			// Each minimap point follows the racer with the same index on x and z but keeps its
			// own height, so there must be no more points than racers.
			go.transform.position = new Vector3( racerPositions[ pointIndex ].transform.position.x, go.transform.position.y, racerPositions[ pointIndex ].transform.position.z );
			pointIndex++;
		}


		if( isPlaying ){
			// The velocity magnitude times 4, rounded; 10 units per second shows as "40KM/H".
			txtSpeed.text = Mathf.Round( racerPositions[0].gameObject.rigidbody.velocity.magnitude * 4 )+"KM/H";
			
			if( Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl) ) ChangeCamera();	

			contraDirection.enabled = racerPositions[0].isWrongDirection;
		}
		
		if( !_isWebPlayer ){
			
			float sensitivity = 0.02f;
			
			// For a tilt angle of 45 degrees this gives -0.09 steer.
			float _accelerometerSteer = this.RotationYXAngle180Degree( Input.acceleration ) * -0.002f;
			
			// Moves the steer halfway toward the new reading each frame, which smooths
			// accelerometer jitter.
			_steer += (_accelerometerSteer - _steer) / 2f;
			
			bool isTouch = false;
			
			// Rebuilt every frame. Mouse and touch rays are both collected, and because a hit only
			// sets a flag to 1, a duplicate ray does no harm.
			rays = new List< Ray >();		
			inputPositions = new List< Vector2 >();
			
			_acceleration = 0;
			_brake = 0;
			
			if ( Input.GetMouseButton(0) ){
				rays.Add(guiCamera.ScreenPointToRay(Input.mousePosition));
				inputPositions.Add( Input.mousePosition );			
				isTouch = true;
			}
			
			if (Input.touchCount > 0){
				for(int i = 0; i < Input.touchCount; i ++){
					rays.Add(guiCamera.ScreenPointToRay(Input.GetTouch(i).position));
				}
				
				isTouch = true;
			}
			
			if( isTouch ){
				
				for(int i = 0; i < rays.Count; i++){
					
					RaycastHit hit;
					
					// Only colliders on layer 12 are tested, so the on-screen buttons must sit on
					// that layer.
					int layerMask = 1 << 12;
					
					if (Physics.Raycast(rays[i], out hit,Mathf.Infinity,layerMask)){
						GameObject hitGo = hit.collider.gameObject;						
						
						Debug.Log(hitGo);
						
						if(hitGo.tag == "BtnAccelerate"){
							_acceleration = 1;
						}
						
						if(hitGo.tag == "BtnBrake"){
							_brake = 1;
						}					
						
					}
					
				}
				
			}
			
			
			if( Input.GetKey(KeyCode.UpArrow) ) _acceleration = 1;
			

			// With brake alone held below speed 2, or while already reversing, the car switches to
			// gear -1 at half throttle with no brake. Any throttle, or letting go of the brake,
			// returns it to gear 1. For example, a stopped car with brake held reverses at 0.5.
			if( _acceleration==0 && _brake==1 ){
				if( heroCar.rigidbody.velocity.magnitude < 2 || _gear==-1 ){
					_gear = -1;
					_acceleration = 0.5f;
					_brake = 0;
				}
			}else{
				_gear=1;
			}

		}

	}

	/// <summary>
	/// Using the absolute x keeps the angle within -90 to 90 degrees, whichever side the device is
	/// tilted to.
	/// </summary>
	float RotationYXAngle180Degree( Vector3 currentAcc ){
		
		float angle = Mathf.Rad2Deg * Mathf.Atan2(currentAcc.y, Mathf.Abs(currentAcc.x));
		
		return angle;
	}

	
	void FixedUpdate(){
		
		// Inputs reach the car only during the race; before StartGame and after the finish the car
		// keeps whatever it last received.
		if( !_isWebPlayer && isPlaying ){
			
			heroCar.gearInput = _gear;
			heroCar.motorInput = _acceleration;
			heroCar.brakeInput = _brake;
			heroCar.steerInput = _steer;			

		}
	}

	public void BtnAction( string btnName ){
		switch( btnName  ){		
			
			case "BtnChangeCamera":				
				ChangeCamera();				
			break;
			
			case "BtnPause":
				guiMenuContainer.SetActiveRecursively( true );
				guiMenuInstructions.SetActiveRecursively( false );
				guiMenuConfirm.SetActiveRecursively( false );
				if( !isPlaying && audioCounter.isPlaying ){
					audioCounter.Pause();
					_isCounterPaused = true;
				}
				AudioListener.volume = 0;
				// Setting timeScale to 0 freezes physics, iTween and WaitForSeconds. The countdown
				// sound only plays before the race starts, so it is paused only then, and only a
				// paused countdown plays on at Continue.
				Time.timeScale = 0;
			break;			
			
			case "BtnContinue":
				guiMenuContainer.SetActiveRecursively( false );
				Time.timeScale = 1;
				if( _isCounterPaused ) audioCounter.Play();
				_isCounterPaused = false;
				// The listener was set to 0 at pause, so it stays silent if sound was switched off
				// in the menu.
				if( _isSound ) AudioListener.volume = 1;
			break;	
			
			case "BtnRestart":
			// The time scale is restored before loading because it carries over into the next
			// scene.
			Time.timeScale = 1;
			Application.LoadLevel("LevelLoader");
			break;		
			
			case "BtnExit":
				guiMenu.SetActiveRecursively( false );
				guiMenuConfirm.SetActiveRecursively( true );				
			break;			
			
			case "BtnInstructions":
				guiMenu.SetActiveRecursively( false );
				guiMenuInstructions.SetActiveRecursively( true );				
			break;
			
			case "BtnBack":
				guiMenu.SetActiveRecursively( true );
				guiMenuInstructions.SetActiveRecursively( false );				
			break;			
			
			// Only the flag, the icon and the saved preference change here; the listener volume
			// follows at Continue.
			case "BtnSound":
				_isSound = !_isSound;
				audioIcon.enabled =  (_isSound)?false:true;
				PlayerPrefs.SetInt( GameSettings.SOUND, (_isSound)?1:0 );
			break;

			case "BtnYes":
				Time.timeScale = 1;
				PlayerPrefs.SetInt(GameSettings.IS_FINAL, 0 );
				Application.LoadLevel("home");
			break;

			case "BtnNo":
				guiMenuContainer.SetActiveRecursively( true );
				guiMenuInstructions.SetActiveRecursively( false );
				guiMenuConfirm.SetActiveRecursively( false );
			break;	
			
		}
	}	


	private void ChangeCamera(){
		cameras[ cameraId ].gameObject.active = false;
		// Only the first two cameras take part, whatever the array's length.
		cameraId = ( cameraId == 0 ) ? 1 : 0;
		cameras[ cameraId ].gameObject.active = true;
	}

	

}
