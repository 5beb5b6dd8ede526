using UnityEngine;

/// <summary>
/// Places one power-up on a lane of a cell.
/// </summary>
public class PowerUpSpawn : MonoBehaviour {
	public GameObject powerUpPrefab;

	public void CreatePowerUp (cCell cell) {
		cell.powerUpOnThisCell = (GameObject)Instantiate(powerUpPrefab, Obstacles.RandomLanePoint(cell), Quaternion.identity);
	}
}
