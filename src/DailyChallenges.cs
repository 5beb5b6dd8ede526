/*
 * Tracks ten daily challenges that unlock in order and pays a coin reward into the saved coin
 * balance as each one is met. Awake clears the day's saved progress when the stored date string
 * differs from today's. It then loads the completion flags into the static playerDailyChallenges,
 * along with the kill and coin totals from earlier runs today. Start fills in the thresholds. Each
 * frame, Update tests only the first unfinished challenge against this run's distance plus the
 * day's running kills and coins. OnDestroy adds the run's kills and coins to those day totals.
 */
using UnityEngine;

public class DailyChallenges : MonoBehaviour {
	public CharacterScript2 controller;
	public GameScore scorer;
	/// <summary>
	/// Static, so the completion flags are shared by every instance and outlive a scene load; Awake
	/// overwrites them from PlayerPrefs whenever a component wakes.
	/// </summary>
	public static PlayerDailyChallenges playerDailyChallenges;
	/// <summary>
	/// Kills and coins from earlier runs today, read from DAILY_KILLS and DAILY_COINS; Update adds
	/// the current run's counts to these.
	/// </summary>
	public int lastDailyKills;
	public int lastDailyCoins;
	public DailyChallengesConditions[] DChallenges = new DailyChallengesConditions[10];
	public bool bDChallenge1Check;
	public bool bDChallenge2Check;
	public bool bDChallenge3Check;
	public bool bDChallenge4Check;
	public bool bDChallenge5Check;
	public bool bDChallenge6Check;
	public bool bDChallenge7Check;
	public bool bDChallenge8Check;
	public bool bDChallenge9Check;
	public bool bDChallenge10Check;

	void Awake () {
		// On a first launch there is no stored date, so the empty default never matches and the
		// reset runs. The compare uses the local short date string, so the day rolls over at local
		// midnight.
		string lastDate = PlayerPrefs.GetString ("LastDate", string.Empty);
		string today = System.DateTime.Now.ToShortDateString();
		if (lastDate != today) {
			PlayerPrefs.SetString ("LastDate", today);
			// Zeroing both totals and all ten flags together stops a new day from inheriting
			// yesterday's progress. Nothing is saved here; the next PlayerPrefs.Save flushes these
			// writes.
			PlayerPrefs.SetInt ("DAILY_KILLS", 0);
			PlayerPrefs.SetInt ("DAILY_COINS", 0);
			PlayerPrefs.SetInt ("Player_DailyChallenge1", 0);
			PlayerPrefs.SetInt ("Player_DailyChallenge2", 0);
			PlayerPrefs.SetInt ("Player_DailyChallenge3", 0);
			PlayerPrefs.SetInt ("Player_DailyChallenge4", 0);
			PlayerPrefs.SetInt ("Player_DailyChallenge5", 0);
			PlayerPrefs.SetInt ("Player_DailyChallenge6", 0);
			PlayerPrefs.SetInt ("Player_DailyChallenge7", 0);
			PlayerPrefs.SetInt ("Player_DailyChallenge8", 0);
			PlayerPrefs.SetInt ("Player_DailyChallenge9", 0);
			PlayerPrefs.SetInt ("Player_DailyChallenge10", 0);
		}
		// Any stored non-zero value counts as done, although Update only ever writes 1.
		playerDailyChallenges.bChallenge1 = PlayerPrefs.GetInt ("Player_DailyChallenge1", 0) != 0 ? true : false;
		
		playerDailyChallenges.bChallenge2 = PlayerPrefs.GetInt ("Player_DailyChallenge2", 0) != 0 ? true : false;
		
		playerDailyChallenges.bChallenge3 = PlayerPrefs.GetInt ("Player_DailyChallenge3", 0) != 0 ? true : false;
		
		playerDailyChallenges.bChallenge4 = PlayerPrefs.GetInt ("Player_DailyChallenge4", 0) != 0 ? true : false;
		
		playerDailyChallenges.bChallenge5 = PlayerPrefs.GetInt ("Player_DailyChallenge5", 0) != 0 ? true : false;
		
		playerDailyChallenges.bChallenge6 = PlayerPrefs.GetInt ("Player_DailyChallenge6", 0) != 0 ? true : false;
		
		playerDailyChallenges.bChallenge7 = PlayerPrefs.GetInt ("Player_DailyChallenge7", 0) != 0 ? true : false;

		playerDailyChallenges.bChallenge8 = PlayerPrefs.GetInt ("Player_DailyChallenge8", 0) != 0 ? true : false;

		playerDailyChallenges.bChallenge9 = PlayerPrefs.GetInt ("Player_DailyChallenge9", 0) != 0 ? true : false;

		playerDailyChallenges.bChallenge10 = PlayerPrefs.GetInt ("Player_DailyChallenge10", 0) != 0 ? true : false;

		// These are read after the possible reset, so on a new day both totals start at 0.
		lastDailyKills = PlayerPrefs.GetInt ("DAILY_KILLS");
		lastDailyCoins = PlayerPrefs.GetInt ("DAILY_COINS");
	}

