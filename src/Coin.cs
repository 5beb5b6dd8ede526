using UnityEngine;

/// <summary>
/// A coin the bed touches counts for the run and is gone.
/// </summary>
public class Coin : MonoBehaviour {
	void OnTriggerEnter (Collider other) {
		if (other.GetComponent<DeathByCollision>() != null)
		{
			GameScore.coinsCollected++;
			Destroy(gameObject);
		}
	}
}
