/*
 * Picks the driver character's animation each frame from the car's state and crossfades the chosen
 * clip on pers. A player driver reads steering, throttle and gear from the sibling CarControl,
 * while a computer driver reads the sibling AIDriverMotor. Both choose run, push, hang, reverse or
 * idle clips by the rounded speed. Turn clips come first: girant and retornGirar hold off the
 * speed clips until a timed coroutine clears them. Collisions start chocant, which pauses
 * selection for 0.3 seconds, and isfinish stops the player's selection and all crash reactions.
 */
using UnityEngine;
using System.Collections;


public class DriverAnim : MonoBehaviour
{
	
	// Referencia el coche para carControl
	private CarControl carControl;	
	private AIDriverMotor aiDrive;
	// Referencia el GameObject del personaje
	public GameObject pers;
	
	// Estado de las variables
	private int animState;
	
	public bool iscomputer = false;
	// contador animaciones salto
	private int jumpCounter;
	private float velocitat;
	private bool isfinish = false;
	int maxTemps = 40;

	private bool girant;
	private bool chocando;
	private int countr;
	public AudioSource xoc_snd;
	
	// Booleanas am denominació própia
	private bool giravaDreta;
	private bool retornGirar;
	private bool procesCutre = false;
	private string animPenjat = "Penjat";
	private bool canviPenjar;
	int penjatCntr;
	int tempsPenjatCanvi;


	
	// Obtener componentes
	void Start ()
	{
		carControl = this.GetComponent<CarControl>();
		aiDrive= this.GetComponent<AIDriverMotor>();
		
		// Replaces any Inspector value; a scene object named xoc_snd with an AudioSource must
		// exist, or this line throws.
		xoc_snd =(AudioSource) GameObject.Find("xoc_snd").GetComponent("AudioSource");
		tempsPenjatCanvi=300;
	}


	// Actualizar posicion animacion	
		void Update ()
	{

		
		// Speed doubled and rounded, e.g. 25 units per second gives 50; the thresholds below are
		// 40 and 60 on this scale.
		velocitat=Mathf.Round(rigidbody.velocity.magnitude*2);
		// Every 300 frames animPenjat alternates: canviPenjar starts false, so the first swap sets
		// Impuls and the next sets Penjat. The counter advances every frame, even while the clip
		// isn't shown.
		if (penjatCntr>=tempsPenjatCanvi)
		{
			penjatCntr=0;
			if (canviPenjar)
			{
				animPenjat="Penjat";
				canviPenjar=false;
			}
			else
			{
				animPenjat="Impuls";
				canviPenjar=true;
			}
		}
		penjatCntr++;
		if (!iscomputer)
		{
			if(!isfinish&&chocando==false)
			{	
				// After a turn is released, new steering is ignored until retornGir clears
				// retornGirar 0.2 seconds later.
				if (!retornGirar)
				{
					//GIR DRETA
					if (carControl.steerInput > 0.01f && carControl.gearInput!=-1) 
					{
						girant=true;
						giravaDreta=true;
						pers.animation.wrapMode=WrapMode.ClampForever;
						pers.animation.CrossFade("Gir_dreta");
						print(" GIRO DRETA");
					}
					//GIR ESQUERRA
					if (carControl.steerInput < -0.01f && carControl.gearInput!=-1) 
					{
						girant=true;
						giravaDreta=false;
						print(" GIRO ESQUERRA");
						pers.animation.wrapMode=WrapMode.ClampForever;
						pers.animation.CrossFade("Gir_esquerra");
					}
		
					
					// SATURANT GIR
					if (carControl.steerInput == 0.0f && girant)
					{	
						retornGirar=true;
						pers.animation.wrapMode=WrapMode.Once;
						if (giravaDreta)
						{
							pers.animation.CrossFade("Gira_dreta_tornar");
							print(" RESET DRETA");
						}
						else 
						{ 
							pers.animation.CrossFade("Gira_esquerra_tornar");
							print(" RESET ESQUERRA");
						}
						// retornGir resets girant and retornGirar; without this call the speed
						// clips below would not resume.
						StartCoroutine("retornGir");	
					}
				}
		
				// CORRENT NO GIREM
				if(!girant&&!pers.animation.IsPlaying("Gira_esquerra_tornar")||!girant&&!pers.animation.IsPlaying("Gira_dreta_tornar"))
				{		
					// IMPULS o PENJAT
					if (carControl.motorInput > 0.005f && velocitat > 40.0f && carControl.motorInput != 0.0f && carControl.gearInput!=-1)
					{
						if (velocitat < 60.0f )
						{
							print(" IMPULS");
							pers.animation.wrapMode=WrapMode.Loop;	
							pers.animation.CrossFade("Impuls");
						}
						else if (velocitat >= 60.0f ) 
						{
							print(" PENJAT");
							pers.animation.wrapMode=WrapMode.Loop;
							pers.animation.CrossFade(animPenjat);
						}
	
					}
	
					// CORRE RAPID
					else if(carControl.motorInput > 0.005f && velocitat <= 40.0f && carControl.motorInput != 0.0f && carControl.gearInput!=-1)
					{
						pers.animation.wrapMode=WrapMode.Loop;
						pers.animation.CrossFade("corre_rapid");
						print(" CORRER RAPID");
					}
					
					// RESTA
					else
					{
						// MARXA ENRERE
						if (carControl.gearInput==-1)
						{
							pers.animation.wrapMode=WrapMode.Loop;
							pers.animation.CrossFade("Enrere");
							print(" ENRERE");
						}
	
						//POSE BASE
						if(velocitat==0.0f)
						{
							print(" POSE BASE");
							pers.animation.wrapMode=WrapMode.Loop;
							pers.animation.CrossFade("pose_base");
						}
					}
				}
			}
		}
		else if(!chocando)
		{
			if(aiDrive.aiSteerAngle > 0.5f)
			{
				girant=true;
				pers.animation.wrapMode=WrapMode.ClampForever;
				pers.animation.CrossFade("Gir_dreta");
			}
			if(aiDrive.aiSteerAngle < -0.5f)
			{
				girant=true;
				pers.animation.wrapMode=WrapMode.ClampForever;
				pers.animation.CrossFade("Gir_esquerra");
			}
			
			// && binds before ||, so girant clears once the angle is inside ±0.5 and at least one
			// of the two turn clips is not playing.
			if(aiDrive.aiSteerAngle < 0.5 && aiDrive.aiSteerAngle > -0.5 && !pers.animation.IsPlaying("Gir_esquerra")||aiDrive.aiSteerAngle < 0.5 && aiDrive.aiSteerAngle > -0.5 && !pers.animation.IsPlaying("Gir_dreta")&&girant)
			{
				girant=false;
			}
			
			if(!girant)
			{
				// m_wheelTurningParameter of -1 stands in for reverse gear here.
				if(aiDrive.aiSpeedPedal > 0.005f && velocitat > 40.0f && aiDrive.aiSpeedPedal != 0&& aiDrive.m_wheelTurningParameter!=-1)
				{
					if (velocitat < 60.0f )
					{
						pers.animation.wrapMode=WrapMode.Loop;	
						pers.animation.CrossFade("Impuls");
					}
					else if (velocitat >= 60.0f ) 
					{
						pers.animation.wrapMode=WrapMode.Loop;
						// Unlike the player branch, this uses Penjat directly, not the alternating
						// animPenjat.
						pers.animation.CrossFade("Penjat");
					}
				}
		
				// CORRE RAPID
				else if(aiDrive.aiSpeedPedal > 0.005f && velocitat <= 40.0f && aiDrive.aiSpeedPedal != 0&& aiDrive.m_wheelTurningParameter!=-1)
				{
					pers.animation.wrapMode=WrapMode.Loop;
					pers.animation.CrossFade("corre_rapid");
				}
				
				// RESTA
				else
				{
					// MARXA ENRERE
					if (aiDrive.m_wheelTurningParameter==-1)
					{
						pers.animation.wrapMode=WrapMode.Loop;
						pers.animation.CrossFade("Enrere");
					}
		
					//POSE BASE
					if(velocitat==0.0f)
					{
						pers.animation.wrapMode=WrapMode.Loop;
						// Queued, so the idle clip waits for the current clip to end.
						pers.animation.CrossFadeQueued("pose_base");
					}
				}
			}	
		}	
	}
		
