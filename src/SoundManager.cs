using UnityEngine;

public enum DialogSoundTypes { None, Damage1, Damage2, GameOver, ObstacleDeath1, ObstacleDeath2, ObstacleDeath3 }
public enum PlayerSoundState { None, Dead }
public enum PowerupSoundTypes { None, Health, SpeedMoves, BladesOfGlory }

/// <summary>
/// Plays the clip of a state once when the state is set, then sets it back to None. Each clip array
/// is indexed by its enum.
/// </summary>
public class SoundManager : MonoBehaviour {
	public static DialogSoundTypes dialogCurrState;
	public static PlayerSoundState playerCurrState;
	public static PowerupSoundTypes powerupCurrState;
	public AudioClip[] dialogClips;
	public AudioClip[] playerClips;
	public AudioClip[] powerupClips;

	void Update () {
		AudioSource source = GetComponent<AudioSource>();
		if (dialogCurrState != DialogSoundTypes.None)
		{
			source.PlayOneShot(dialogClips[(int)dialogCurrState]);
			dialogCurrState = DialogSoundTypes.None;
		}
		if (playerCurrState != PlayerSoundState.None)
		{
			source.PlayOneShot(playerClips[(int)playerCurrState]);
			playerCurrState = PlayerSoundState.None;
		}
		if (powerupCurrState != PowerupSoundTypes.None)
		{
			source.PlayOneShot(powerupClips[(int)powerupCurrState]);
			powerupCurrState = PowerupSoundTypes.None;
		}
	}
}
