using UnityEngine;

/// <summary>
/// Shows and hides the game-over menu root, which holds the play-again, main-menu and continue
/// buttons.
/// </summary>
public class GameOver : MonoBehaviour {
	public GameObject gameOverMenuRoot;
	public CharacterHealth playerHealth;

	public void EnableGameOver () {
		gameOverMenuRoot.SetActive(true);
	}

	public void DisableGameOver () {
		gameOverMenuRoot.SetActive(false);
	}

	public void GetPlayerHealth () {
		playerHealth = StaticVariables.characterHealthReference;
	}
}