	public void Finish() 
	{
		isfinish = true;
	}
		
	public void canviPersoObj(GameObject objec)
	{
		pers=objec;
	}
	
	/// <summary>
	/// Public because OnCollisionEnter starts it by name. Further hits within the 0.3 seconds do
	/// nothing, and only a player crash plays the sound.
	/// </summary>
	public IEnumerator chocant()
    {
		if (chocando==false)
		{
			chocando=true;
			pers.animation.wrapMode = WrapMode.Once;
			pers.animation.CrossFade("Choca");
			if (!iscomputer)
			{
				xoc_snd.Play();
			}
	        yield return new WaitForSeconds(0.3f);
			print("JA NO CHOCA");
			chocando=false;
		}
    }
	
	IEnumerator retornGir()
    {
		// A second call made while a wait is pending ends at once.
		if(!procesCutre)
		{
			procesCutre=true;
			yield return new WaitForSeconds(0.2f);
			print("RTORN GIR");
			retornGirar=false;
			girant=false;
			procesCutre=false;
		}
    }
	
	
	void OnCollisionEnter (Collision hit)
	{
		
		string hitObjName = hit.gameObject.name;
		// Any collider not named terra counts as a crash, but none after finishing.
		if(hitObjName!="terra"&&!isfinish)
		{
			StartCoroutine("chocant");
		}
	}
	
	public void poseBase()
	{
		pers.animation.wrapMode=WrapMode.Loop;
		pers.animation.CrossFade("pose_base");
	}
	public void animaWin()
	{
		if(!iscomputer){
			pers.animation.wrapMode=WrapMode.Loop;
			pers.animation.CrossFade("Win");
		}
	}
	public void animaLose()
	{
		if(!iscomputer){
			isfinish = true;
			// ClampForever holds the last Lose frame, and isfinish keeps the player's Update logic
			// from replacing it.
			pers.animation.wrapMode=WrapMode.ClampForever;
			pers.animation.CrossFade("Lose");
		}
	}
}
