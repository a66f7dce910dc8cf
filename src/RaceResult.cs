using UnityEngine;
using System.Collections;

/// <summary>
/// Sits beside InGame on the "GameManager" object. It receives the race result that InGame.FinJugar
/// sends, and the achievements that RacerPosition sends, and saves the result as GameManager does.
/// </summary>
public class RaceResult : MonoBehaviour {

	public int posicioFinal;
	public float tempsPartida;
	public bool partidaGuanyada;
	public bool logroRemontada = false;

	public void setPosicioFinal( int posicio ){
		posicioFinal = posicio;
	}

	public void setTempsPartida( float temps ){
		tempsPartida = temps;
	}

	public void setPartidaGuanyada( bool guanyada ){
		partidaGuanyada = guanyada;
	}

	public void logroRectas(){
		GA.API.Design.NewEvent("LogroRectas: ");
	}

	// The player was last at this point, so winning the race completes the comeback.
	public void inicioLogroRemontada(){
		logroRemontada = true;
	}

	public void pantallaPasada(){
		PlayerPrefs.SetInt(GameSettings.LAST_CIRCUIT_POSITION, posicioFinal );
		PlayerPrefs.SetInt(GameSettings.LAST_CIRCUIT_TIME, (int)tempsPartida );
		PlayerPrefs.SetInt(GameSettings.IS_FINAL, 1 );

		if( logroRemontada && partidaGuanyada ) GA.API.Design.NewEvent("LogroRemontada: ");

		StartCoroutine("GameOver");
	}

	private IEnumerator GameOver() {
		yield return new WaitForSeconds(5);

		Application.LoadLevel("home");
	}
}
