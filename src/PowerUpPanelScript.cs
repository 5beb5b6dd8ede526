using UnityEngine;

/// <summary>
/// The panel that the EquipPowerUp buttons sit under.
/// </summary>
public class PowerUpPanelScript : MonoBehaviour {
	public CharacterScript2 controller;
	public ModeSpeedMoves SpeedMovesButton;
}
