using UnityEngine;

/// <summary>
/// A radio barrel on the track; hit by the bed, it blows up and is gone.
/// </summary>
public class RadioBarrelTrigger : MonoBehaviour {
	public void Explode (int dirIdx) {
		Destroy(gameObject);
	}
}
