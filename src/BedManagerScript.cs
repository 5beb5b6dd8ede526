/*
 * Holds the bed's Animation, the same one Scenes.Bed gives DeathByCollision as hitAnimation.
 */
using UnityEngine;

public class BedManagerScript : MonoBehaviour {
	public Animation bedAnimRef;
}
