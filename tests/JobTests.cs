/*
 * Plays the example's scenes through Game and Program's text commands, one fact per game
 * behaviour: menus, pausing, track, lanes, phases, hits, pickups, saving, the store, daily
 * challenges, the Facebook merge and sounds. Each fact opens with Game.Start, which puts the
 * game's statics back, writes the given PlayerPrefs and Parse records to fresh temporary files and
 * seeds Random, so no fact sees another's state. Time moves only through Game.Frames, Game.Until
 * and commands. Until's frame count is a limit, and a false result fails the assert. Records
 * builds the ZombieStats rows handed to Game.Start as Parse data.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each thing the game does, played through the example's scenes.</summary>
public class JobTests
{
    [Fact]
    public void MainMenuPlayLoadsTheGameAndQuitQuits()
    {
        Game.Start("menu");
        Program.Run("button Play");
        Assert.Equal("sd2", Engine.Scene);
        // The menu is started a second time for Quit, because after Play the running scene is sd2.
        Game.Start("menu");
        Program.Run("button Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void GameStartHidesTheStartScreenAndEscapePausesAndResumes()
    {
        Game.Start();
        // Game.Find goes through GameObject.Find, which returns only objects active in the
        // hierarchy, so null here and below means hidden or destroyed.
        Assert.Null(Game.Find("StartScreen"));
        Program.Run("key escape");
        Assert.True(GamePause.isPaused);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Game.Find("PauseMenu"));
        // With timeScale 0, Time.Advance gives deltaTime 0, which is why an exact float comparison
        // after 30 frames can hold.
        float distance = Game.Controller.motor.fCDistance;
        Game.Frames(30);
        Assert.Equal(distance, Game.Controller.motor.fCDistance);
        Program.Run("key escape");
        Assert.False(GamePause.isPaused);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Game.Find("PauseMenu"));
    }

    [Fact]
    public void TrackIsBuiltAheadAndRemovedBehind()
    {
        Game.Start();
        CharacterScript2 c = Game.Controller;
        // A fresh run starts with 9 cells; the 900-frame limit gives the track time to add more.
        Assert.Equal(9, c.aCells.Count);
        cCell first = (cCell)c.aCells[0];
        Assert.True(Game.Until(() => c.aCells.Count > 9, 900));
        Assert.DoesNotContain(first, c.aCells.Cast<cCell>());
        // first.obj still holds a reference after destruction, so this uses UnityEngine.Object's
        // ==, under which a destroyed object equals null; Assert.Null would fail.
        Assert.True(first.obj == null);
        for (int i = 1; i < c.aCells.Count; i++)
            Assert.True(((cCell)c.aCells[i]).fMagDistance > ((cCell)c.aCells[i - 1]).fMagDistance);
    }

    [Fact]
    public void RiderRidesFromCellToCellAndSpeedsUpWithTime()
    {
        Game.Start();
        CharacterScript2 c = Game.Controller;
        cCell start = c.motor.curPlatform;
        // On reaching a new cell it is marked visited, and the speed is still exactly phase 0's.
        Assert.True(Game.Until(() => c.motor.curPlatform != start, 300));
        Assert.True(c.motor.curPlatform.bVisited);
        Assert.Equal(c.aPhases[0].fFwdSpeed, c.motor.SpeedFwdTmp);
        // Compared against the current phase's base speed, so growth within a phase is what
        // counts, not a jump from a phase change.
        Assert.True(Game.Until(() => c.motor.SpeedFwdTmp > c.aPhases[c.nCurPhase].fFwdSpeed * 1.1f, 900));
    }

    [Fact]
    public void LaneChangesByKeyTiltAndSwipe()
    {
        Game.Start();
        Motor m = Game.Controller.motor;
        Program.Run("key left");
        Assert.Equal(-1, m.nDirIdx);
        Game.Frames(20);
        // xUnit rounds both values to 2 decimals, so x must lie within about 0.005 of -0.6.
        Assert.Equal(-0.6f, Game.Controller.transform.position.x, 2);
        Program.Run("tilt 0.5");
        Assert.Equal(0, m.nDirIdx);
        // Tilt goes back to 0 before the swipes, so the lanes seen next follow from the swipes.
        Program.Run("tilt 0");
        Program.Run("swipe 200 400 80");
        Assert.Equal(1, m.nDirIdx);
        Program.Run("swipe 200 400 -30");
        Assert.Equal(1, m.nDirIdx);
    }

    [Fact]
    public void PhaseGoesUpOnceTheDistancePassesItsThreshold()
    {
        Game.Start();
        CharacterScript2 c = Game.Controller;
        Assert.True(Game.Until(() => c.nCurPhase > 0, 900));
        // The phase rises by exactly one step, with distanceTravelled at most 0.1 past 10.
        Assert.Equal(1, c.nCurPhase);
        Assert.InRange(GameScore.distanceTravelled, 10, 10.1f);
        Assert.Equal(c.aPhases[1].fFwdSpeed, c.motor.SpeedFwdTmp);
        Assert.Equal(0.65f, CreepStates.creepSpeed, 3);
    }

    [Fact]
    public void ObstacleCostsAHitAndMovesTheBedAndTheLastHitKills()
    {
        Game.Start();
        Game.Frames(60);
        GameObject obstacle = Game.Controller.GetComponent<Obstacles>().obstaclePrefab;
        Game.Ahead(obstacle, 0.8f);
        // nHitLimit starts at 2, as the barrel fact also shows; the first obstacle leaves 1 and
        // pushes the bed one lane left.
        Assert.True(Game.Until(() => DeathByCollision.nHitLimit == 1, 120));
        Assert.Equal(-1, Game.Controller.motor.nDirIdx);
        Assert.False(Game.Health.dead);
        Game.Frames(40);
        // The 40 frames give motor input back before the second obstacle is placed.
        Assert.True(StaticVariables.takeMotorInput);
        Game.Ahead(obstacle, 0.8f);
        Assert.True(Game.Until(() => Game.Health.dead, 120));
        Assert.Equal(0, Game.Health.health);
        Assert.True(Scenes.GameOverRoot.activeSelf);
    }

    [Fact]
    public void RadioBarrelCostsFiftyPointsAndBlowsUpButNoHit()
    {
        Game.Start();
        Game.Frames(60);
        GameObject barrel = Game.Ahead(Game.Controller.GetComponent<Obstacles>().radioBarrelPrefab, 0.8f);
        // barrel == null relies on the destroyed-equals-null rule, so it turns true once the
        // barrel is destroyed.
        Assert.True(Game.Until(() => barrel == null, 120));
        Assert.Equal(-50, GameScore.TotalScore);
        Assert.Equal(2, DeathByCollision.nHitLimit);
    }

    [Fact]
    public void ZombiesSpawnAheadWalkUpAndBiteWithAFlash()
    {
        Game.Start();
        CharacterScript2 c = Game.Controller;
        // This wait only shows the spawner fills some cell; the zombie followed next is a separate
        // copy placed 3 ahead at ground height.
        Assert.True(Game.Until(() => c.aCells.Cast<cCell>().Any(cell => cell.creepsOnIndividualCell.Count > 0), 900));
        GameObject zombie = Game.Ahead(c.creepSpawn.zombiePrefab, 3, 0);
        Vector3 standing = zombie.transform.position;
        int health = Game.Health.health;
        Assert.True(Game.Until(() => Game.Health.health < health, 150));
        Assert.True(zombie.transform.position.z < standing.z);
        Assert.True(HUDUpdation.damageHit);
        // The flash is looked up one frame after damageHit is set; within 60 frames it must be
        // gone and the flag cleared.
        Game.Frames(1);
        GameObject flash = Game.Find("DamageFlash");
        Assert.NotNull(flash);
        Assert.True(flash.GetComponent<UITexture>().enabled);
        Assert.True(Game.Until(() => Game.Find("DamageFlash") == null, 60));
        Assert.False(HUDUpdation.damageHit);
    }

    [Fact]
    public void ATapOnAZombieAheadKillsIt()
    {
        Game.Start();
        GameObject zombie = Game.Ahead(Game.Controller.creepSpawn.zombiePrefab, 5, 0);
        // 240, 400 is the middle of the stub's 480 by 800 screen.
        Program.Run("tap 240 400");
        Assert.Equal(1, GameScore.zombieKilled);
        Assert.True(zombie == null);
    }

    [Fact]
    public void MorgueCellsGetCoinsAndTheBedCollectsThem()
    {
        Game.Start();
        CharacterScript2 c = Game.Controller;
        c.ChangePhase(true);
        // Writing fCDistance puts the rider 0.1 past cell 5 without riding there.
        c.motor.fCDistance = ((cCell)c.aCells[5]).fMagDistance + 0.1f;
        Game.Frames(2);
        cCell morgue = c.aCells.Cast<cCell>().First(cell => cell.type == eCelltype.eSpecial_Morgue);
        Assert.Equal(15, morgue.coinsOnIndividualCell.Count);
        GameObject coin = Game.Ahead(c.GetComponent<CoinSpawn>().coinPrefab, 0.8f);
        Assert.True(Game.Until(() => coin == null, 120));
        Assert.Equal(1, GameScore.coinsCollected);
    }

    [Fact]
    public void DeathStoresHighScoreAndCoinsWithKillsAndShowsGameOver()
    {
        Game.Start(prefs: new { C_COINS = 3, C_HIGHSCORE = 1 });
        Game.Frames(200);
        // 3 saved coins + 12 collected + 5 kills = the 20 stored coins expected; any real score
        // beats the saved high score of 1.
        GameScore.coinsCollected = 12;
        GameScore.zombieKilled = 5;
        Game.Health.health = 1;
        Game.Ahead(Game.Controller.creepSpawn.zombiePrefab, 0.8f, 0);
        Assert.True(Game.Until(() => Game.Health.dead, 120));
        Assert.Equal(GameScore.CalculateScore(), PlayerPrefs.GetInt("C_HIGHSCORE"));
        Assert.True(PlayerPrefs.GetInt("C_HIGHSCORE") > 1);
        Assert.Equal(20, PlayerPrefs.GetInt("C_COINS"));
        Assert.True(Scenes.GameOverRoot.activeSelf);
        Assert.False(Game.Controller.motor.enabled);
        Assert.Equal(0, Game.Controller.motor.SpeedFwd);
    }

    [Fact]
    public void ContinueSpendsAKeyAndRevives()
    {
        Game.Start(prefs: new { C_KEY = 2 });
        Assert.Equal("2", Game.Find("KeysLeft").GetComponent<TextMesh>().text);
        Game.Frames(100);
        Assert.Null(Game.Find("KeysLeftDialog"));
        // Damage equal to the whole health kills at once, which opens game over so Continue can be
        // clicked.
        Game.Health.OnDamage(Game.Health.health);
        Game.Click("Continue");
        Assert.False(Game.Health.dead);
        Assert.Equal(Game.Health.maxHealth, Game.Health.health);
        // After a continue the hit limit is 3, one above the starting 2, and one of the 2 keys is
        // spent.
        Assert.Equal(3, DeathByCollision.nHitLimit);
        Assert.Equal(1, PlayerPrefs.GetInt("C_KEY"));
        Assert.False(Scenes.GameOverRoot.activeSelf);
        float distance = Game.Controller.motor.fCDistance;
        Game.Frames(30);
        Assert.True(Game.Controller.motor.fCDistance > distance);
    }

    [Fact]
    public void PlayAgainAndMainMenuStartANewRun()
    {
        Game.Start();
        Game.Frames(100);
        Game.Health.OnDamage(Game.Health.health);
        Game.Frames(1);
        CharacterScript2 before = Game.Controller;
        Game.Click("PlayAgain");
        // PlayAgain rebuilds the scene, so the controller is a new object.
        Assert.NotSame(before, Game.Controller);
        Assert.True(ClickPlayAgain.bPlayAgain);
        Game.Frames(1);
        Assert.Equal(0, GameScore.distanceTravelled, 1);
        Game.Health.OnDamage(Game.Health.health);
        Game.Frames(1);
        before = Game.Controller;
        GameScore.zombieKilled = 4;
        // Read before the click because MainMenu destroys this controller; DAILY_KILLS must then
        // equal it plus the 4 kills set above.
        int dailyKills = before.GetComponent<DailyChallenges>().lastDailyKills;
        Game.Click("MainMenu");
        Assert.True(before == null);
        Assert.Equal(dailyKills + 4, PlayerPrefs.GetInt("DAILY_KILLS"));
        // MainMenu keeps scene sd2 and sets bExitOnEscape, so escape now quits rather than
        // pausing.
        Assert.Equal("sd2", Engine.Scene);
        Assert.True(StaticVariables.bExitOnEscape);
        Program.Run("key escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PowerUpsHealthSpeedMovesAndBlades()
    {
        Game.Start(prefs: new { C_HEALTH = 1, C_SPEEDMOVE = 1, C_CAGE = 1 });
        Game.Frames(60);
        // Health is lowered to 3 so the health power-up has something to refill.
        Game.Health.health = 3;
        Game.Click("PowerUpButton");
        Game.Click("EquipHealth");
        Assert.Equal(Game.Health.maxHealth, Game.Health.health);
        Assert.Equal(0, PlayerPrefs.GetInt("C_HEALTH"));
        Assert.Null(Game.Find("PowerUpPanel"));

        Game.Click("PowerUpButton");
        Game.Click("EquipSpeedMoves");
        Assert.True(Game.Health.invincible);
        Assert.Equal(Game.Controller.motor.SpeedFwdTmp * 2, Game.Controller.motor.SpeedFwd, 3);
        Assert.True(Game.Until(() => !StaticVariables.alreadyInSpeedMove, 200));
        Assert.False(Game.Health.invincible);

        Game.Click("PowerUpButton");
        Game.Click("EquipCage");
        // Instantiate adds the (Clone) suffix and FindChild searches only direct children, so the
        // blades must sit straight under the controller.
        Assert.NotNull(Game.Controller.transform.FindChild("BladesOfGlory(Clone)"));
        GameObject zombie = Game.Ahead(Game.Controller.creepSpawn.zombiePrefab, 0.9f, 0);
        Game.Frames(1);
        Assert.True(zombie == null);
        Assert.Equal(1, GameScore.zombieKilled);
        Game.Frames(1);
        Assert.False(Game.Find("PowerUpButton").GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void StoreTabsShowOnePanelAtATime()
    {
        Game.Start();
        Game.Click("BedsTab");
        Assert.NotNull(Game.Find("StorePanelBeds"));
        // Tab state is read from the name of the tab's texture.
        Assert.Equal("BedsTabOn", Game.Find("BedsTab").GetComponent<UITexture>().mainTexture.name);
        Game.Click("WeaponsTab");
        Assert.NotNull(Game.Find("StorePanelWeapons"));
        Assert.Null(Game.Find("StorePanelBeds"));
        Assert.Equal("BedsTabOff", Game.Find("BedsTab").GetComponent<UITexture>().mainTexture.name);
    }

    [Fact]
    public void ADailyChallengePaysItsCoinsOnceADay()
    {
        string today = DateTime.Now.ToShortDateString();
        // The 40 expected is 5 saved coins plus the 35 of DAILY_COINS, paid once distance reaches
        // 760 with challenge 1 done.
        var prefs = new { LastDate = today, Player_DailyChallenge1 = 1, DAILY_KILLS = 20, DAILY_COINS = 35, C_COINS = 5 };
        Game.Start(prefs: prefs);
        Game.Controller.motor.fCDistance = 760;
        Game.Frames(2);
        Assert.Equal(1, PlayerPrefs.GetInt("Player_DailyChallenge2"));
        Assert.Equal(40, PlayerPrefs.GetInt("C_COINS"));
        // LoadLevel takes effect only at the end of a frame, so frames run before the new
        // controller is used; the second 760 must not pay again.
        Application.LoadLevel("sd2");
        Game.Frames(2);
        Scenes.Controller.motor.fCDistance = 760;
        Game.Frames(2);
        Assert.Equal(40, PlayerPrefs.GetInt("C_COINS"));
    }

    [Fact]
    public void LinkingFacebookMergesTheDeviceRecord()
    {
        Game.Start(parseRecords: new object[] { Records.Device(spikyBed: 1, health: 2, coins: 30), Records.Facebook("fb-7", coins: 100, health: 1) }, fbUser: "fb-7");
        Game.Click("FacebookButton");
        // UntilSaved strips spaces and newlines before matching; the Facebook record gets 100 + 30
        // = 130 coins and the device record drops to 0.
        Assert.True(Game.UntilSaved("\"FBID\":\"fb-7\",\"COINS\":130"));
        Assert.True(Game.UntilSaved("\"FBID\":\"device-1\",\"COINS\":0"));
        Assert.Equal(1, PlayerPrefs.GetInt("C_SPIKYBED"));
        // Health merges as 2 + 1 = 3, and the spiky bed comes from the device record.
        Assert.Equal(3, PlayerPrefs.GetInt("C_HEALTH"));
        Assert.Equal(130, PlayerPrefs.GetInt("C_COINS"));
        // Ann is the FB_FIRST_NAME that Game.Start sets along with the user id.
        Assert.Equal("Ann", Game.Find("ProfileName").GetComponent<UILabel>().text);
    }

    [Fact]
    public void BedAndWeaponComeFromPlayerPrefs()
    {
        Game.Start(prefs: new { PLAYER_ACTIVE_BED = 2, PLAYER_ACTIVE_WEAPON = 3 });
        // Both objects are Instantiate copies, hence the (Clone) suffix.
        Assert.Equal("SpikyBed(Clone)", Game.Controller.bed.name);
        Assert.Equal("Shotgun(Clone)", Game.Controller.weapon.name);
        Assert.Same(Game.Controller.transform, Game.Controller.bed.transform.parent);
        Assert.Same(Game.Controller.bed.GetComponent<CharacterHealth>(), StaticVariables.characterHealthReference);
    }

    [Fact]
    public void SoundsPlayOnceForDamageDeathAndPowerUps()
    {
        Game.Start(prefs: new { C_HEALTH = 1 });
        // Empties the log first, so only lines from here on are checked.
        Engine.TakeLog();
        Game.Health.OnDamage(1);
        Game.Frames(2);
        Assert.Single(Engine.TakeLog(), l => l == "sound: Damage1" || l == "sound: Damage2");
        Game.Click("PowerUpButton");
        Game.Click("EquipHealth");
        Game.Frames(1);
        Game.Health.OnDamage(Game.Health.health);
        Game.Frames(2);
        // After the health power-up and a killing hit, the sound lines must be exactly these
        // three, in this order.
        Assert.Equal(new[] { "sound: Health", "sound: GameOver", "sound: Dead" }, Engine.TakeLog().Where(l => l.StartsWith("sound")));
        Assert.Equal(DialogSoundTypes.None, SoundManager.dialogCurrState);
    }
}

/// <summary>Parse records of the game's ZombieStats class.</summary>
public static class Records
{
    public static object Device(int spikyBed = 0, int health = 0, int coins = 0)
    {
        // device-1 matches the DEVICE_ID that Game.Start sets.
        return Stats("device-1", spikyBed, health, coins);
    }

    /// <summary>
    /// coins comes before spikyBed here, unlike in Stats, so callers pass it by name.
    /// </summary>
    public static object Facebook(string fbId, int coins = 0, int spikyBed = 0, int health = 0) { return Stats(fbId, spikyBed, health, coins); }

    static object Stats(string fbId, int spikyBed, int health, int coins)
    {
        // objectId is the id plus -record, for example fb-7-record; every other counter is 0 and
        // NAME is empty.
        return new
        {
            className = "ZombieStats", objectId = fbId + "-record", FBID = fbId, COINS = coins, HIGHSCORE = 0, STEAMBED = 0, SPIKYBED = spikyBed,
            CHAINSAWBED = 0, DUALCHAINSAWBED = 0, COFFINBED = 0, AK47 = 0, CROSSBOW = 0, SHOTGUN = 0, REVOLVER = 0, HEALTH = health,
            KEY = 0, SPEEDMOVE = 0, CAGE = 0, ZOMBIEHEAD = 0, NAME = "", ADSFREE = 0
        };
    }
}