	// Use this for initialization
	void Start () {
		// Start runs after Awake and before the first Update, so the thresholds are in place
		// before any check. Challenge 1 needs only 10 distance and has a coin threshold of 0, so
		// it pays a reward of 0.
		DChallenges [0].distance = 10;
		DChallenges [0].kills = 0;
		DChallenges [0].hits = 0;
		DChallenges [0].coins = 0;

		DChallenges [1].distance = 750;
		DChallenges [1].kills = 20;
		DChallenges [1].hits = 0;
		DChallenges [1].coins = 35;

		DChallenges [2].distance = 1000;
		DChallenges [2].kills = 30;
		DChallenges [2].hits = 0;
		DChallenges [2].coins = 50;

		DChallenges [3].distance = 1500;
		DChallenges [3].kills = 45;
		DChallenges [3].hits = 0;
		DChallenges [3].coins = 50;

		DChallenges [4].distance = 2000;
		DChallenges [4].kills = 85;
		DChallenges [4].hits = 0;
		DChallenges [4].coins = 75;

		DChallenges [5].distance = 2500;
		DChallenges [5].kills = 100;
		DChallenges [5].hits = 0;
		DChallenges [5].coins = 85;

		DChallenges [6].distance = 3000;
		DChallenges [6].kills = 150;
		DChallenges [6].hits = 0;
		DChallenges [6].coins = 100;

		DChallenges [7].distance = 3500;
		DChallenges [7].kills = 200;
		DChallenges [7].hits = 0;
		DChallenges [7].coins = 125;

		DChallenges [8].distance = 4500;
		DChallenges [8].kills = 250;
		DChallenges [8].hits = 0;
		DChallenges [8].coins = 150;

		DChallenges [9].distance = 5000;
		DChallenges [9].kills = 300;
		DChallenges [9].hits = 0;
		DChallenges [9].coins = 250;
	}
	
