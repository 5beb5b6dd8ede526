using UnityEngine;

/// <summary>
/// The run's figures. They are zeroed when a run starts; the distance follows the motor, and the
/// phase goes up once the distance passes the current phase's threshold.
/// </summary>
public class GameScore : MonoBehaviour {
	public static int TotalScore;
	public static int coinsCollected;
	public static int zombieKilled;
	public static int hits;
	public static float distanceTravelled;

	CharacterScript2 controller;

	void Start () {
		SetAllToZero ();
		controller = GetComponent<CharacterScript2>();
	}

	void Update () {
		distanceTravelled = controller.motor.fCDistance;
		if (controller.nCurPhase < controller.aPhases.Length - 1 && distanceTravelled > controller.aPhases[controller.nCurPhase].nDistanceThreshold)
		{
			controller.ChangePhase(true);
		}
	}

	public static void SetAllToZero () {
		TotalScore = 0;
		coinsCollected = 0;
		zombieKilled = 0;
		hits = 0;
		distanceTravelled = 0;
	}

	/// <summary>
	/// The whole distance plus TotalScore, which barrels lower.
	/// </summary>
	public static int CalculateScore () {
		return (int)distanceTravelled + TotalScore;
	}
}
