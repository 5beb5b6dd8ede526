/*
 * On click, reads the stored continue-key count and either opens the buy-key window or continues
 * the game through the bed's CharacterHealth.
 */
using UnityEngine;

public class ClickOnContinueKey : MonoBehaviour {

	public GameObject buyContinueKeyWindow;
	public CharacterScript2 centralObject;
    int keys;
    void Start()
    {
    }
    void OnClick()
    {
        keys = PlayerPrefs.GetInt("C_KEY");
        
		// Only a count of exactly zero opens the shop; a negative count falls through to
		// continuing.
		if (keys == 0)
		{		
            buyContinueKeyWindow.SetActive(true);
		}
		else
		{
		
				centralObject.bed.GetComponent<CharacterHealth>().ContinueGame();
		}
        StaticVariables.shouldPlaySounds = true;

	}
}
