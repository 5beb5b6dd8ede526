using UnityEngine;

/// <summary>
/// The rider's weapon: a shot is a ray from the main camera through the tapped point, and a zombie
/// it hits dies.
/// </summary>
public class WeaponAttack : MonoBehaviour {
	public GameObject muzzle;
	public Camera mainCamera;

	public void Fire (Vector3 screenPoint) {
		RaycastHit hit;
		if (Physics.Raycast(mainCamera.ScreenPointToRay(screenPoint), out hit))
		{
			Creep creep = hit.collider.GetComponent<Creep>();
			if (creep != null)
				creep.Die();
		}
	}
}
