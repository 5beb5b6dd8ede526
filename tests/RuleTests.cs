/*
 * xUnit tests that drive the game through the Game helper and text commands given to Program.Run,
 * then assert on component fields, static flags and PlayerPrefs. Each test calls Game.Start before
 * driving the game, and tests that cover several cases call it again for each case, optionally
 * with seeded prefs, Parse records and a Facebook user. Several asserts read static state such as
 * DeathByCollision.nHitLimit, CharacterMovement.nHitTimer, GamePause.isPaused and GameScore.hits.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the game's features rest on.</summary>
public class RuleTests
{
    [Fact]
    public void CreateCellsKeepsWidthAndDirectionTransitionsInsideTheirTables()
    {
        // CreateCells is a private instance method, so it is reached through reflection and
        // invoked with 40 as its only argument.
        MethodInfo createCells = typeof(CharacterScript2).GetMethod("CreateCells", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (int seed in new[] { 1, 2, 3 })
        {
            Game.Start();
            // Setting the seed after Game.Start fixes the random sequence for the cell building
            // that follows, so a failing seed can be rerun.
            UnityEngine.Random.seed = seed;
            CharacterScript2 c = Game.Controller;
            for (int phase = 0; phase < 5; phase++)
            {
                // Phase 0 is built without a phase change and phases 1 to 4 each advance once, so
                // five tables are built per seed.
                if (phase > 0) c.ChangePhase(true);
                createCells.Invoke(c, new object[] { 40 });
                Assert.NotInRange(c.nCurIdx1, 4, 5);
            }
            // Only the cells left after the last phase's build are checked here.
            foreach (cCell cell in c.aCells)
            {
                int width = cell.cellTypeInfo["CellWidth"], row = cell.cellTypeInfo["CellDirection"], column = cell.cellTypeInfo["CellOrientation"];
                Assert.InRange(width, 1, 5);
                Assert.InRange(column, 0, 2);
                // The allowed CellDirection range narrows as width grows: width 1 allows 0 to 2,
                // width 2 allows 0 to 1, width 3 is not limited, and widths 4 and 5 must be morgue
                // cells.
                if (width == 1) Assert.InRange(row, 0, 2);
                if (width == 2) Assert.InRange(row, 0, 1);
                if (width >= 4) Assert.Equal(eCelltype.eSpecial_Morgue, cell.type);
            }
        }
    }

    [Fact]
    public void LaneChangesStopAtTheOuterLanes()
    {
        Game.Start();
        Motor m = Game.Controller.motor;
        // Two left presses with 20 frames between them must stop at -1, the outer lane, rather
        // than going further.
        Program.Run("key left");
        Game.Frames(20);
        Program.Run("key left");
        Assert.Equal(-1, m.nDirIdx);
        // From -1, two right presses reach 1; the swipe and tilt after them must not push past it.
        Program.Run("key right");
        Program.Run("key right");
        Game.Frames(20);
        Program.Run("swipe 200 400 90");
        Program.Run("tilt 0.6");
        Assert.Equal(1, m.nDirIdx);
        // A tilt of 0.6 is expected to set the x position to 0.6, compared to two decimals.
        Assert.Equal(0.6f, Game.Controller.transform.position.x, 2);
    }

    [Fact]
    public void AnObstacleHitFromASideLaneMovesTheBedToTheMiddle()
    {
        // Both side lanes are checked, each from a fresh start.
        foreach (string key in new[] { "left", "right" })
        {
            Game.Start();
            Game.Frames(60);
            Program.Run("key " + key);
            Game.Frames(20);
            // An obstacle placed 0.8 ahead; the test waits, within Until's 120 limit, for the
            // first hit before checking that the bed is back in lane 0.
            Game.Ahead(Game.Controller.GetComponent<Obstacles>().obstaclePrefab, 0.8f);
            Assert.True(Game.Until(() => DeathByCollision.nHitLimit == 1, 120));
            Assert.Equal(0, Game.Controller.motor.nDirIdx);
        }
    }

    [Fact]
    public void ContinueWithoutAKeyOpensTheBuyKeyWindowAndTheRunStaysOver()
    {
        Game.Start();
        Assert.Equal("0", Game.Find("KeysLeft").GetComponent<TextMesh>().text);
        // Damage equal to the current health kills the rider; one frame then lets the game-over
        // screen come up before Continue is clicked.
        Game.Health.OnDamage(Game.Health.health);
        Game.Frames(1);
        Game.Click("Continue");
        Assert.NotNull(Game.Find("BuyKeyWindow"));
        // Continue without a key does not revive: the rider stays dead and the game-over root
        // stays active.
        Assert.True(Game.Health.dead);
        Assert.True(Scenes.GameOverRoot.activeSelf);
        Game.Click("CancelBuyKey");
        Assert.Null(Game.Find("BuyKeyWindow"));
        // Opening the key shop from the continue flow must not reopen the buy-key window.
        Game.Click("Continue");
        Game.Click("KeyShop");
        Assert.Null(Game.Find("BuyKeyWindow"));
    }

    [Fact]
    public void ContinueWhilePausedResumesTheGame()
    {
        // One key is seeded so Continue can be used while paused.
        Game.Start(prefs: new { C_KEY = 1 });
        Game.Health.OnDamage(Game.Health.health);
        Program.Run("key escape");
        Assert.True(GamePause.isPaused);
        Game.Click("Continue");
        Assert.False(GamePause.isPaused);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void AHitAboveTheHealthLimitResetsTheSpeedUpAndOneBelowDoesNot()
    {
        Game.Start();
        // From the starting health a one-point hit clears the timer and counts a hit; at health 5
        // the same hit leaves the timer at 25 and hits at 1.
        CharacterMovement.nHitTimer = 25;
        Game.Health.OnDamage(1);
        Assert.Equal(0, CharacterMovement.nHitTimer);
        Assert.Equal(1, GameScore.hits);
        Game.Health.health = 5;
        CharacterMovement.nHitTimer = 25;
        Game.Health.OnDamage(1);
        Assert.Equal(25, CharacterMovement.nHitTimer);
        Assert.Equal(1, GameScore.hits);
        // Health fell from 5 to 4 on the hit before, and an invincible hit must leave it at 4.
        Game.Health.invincible = true;
        Game.Health.OnDamage(1);
        Assert.Equal(4, Game.Health.health);
    }

    [Fact]
    public void ZombiesStandUntilTheRiderIsNearAndNeitherWalkNorBiteOnceItIsDead()
    {
        Game.Start();
        GameObject far = Game.Ahead(Game.Controller.creepSpawn.zombiePrefab, 7, 0);
        Vector3 standing = far.transform.position;
        Game.Frames(5);
        Assert.Equal(standing, far.transform.position);
        // After the rider dies, a zombie placed 2 ahead must not move over 60 frames, and one
        // placed at 0 must not bite or flag a damage hit.
        Game.Health.OnDamage(Game.Health.health);
        GameObject near = Game.Ahead(Game.Controller.creepSpawn.zombiePrefab, 2, 0);
        Vector3 at = near.transform.position;
        Game.Frames(60);
        Assert.Equal(at, near.transform.position);
        Game.Ahead(Game.Controller.creepSpawn.zombiePrefab, 0, 0);
        Game.Frames(2);
        Assert.Equal(0, Game.Health.health);
        Assert.False(HUDUpdation.damageHit);
    }

    [Fact]
    public void ThePhaseStopsAtTheLastOne()
    {
        Game.Start();
        // A distance of 1000 should pass every phase; the creep speed for phase 4 works out as 0.5
        // + 4 × 0.15 = 1.1.
        Game.Controller.motor.fCDistance = 1000;
        Game.Frames(10);
        Assert.Equal(4, Game.Controller.nCurPhase);
        Assert.Equal(0.5f + 4 * 0.15f, CreepStates.creepSpeed, 3);
        Assert.Equal(Game.Controller.aPhases[4].creepTriggerThreshold, Creep.TriggerDistance);
    }

    [Fact]
    public void PowerUpButtonIsHiddenWithoutPowerUpsAndSpeedMovesDoNotStack()
    {
        Game.Start();
        // With no power-ups the click yields exactly one result and no panel opens.
        Assert.Single(Program.Run("click PowerUpButton"));
        Assert.Null(Game.Find("PowerUpPanel"));
        // Two speed moves are owned; equipping twice leaves one, so the second equip takes none.
        Game.Start(prefs: new { C_SPEEDMOVE = 2 });
        Game.Click("PowerUpButton");
        Game.Click("EquipSpeedMoves");
        Game.Click("PowerUpButton");
        Game.Click("EquipSpeedMoves");
        Assert.Equal(1, PlayerPrefs.GetInt("C_SPEEDMOVE"));
    }

    [Fact]
    public void DailyChallengesCompleteInOrderAndANewDayStartsThemAgain()
    {
        // LastDate matches today's short date string, so the seeded kill and coin counts stay;
        // challenge 2 completes only one frame after challenge 1.
        var prefs = new { LastDate = DateTime.Now.ToShortDateString(), DAILY_KILLS = 20, DAILY_COINS = 35 };
        Game.Start(prefs: prefs);
        Game.Controller.motor.fCDistance = 760;
        Assert.True(Game.Until(() => PlayerPrefs.GetInt("Player_DailyChallenge1") == 1, 5));
        Assert.Equal(0, PlayerPrefs.GetInt("Player_DailyChallenge2"));
        Game.Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt("Player_DailyChallenge2"));

        // "yesterday" never equals today's date string, so the flags and counters reset.
        Game.Start(prefs: new { LastDate = "yesterday", Player_DailyChallenge1 = 1, DAILY_KILLS = 20 });
        Assert.Equal(0, PlayerPrefs.GetInt("Player_DailyChallenge1"));
        Assert.Equal(0, PlayerPrefs.GetInt("DAILY_KILLS"));
        Assert.False(DailyChallenges.playerDailyChallenges.bChallenge1);
    }

    [Fact]
    public void LinkingFacebookWithoutAFacebookRecordTagsTheDeviceRecord()
    {
        // UntilSaved looks for the quoted text in saved records; the device record keeps its 30
        // coins and gains the Facebook id.
        Game.Start(parseRecords: new object[] { Records.Device(coins: 30) }, fbUser: "fb-9");
        Game.Click("FacebookButton");
        Assert.True(Game.UntilSaved("\"FBID\":\"fb-9\",\"COINS\":30"));
        Assert.True(Game.UntilSaved("\"NAME\":\"Ann\""));
        Assert.Equal(1, PlayerPrefs.GetInt("FB_ID_EXIST"));
        Assert.Equal("fb-9", PlayerPrefs.GetString("C_UNIQUEID"));
    }

    [Fact]
    public void LinkingFacebookWithAFacebookRecordEmptiesTheDeviceRecord()
    {
        // When a Facebook record exists, the device record is saved with zero coins and its 30
        // coins move to the Facebook record.
        Game.Start(parseRecords: new object[] { Records.Device(spikyBed: 1, coins: 30), Records.Facebook("fb-7") }, fbUser: "fb-7");
        Game.Click("FacebookButton");
        Assert.True(Game.UntilSaved("\"FBID\":\"device-1\",\"COINS\":0"));
        Assert.True(Game.UntilSaved("\"FBID\":\"fb-7\",\"COINS\":30"));
        Assert.Equal(30, PlayerPrefs.GetInt("C_COINS"));
    }

    [Fact]
    public void LinkingFacebookKeepsWhatTheAccountOwns()
    {
        Game.Start(parseRecords: new object[] { Records.Device(coins: 30), Records.Facebook("fb-7", spikyBed: 1) }, fbUser: "fb-7");
        Game.Click("FacebookButton");
        Assert.True(Game.UntilSaved("\"FBID\":\"fb-7\",\"COINS\":30"));
        Assert.Equal(1, PlayerPrefs.GetInt("C_SPIKYBED"));

        // With only a Facebook record, the test polls every 5 ms, up to 400 checks, for the
        // loading screen to close.
        Game.Start(parseRecords: new object[] { Records.Facebook("fb-7", coins: 100, spikyBed: 1) }, fbUser: "fb-7");
        Game.Click("FacebookButton");
        Assert.True(Game.Until(() => { System.Threading.Thread.Sleep(5); return Game.Find("Loading") == null; }, 400));
        Assert.Equal(1, PlayerPrefs.GetInt("C_SPIKYBED"));
        Assert.Equal(100, PlayerPrefs.GetInt("C_COINS"));
        // Wait wraps the query's failure in AggregateException; none is found because no record
        // was saved with zero coins.
        Assert.Throws<AggregateException>(() => Parse.ParseObject.GetQuery("ZombieStats").WhereEqualTo("COINS", 0).FirstAsync().Wait());
    }

    [Fact]
    public void LinkingFacebookWithNoUserLeavesTheGameUnlinked()
    {
        // With no Facebook user the link never completes and the loading screen stays up.
        Game.Start(parseRecords: new object[] { Records.Device(coins: 30) });
        Game.Click("FacebookButton");
        Game.Frames(30);
        Assert.Equal(0, PlayerPrefs.GetInt("FB_ID_EXIST"));
        Assert.NotNull(Game.Find("Loading"));
    }
}
