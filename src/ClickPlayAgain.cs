/*
 * Restarts the sd2 scene. On click it frees unused assets, starts loading the scene asynchronously
 * and raises the static bPlayAgain flag.
 */
using UnityEngine;
using System.Collections;

public class ClickPlayAgain : MonoBehaviour {

	public GameOverMenu gameOverRef;
	public GamePause pauseRef;
	public CutsceneManager cutsceneRef;
	/// <summary>
	/// Static, so it survives the scene load, but the Start of any instance sets it back to false.
	/// </summary>
	public static bool bPlayAgain;
    void Start () 
	{
		gameOverRef=GameObject.Find("GameOverMenuRoot").GetComponent<GameOverMenu>();
		bPlayAgain=false;
	}
	
	public bool OnClick()
	{
		Resources.UnloadUnusedAssets();

		Application.LoadLevelAsync("sd2");
		bPlayAgain=true;
		return true;
	}
	
	IEnumerator LoadingLevel()
	{
		while(Application.isLoadingLevel)
		{
			
			yield return new WaitForSeconds(0.01f);
		}
		
	}
}
