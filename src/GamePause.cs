using UnityEngine;

/// <summary>
/// Toggles the pause. The pause menu shows only while paused and StaticVariables.bShowPauseMenu.
/// </summary>
public class GamePause : MonoBehaviour {
	public static bool isPaused;
	public GameObject pauseMenu;

	public void OnClick () {
		isPaused = !isPaused;
		Time.timeScale = isPaused ? 0 : 1;
	}

	void Update () {
		pauseMenu.SetActive(isPaused && StaticVariables.bShowPauseMenu);
	}
}
