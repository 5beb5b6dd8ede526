/*
 * Forces portrait orientation and a 0.65 menu camera aspect on start, clears a pause that carried
 * over, and routes Escape to quitting or to the pause toggle.
 */
using UnityEngine;



public class GameStartManager : MonoBehaviour
{
	public GamePause pauseObj;
    public Camera MainMenuCamera;
    public GameObject HUD;

	void Start ()
	{
		Screen.orientation = ScreenOrientation.Portrait;
        MainMenuCamera.aspect = 0.65f;
		if(GamePause.isPaused)
		{
		 	pauseObj.OnClick();
		}
        HUD.SetActive(false);
	}

	void Update ()
	{


		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(StaticVariables.bExitOnEscape)
			{
				Application.Quit();
			}
			else
			{
				StaticVariables.bShowPauseMenu=false;
			pauseObj.OnClick();
			}
			
			// Runs after either branch, so bShowPauseMenu is false only while pauseObj.OnClick
			// runs.
			StaticVariables.bShowPauseMenu=true;

		}
	}




}
