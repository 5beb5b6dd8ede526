using UnityEngine;

/// <summary>
/// Places zombies on a cell, at its spawn points or else on its lanes.
/// </summary>
public class CreepSpawn : MonoBehaviour {
	public GameObject zombiePrefab;

	public void SpawnCreeps (cCell cell, int count) {
		if (!cell.spawnZombieOrNot)
			return;
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = cell.spawnPointsInCaseOfForward.Count > 0 ? cell.spawnPointsInCaseOfForward[Random.Range(0, cell.spawnPointsInCaseOfForward.Count)] : Obstacles.RandomLanePoint(cell);
			cell.creepsOnIndividualCell.Add((GameObject)Instantiate(zombiePrefab, pos, Quaternion.identity));
		}
	}
}
