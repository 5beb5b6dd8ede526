using UnityEngine;

/// <summary>
/// Lays coins on every waypoint of a morgue cell's lanes.
/// </summary>
public class CoinSpawn : MonoBehaviour {
	public GameObject coinPrefab;

	public void CreateCoins (cCell cell) {
		foreach (Vector3[] lane in Obstacles.Lanes(cell))
			foreach (Vector3 point in lane)
				cell.coinsOnIndividualCell.Add((GameObject)Instantiate(coinPrefab, point, Quaternion.identity));
	}
}