	// Update is called once per frame
	void Update () {
		// The else-if chain tests only the first unfinished challenge, so at most one completes
		// per frame and the next is checked a frame later. Distance counts this run only, while
		// coins and kills include the day's earlier totals. Example: with lastDailyCoins 20 and
		// lastDailyKills 5, a run at 800 distance with 15 coins and 15 kills meets challenge 2
		// (750, 35, 20).
		if (!playerDailyChallenges.bChallenge1) {
			if (GameScore.distanceTravelled >= DChallenges[0].distance
					&& lastDailyCoins + GameScore.coinsCollected >= DChallenges[0].coins 
					&& lastDailyKills + GameScore.zombieKilled >= DChallenges[0].kills) {
				// Setting the in-memory flag stops later frames from paying again, and the stored
				// 1 keeps the challenge done for the rest of the day.
				playerDailyChallenges.bChallenge1 = true;
				PlayerPrefs.SetInt ("Player_DailyChallenge1", 1);
				// The reward equals the challenge's coin threshold (35 for challenge 2). The Save
				// inside updateCoins also flushes the flag written just above.
				updateCoins(DChallenges[0].coins);
			}
		}
		else if (!playerDailyChallenges.bChallenge2) {
			if (GameScore.distanceTravelled >= DChallenges[1].distance
				    && lastDailyCoins + GameScore.coinsCollected >= DChallenges[1].coins 
				    && lastDailyKills + GameScore.zombieKilled >= DChallenges[1].kills) {
				playerDailyChallenges.bChallenge2 = true;
				PlayerPrefs.SetInt ("Player_DailyChallenge2", 1);
				updateCoins(DChallenges[1].coins);
			}
		}
		else if (!playerDailyChallenges.bChallenge3) {
			if (GameScore.distanceTravelled >= DChallenges[2].distance
				    && lastDailyCoins + GameScore.coinsCollected >= DChallenges[2].coins 
				    && lastDailyKills + GameScore.zombieKilled >= DChallenges[2].kills) {
				playerDailyChallenges.bChallenge3 = true;
				PlayerPrefs.SetInt ("Player_DailyChallenge3", 1);
				updateCoins(DChallenges[2].coins);
			}
		}
		else if (!playerDailyChallenges.bChallenge4) {
			if (GameScore.distanceTravelled >= DChallenges[3].distance
				    && lastDailyCoins + GameScore.coinsCollected >= DChallenges[3].coins 
				    && lastDailyKills + GameScore.zombieKilled >= DChallenges[3].kills) {
				playerDailyChallenges.bChallenge4 = true;
				PlayerPrefs.SetInt ("Player_DailyChallenge4", 1);
				updateCoins(DChallenges[3].coins);
			}
		}
		else if (!playerDailyChallenges.bChallenge5) {
			if (GameScore.distanceTravelled >= DChallenges[4].distance
				    && lastDailyCoins + GameScore.coinsCollected >= DChallenges[4].coins 
				    && lastDailyKills + GameScore.zombieKilled >= DChallenges[4].kills) {
				playerDailyChallenges.bChallenge5 = true;
				PlayerPrefs.SetInt ("Player_DailyChallenge5", 1);
				updateCoins(DChallenges[4].coins);
			}
		}
		else if (!playerDailyChallenges.bChallenge6) {
			if (GameScore.distanceTravelled >= DChallenges[5].distance
				    && lastDailyCoins + GameScore.coinsCollected >= DChallenges[5].coins 
				    && lastDailyKills + GameScore.zombieKilled >= DChallenges[5].kills) {
				playerDailyChallenges.bChallenge6 = true;
				PlayerPrefs.SetInt ("Player_DailyChallenge6", 1);
				updateCoins(DChallenges[5].coins);
			}
		}
		else if (!playerDailyChallenges.bChallenge7) {
			if (GameScore.distanceTravelled >= DChallenges[6].distance
				    && lastDailyCoins + GameScore.coinsCollected >= DChallenges[6].coins 
				    && lastDailyKills + GameScore.zombieKilled >= DChallenges[6].kills) {
				playerDailyChallenges.bChallenge7 = true;
				PlayerPrefs.SetInt ("Player_DailyChallenge7", 1);
				updateCoins(DChallenges[6].coins);
			}
		}
		else if (!playerDailyChallenges.bChallenge8) {
			if (GameScore.distanceTravelled >= DChallenges[7].distance
				    && lastDailyCoins + GameScore.coinsCollected >= DChallenges[7].coins 
				    && lastDailyKills + GameScore.zombieKilled >= DChallenges[7].kills) {
				playerDailyChallenges.bChallenge8 = true;
				PlayerPrefs.SetInt ("Player_DailyChallenge8", 1);
				updateCoins(DChallenges[7].coins);
			}
		}
		else if (!playerDailyChallenges.bChallenge9) {
			if (GameScore.distanceTravelled >= DChallenges[8].distance
				    && lastDailyCoins + GameScore.coinsCollected >= DChallenges[8].coins 
				    && lastDailyKills + GameScore.zombieKilled >= DChallenges[8].kills) {
				playerDailyChallenges.bChallenge9 = true;
				PlayerPrefs.SetInt ("Player_DailyChallenge9", 1);
				updateCoins(DChallenges[8].coins);
			}
		}
		else if (!playerDailyChallenges.bChallenge10) {
			// Once challenge 10 is done, every branch is skipped until Awake resets the flags on a
			// later day.
			if (GameScore.distanceTravelled >= DChallenges[9].distance
				    && lastDailyCoins + GameScore.coinsCollected >= DChallenges[9].coins 
				    && lastDailyKills + GameScore.zombieKilled >= DChallenges[9].kills) {
				playerDailyChallenges.bChallenge10 = true;
				PlayerPrefs.SetInt ("Player_DailyChallenge10", 1);
				updateCoins(DChallenges[9].coins);
			}
		}
	}

	/// <summary>
	/// Reads C_COINS, with 0 when absent, adds the reward and saves at once, so the reward persists
	/// even if the run ends abruptly.
	/// </summary>
	void updateCoins (int earned)
	{
		int coins = PlayerPrefs.GetInt("C_COINS", 0);
		coins += earned;
		PlayerPrefs.SetInt("C_COINS", coins);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Folds this run's kills and coins into the day's totals. Without this, later runs today would
	/// start from the old totals. The main menu calls it before it zeroes the run.
	/// </summary>
	public void OnDestroy () {
		// Adds rather than replaces, so each run stacks onto the day's totals. These writes are
		// not saved here.
		lastDailyKills += GameScore.zombieKilled;
		lastDailyCoins += GameScore.coinsCollected;
		PlayerPrefs.SetInt ("DAILY_KILLS", lastDailyKills);
		PlayerPrefs.SetInt ("DAILY_COINS", lastDailyCoins);
	}
}
