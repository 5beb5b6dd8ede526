/*
 * Leaves a run for the sd2 scene. On click it ends daily challenges, zeroes scores, calls the
 * controller's AppQuit, destroys the controller and loads the scene.
 */
using UnityEngine;
using System.Collections;

public class ClickMainMenu : MonoBehaviour {
	
	public GameOverMenu gameOverRef;
	public GamePause pauseRef;
	public CharacterScript2 controller;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	public bool OnClick()
	{
		controller.GetComponent<DailyChallenges> ().OnDestroy ();
		GameScore.SetAllToZero ();
		controller.AppQuit ();
		Destroy (controller.gameObject);
		Application.LoadLevel("sd2");

		// Static, so the flag outlives the scene load, and GameStartManager then quits on Escape.
		StaticVariables.bExitOnEscape = true;
		return true;
	}
	
	IEnumerator LoadingLevel()
	{
		gameOverRef.showLoadingText=true;
		yield return new WaitForSeconds(0.01f);
		Application.LoadLevelAsync("sd2");

		
	}
}
