using UnityEngine;

/// <summary>
/// Places one interactive object on a lane of a cell.
/// </summary>
public class InteractiveNPOSpawn : MonoBehaviour {
	public GameObject interactiveNPOPrefab;

	public void CreateInteractiveNPO (cCell cell) {
		cell.interactiveNPOOnThisCell = (GameObject)Instantiate(interactiveNPOPrefab, Obstacles.RandomLanePoint(cell), Quaternion.identity);
	}
}
