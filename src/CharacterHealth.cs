/*
 * Applies damage to the player. Each hit lowers health and picks a hurt sound. At zero or below it
 * stores the high score and coin total in PlayerPrefs, shows game over and stops the motor;
 * ContinueGame can then spend a stored key to revive. Speed values live on the parent's
 * CharacterScript2 motor, shared with CharacterMovement, and damage that leaves enough health
 * resets CharacterMovement's static speed-up timer.
 */
using UnityEngine;
using System.Collections;

public class CharacterHealth : MonoBehaviour
{
	public GameOver gameOverRef;
	public GamePause pauseObject;
	public int maxHealth;
	public int health;
	public bool invincible = false;
	public bool dead = false;
	public bool visited = false;
	public GameObject damagePrefab;
	public GameObject zombieDeathSplat;
	public CharacterScript2 controller;
	public GameOver gameOverComponent;
	public ClickPlayAgain playAgainRef;
	
	/// <summary>
	/// Forward speed captured on every OnDamage call and again in DeathDelay, then written back by
	/// ContinueGame after a revive.
	/// </summary>
	public float __orignalSpeed;
	
	CharacterScript2 main;
	
	bool	GameContinued = false;
	int		_tempKey = 0;
	int randomChoiceForSound;
	// Use this for initialization
	void Start()
	{
		controller = transform.parent.GetComponent<CharacterScript2>();
		main = transform.parent.GetComponent<CharacterScript2>();
	}
	
	public void OnDamage(int amount)
	{
	    __orignalSpeed = main.motor.SpeedFwd;
		if(invincible == true)
		{
			return;
		}
		if(amount < 0)
		{
			return;
		}
		health -= amount;
		// The integer overload of Random.Range excludes its maximum, so this yields 0 or 1 and
		// picks between the two damage lines evenly.
		randomChoiceForSound = Random.Range(0, 2);
		
		if(randomChoiceForSound == 0)
		SoundManager.dialogCurrState = DialogSoundTypes.Damage1;
		else
		SoundManager.dialogCurrState = DialogSoundTypes.Damage2;
		if( health <= 0)
		{
			dead = true;
			SoundManager.dialogCurrState = DialogSoundTypes.GameOver;
		    int tempScore = GameScore.CalculateScore();
		    // The comparison is strict, so matching the stored best leaves it and both flags
		    // untouched.
		    if(tempScore > PlayerPrefs.GetInt("C_HIGHSCORE",0))
		    {
		        PlayerPrefs.SetInt( "C_HIGHSCORE", tempScore);
		        PlayerPrefs.SetInt("Sealed",0);
		        PlayerPrefs.SetInt("Posted",0);
		    }
		    int tempCoins = PlayerPrefs.GetInt("C_COINS",0);
		    // Each zombie killed adds one coin on top of the collected ones, e.g. 40 stored + 12
		    // collected + 5 kills saves 57.
		    tempCoins += GameScore.coinsCollected;
		    tempCoins += GameScore.zombieKilled;
		    PlayerPrefs.SetInt( "C_COINS", tempCoins);
		    PlayerPrefs.SetInt("Sealed",0);
		        PlayerPrefs.SetInt("Posted",0);
		    GameScore.CalculateScore();
		    
		    GameContinued = false;
		    gameOverRef.EnableGameOver();
		    main.DeleteExistingCreeps();
		    main.DeleteExistingObstacles();
		    controller.motor.enabled = false;
		    if(controller != null)
		    {
		        StartCoroutine("DeathDelay");
		    }
		}
		else if(health >= maxHealth * ( controller.aPhases[controller.nCurPhase].fHealthLimit ))
		{
		    CharacterMovement.nHitTimer = 0;
		    CharacterMovement.fTimerCount = 0;
		    controller.motor.SpeedFwdTmp = controller.aPhases[controller.nCurPhase].fFwdSpeed;
		    controller.motor.SpeedFwdLimitUp = controller.motor.SpeedFwdTmp * 2;
		    controller.motor.SpeedFwdLimitDown = controller.motor.SpeedFwdTmp * 0.7f;
		    GameScore.hits++;
		}
	}
	IEnumerator DeathDelay()
	{
	    __orignalSpeed = main.motor.SpeedFwd;
	    // Zeroing speed halts the rider until ContinueGame restores __orignalSpeed.
	    main.motor.SpeedFwd = 0;
	    SoundManager.playerCurrState = PlayerSoundState.Dead;
		yield return new WaitForSeconds(4);
	}
	/// <summary>
	/// Spends one stored key to revive with full health; with no key held nothing changes.
	/// </summary>
	public void ContinueGame()
	{
	    _tempKey = PlayerPrefs.GetInt("C_KEY",0);
	    Debug.Log(_tempKey);
	    if(_tempKey > 0)
	    {
		    controller.motor.enabled = true;
		    GameContinued = true;
		    health = maxHealth;
		    dead = false;
		    DeathByCollision.nHitLimit = 3;
		    StaticVariables.bShowPauseMenu = false;
		    if(GamePause.isPaused == true)
		    {
		        pauseObject.OnClick();
		    }
		    main.motor.SpeedFwd = __orignalSpeed;
		    gameOverRef.DisableGameOver();
		    // The compound assignment inside the call stores the already-decremented key count.
		    PlayerPrefs.SetInt("C_KEY", _tempKey -= 1);
	    }
	}
}
