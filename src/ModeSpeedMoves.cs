using UnityEngine;
using System.Collections;

/// <summary>
/// A timed speed boost: while it lasts the rider runs speedFactor times faster and the bed cannot
/// be hurt. At its end CharacterMovement snaps back to normal speed.
/// </summary>
public class ModeSpeedMoves : MonoBehaviour {
	public CharacterScript2 controller;
	public float duration = 5;
	public float speedFactor = 2;

	public void OnClick () {
		StartCoroutine(SpeedMoves());
	}

	IEnumerator SpeedMoves () {
		CharacterHealth health = controller._TempRef;
		health.invincible = true;
		float end = Time.time + duration;
		while (Time.time < end)
		{
			controller.motor.SpeedFwd = controller.motor.SpeedFwdTmp * speedFactor;
			yield return null;
		}
		health.invincible = false;
		StaticVariables.alreadyInSpeedMove = false;
		StaticVariables.speedAfterSppedMoves = true;
	}
}
