using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places obstacles on a cell's lanes: plain ones tagged Obstacle, or now and then a radio barrel.
/// </summary>
public class Obstacles : MonoBehaviour {
	public GameObject obstaclePrefab;
	public GameObject radioBarrelPrefab;

	public void CreateObstacles (cCell cell, int count) {
		if (!cell.spawnObstaclesOrNot)
			return;
		for (int i = 0; i < count; i++)
		{
			GameObject prefab = Random.Range(0, 4) == 0 ? radioBarrelPrefab : obstaclePrefab;
			cell.ObstaclesOnIndividualCell.Add((GameObject)Instantiate(prefab, RandomLanePoint(cell), Quaternion.identity));
		}
	}

	/// <summary>
	/// The cell's lanes that it has, left to right.
	/// </summary>
	public static List<Vector3[]> Lanes (cCell cell) {
		List<Vector3[]> lanes = new List<Vector3[]>();
		foreach (Vector3[] lane in new Vector3[][] { cell.fixedWaypointsL, cell.fixedWaypoints, cell.fixedWaypointsR })
			if (lane != null)
				lanes.Add(lane);
		return lanes;
	}

	/// <summary>
	/// The middle waypoint of one of the cell's lanes, picked at random.
	/// </summary>
	public static Vector3 RandomLanePoint (cCell cell) {
		List<Vector3[]> lanes = Lanes(cell);
		return lanes[Random.Range(0, lanes.Count)][2];
	}
}
