using UnityEngine;

/// <summary>
/// A zombie. It stands until the rider comes within TriggerDistance, then walks toward it. Touching
/// the bed bites; a shot or the blades kill it. Once the rider is dead it neither walks nor bites.
/// </summary>
public class Creep : MonoBehaviour {
	public static float TriggerDistance = 4.2f;
	bool walking;

	void Update () {
		CharacterHealth rider = StaticVariables.characterHealthReference;
		if (rider == null || rider.dead)
			return;
		Vector3 toRider = rider.transform.position - transform.position;
		toRider.y = 0;
		if (!walking && toRider.magnitude > TriggerDistance)
			return;
		walking = true;
		transform.position += toRider.normalized * CreepStates.creepSpeed * Time.deltaTime;
	}

	void OnTriggerEnter (Collider other) {
		CharacterHealth rider = StaticVariables.characterHealthReference;
		if (other.tag == "Blades")
		{
			Die();
		}
		else if (other.GetComponent<DeathByCollision>() != null && !rider.dead)
		{
			rider.OnDamage(1);
			HUDUpdation.damageHit = true;
		}
	}

	public void Die () {
		GameScore.zombieKilled++;
		Destroy(gameObject);
	}
}
