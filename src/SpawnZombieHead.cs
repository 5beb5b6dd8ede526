using UnityEngine;

/// <summary>
/// Places one zombie head on a lane of a cell.
/// </summary>
public class SpawnZombieHead : MonoBehaviour {
	public GameObject zombieHeadPrefab;

	public void CreateZombieHead (cCell cell) {
		cell.ZombieHeadOnThisCell = (GameObject)Instantiate(zombieHeadPrefab, Obstacles.RandomLanePoint(cell), Quaternion.identity);
	}
}
