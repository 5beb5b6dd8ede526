/*
 * Spends one stored power-up of the configured type on click and applies it through the parent's
 * PowerUpPanelScript. Health refills the player to its maximum. A speed move clicks the panel's
 * speed button, at most once while a speed move is active. A cage spawns the blades prefab at the
 * controller. Each spend writes Sealed as 0 and sets the sound state. Every click, whatever the
 * type, ends by calling the power-up button's handler, which flips the panel.
 */
using UnityEngine;

public class EquipPowerUp : MonoBehaviour {

	public PowerupsTypes currType;

    public GameObject powerUpBtn;
	void OnClick () {
		
		if(currType==PowerupsTypes.Health)
		{
			// The stored count is read and decremented without a check here, so a count of 1
			// becomes 0.
			int health=PlayerPrefs.GetInt("C_HEALTH", 0);
			PlayerPrefs.SetInt("C_HEALTH", health-1);
            PlayerPrefs.SetInt("Sealed", 0);
                transform.parent.GetComponent<PowerUpPanelScript>().controller._TempRef.health = transform.parent.GetComponent<PowerUpPanelScript>().controller._TempRef.maxHealth;
                SoundManager.powerupCurrState = PowerupSoundTypes.Health;

		}
		else if(currType==PowerupsTypes.SpeedMoves)
		{
            // While a speed move is already running, nothing is spent or triggered, but the panel
            // toggle below still runs.
            if (!StaticVariables.alreadyInSpeedMove)
            {
                int speedMoves = PlayerPrefs.GetInt("C_SPEEDMOVE", 0);
                PlayerPrefs.SetInt("C_SPEEDMOVE", speedMoves - 1);
                PlayerPrefs.SetInt("Sealed", 0);
                transform.parent.GetComponent<PowerUpPanelScript>().SpeedMovesButton.OnClick();
                StaticVariables.alreadyInSpeedMove = true;
                SoundManager.powerupCurrState = PowerupSoundTypes.SpeedMoves;
            }
			
		}
		else if(currType==PowerupsTypes.Cage)
		{

			int cage=PlayerPrefs.GetInt("C_CAGE", 0);
			PlayerPrefs.SetInt("C_CAGE", cage-1);
			PlayerPrefs.SetInt("Sealed", 0);
			GameObject blades = (GameObject)Instantiate(transform.parent.GetComponent<PowerUpPanelScript>().controller.bladesOfGlory,transform.parent.GetComponent<PowerUpPanelScript>().controller.transform.position, Quaternion.identity);
			// Parenting to the controller makes the blades move with it.
			blades.transform.parent = transform.parent.GetComponent<PowerUpPanelScript>().controller.transform;
            SoundManager.powerupCurrState = PowerupSoundTypes.BladesOfGlory;
		}

        // Using the button's own handler keeps its show flag in step with the panel.
        powerUpBtn.GetComponent<ClickPowerUpEquip>().OnClick();
    }
	
	
}
