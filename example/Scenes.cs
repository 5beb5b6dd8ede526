/*
 * Builds the menu and sd2 scenes in code and registers each builder with Engine. BuildGame first
 * makes the prefabs for pickups and hazards, then the first cell p00 in the scene and one cell
 * prefab per eCelltype value. It then makes the player with its spawners and score, the sound and
 * spawn managers, and the HUD with its buttons. Last, it wires all of these into the rider's
 * CharacterScript2. Objects are made inactive where they start hidden. Controller and GameOverRoot
 * are published for Program.State.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds the game's two scenes in code, with placeholder art: objects with transforms, colliders
/// and renderers, no meshes. "menu" holds the GUIManager; "sd2" is the game.
/// </summary>
public static class Scenes
{
    /// <summary>Cells are placed this far apart for a z scale of 4.</summary>
    const float CellSpacing = 4.4449f;
    /// <summary>
    /// The x offsets of the left, middle and right lanes; index i matches LaneNames[i].
    /// </summary>
    static readonly float[] LaneX = { -0.6f, 0, 0.6f };
    static readonly string[] LaneNames = { "WaypointsL", "Waypoints", "WaypointsR" };

    /// <summary>The rider of the sd2 scene built last.</summary>
    public static CharacterScript2 Controller { get; private set; }
    /// <summary>
    /// Set by BuildGame. Program.State reads its activeSelf as the gameover flag.
    /// </summary>
    public static GameObject GameOverRoot { get; private set; }

    public static void Register()
    {
        // The menu scene holds a single object carrying the GUIManager.
        Engine.RegisterScene("menu", () => Make("GUIManager").AddComponent<GUIManager>());
        Engine.RegisterScene("sd2", BuildGame);
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y and z are relative to the parent, or to the
    /// world when it is null. An object made with active false starts hidden.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The object gets a renderer with a material of its own name. The caller uses the object that
    /// Engine.Prefab returns, not the one made here.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged")
    {
        GameObject go = Make(name);
        go.tag = tag;
        go.AddComponent<Renderer>().material = new Material(name);
        return Engine.Prefab(go);
    }

    /// <summary>
    /// Boxes are triggers unless trigger is false. In this file only Button passes false.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger = true)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>A button of the UI: NGUI needs a collider to click it.</summary>
    static GameObject Button(string name, Transform parent, bool active = true)
    {
        GameObject go = Make(name, parent, 0, 0, 0, active);
        // A unit solid box at the centre, which the click command checks for being enabled.
        Box(go, Vector3.one, Vector3.zero, false);
        return go;
    }

    static Material[] Materials(string name)
    {
        // Five materials named with suffixes 0 to 4, e.g. "SingleHall0" to "SingleHall4".
        Material[] materials = new Material[5];
        for (int i = 0; i < materials.Length; i++) materials[i] = new Material(name + i);
        return materials;
    }

    /// <summary>
    /// A cell: pivot at its start, z scale 4, three lanes of five waypoints from its start to where
    /// the next cell begins (rising or falling with a ramp), and spawn points.
    /// </summary>
    static GameObject Cell(eCelltype type, Transform parent)
    {
        // The object takes the enum name, e.g. "eMiddle1Forward". BuildGame renames the scene's
        // first cell to p00.
        GameObject cell = Make(type.ToString(), parent);
        cell.transform.localScale = new Vector3(1, 1, 4);
        Renderer floor = cell.AddComponent<Renderer>();
        floor.material = new Material("Floor");
        // PlatformReference gets the floor renderer only; its cell record is left unset here.
        cell.AddComponent<PlatformReference>().platformRendererRef = floor;
        string name = type.ToString();
        // A name with "Up" rises 0.39 over the cell and one with "Down" falls 0.4061; any other
        // stays flat. "Up" is checked first, so it wins if a name holds both.
        float rise = name.Contains("Up") ? 0.5f - 0.11f : name.Contains("Down") ? -0.5f + 0.0939f : 0;
        for (int lane = 0; lane < 3; lane++)
        {
            Transform waypoints = Make(LaneNames[lane], cell.transform).transform;
            // Waypoint k sits at local z k*4.4449/16 and y 0.12+rise*k/4. With the z scale of 4,
            // k=4 lands at world z 4.4449, where the next cell starts. On an Up cell it lands at y
            // 0.51.
            for (int k = 0; k < 5; k++)
                Make("Waypoint" + k, waypoints, LaneX[lane], 0.12f + rise * k / 4, k * CellSpacing / 16);
        }
        // One spawn point per lane at local z 0.75, which is 3 units into the cell after scaling.
        Transform spawnPoints = Make("SpawnPoints", cell.transform).transform;
        for (int lane = 0; lane < 3; lane++)
            Make("SpawnPoint" + lane, spawnPoints, LaneX[lane], 0, 0.75f);
        // Morgue cells get eight drawers, four at x -1 and four at x 1, each side at local z 0,
        // 0.25, 0.5 and 0.75.
        if (type == eCelltype.eSpecial_Morgue)
        {
            Transform drawers = Make("WallDrawers", cell.transform).transform;
            for (int i = 0; i < 8; i++) Make("Drawer" + i, drawers, i < 4 ? -1 : 1, 0.5f, (i % 4) * 0.25f);
        }
        return cell;
    }

    /// <summary>
    /// A bed has 10 health, an Animation and a child trigger box carrying DeathByCollision. Coin
    /// and Creep recognise the bed by that DeathByCollision component.
    /// </summary>
    static GameObject Bed(string name, GameObject scorePopup, GameObject radioBarrel)
    {
        GameObject bed = Prefab(name);
        Animation animation = bed.AddComponent<Animation>();
        bed.AddComponent<BedManagerScript>().bedAnimRef = animation;
        CharacterHealth health = bed.AddComponent<CharacterHealth>();
        health.maxHealth = health.health = 10;
        GameObject hitBox = Make("BedCollider", bed.transform);
        Box(hitBox, new Vector3(0.6f, 0.5f, 1), new Vector3(0, 0.25f, 0));
        DeathByCollision collision = hitBox.AddComponent<DeathByCollision>();
        collision.bedObjects = new GameObject[] { bed };
        collision.hitAnimation = animation;
        collision.scorePopupPrefab = scorePopup;
        collision.radioBarrelPrefab = radioBarrel;
        return bed;
    }

    static AudioClip[] Clips(Type states)
    {
        string[] names = Enum.GetNames(states);
        AudioClip[] clips = new AudioClip[names.Length];
        // Slot 0 is left null because value 0 of each sound enum is None, which SoundManager never
        // plays. Clip i takes the name of value i.
        for (int i = 1; i < names.Length; i++) clips[i] = new AudioClip(names[i]);
        return clips;
    }

    static void BuildGame()
    {
        // Hazard and pickup prefabs come first because the spawners and beds below take them as
        // fields.
        GameObject scorePopup = Prefab("ScorePopup");
        scorePopup.AddComponent<TextMesh>();
        GameObject obstacle = Prefab("Obstacle", "Obstacle");
        Box(obstacle, new Vector3(0.5f, 0.6f, 0.3f), new Vector3(0, 0.3f, 0));
        GameObject radioBarrel = Prefab("RadioBarrel", "RadioBarrel");
        radioBarrel.AddComponent<RadioBarrelTrigger>();
        Box(radioBarrel, new Vector3(0.5f, 0.6f, 0.5f), new Vector3(0, 0.3f, 0));
        GameObject zombie = Prefab("Zombie");
        zombie.AddComponent<Creep>();
        Box(zombie, new Vector3(0.5f, 1.6f, 0.5f), new Vector3(0, 0.8f, 0));
        GameObject coin = Prefab("Coin");
        coin.AddComponent<Coin>();
        Box(coin, new Vector3(0.3f, 0.3f, 0.3f), Vector3.zero);
        // The tag "Blades" is what Creep checks to die when the blades touch it.
        GameObject blades = Prefab("BladesOfGlory", "Blades");
        Box(blades, new Vector3(1.8f, 1, 2), new Vector3(0, 0.3f, 0.77f));

        GameObject cells = Make("Cells");
        // p00 is built straight into the scene under Cells. The prefabs below have no parent and
        // go through Engine.Prefab.
        GameObject p00 = Cell(eCelltype.eMiddle1Forward, cells.transform);
        p00.name = "p00";
        GameObject[] cellPrefabs = new GameObject[26];
        // One prefab per eCelltype value from 0 to 25, stored so that prefab i is cell type i.
        for (int i = 0; i < cellPrefabs.Length; i++) cellPrefabs[i] = Engine.Prefab(Cell((eCelltype)i, null));

        // The rider starts just above and behind the start of p00.
        GameObject player = Make("Player", null, 0, 0.1204007f, -0.7671061f);
        CharacterScript2 controller = player.AddComponent<CharacterScript2>();
        CharacterMovement movement = player.AddComponent<CharacterMovement>();
        movement.SpeedHoriz = 3;
        movement.takeAccelerometerInput = true;
        Obstacles obstacles = player.AddComponent<Obstacles>();
        obstacles.obstaclePrefab = obstacle;
        obstacles.radioBarrelPrefab = radioBarrel;
        player.AddComponent<CoinSpawn>().coinPrefab = coin;
        player.AddComponent<InteractiveNPOSpawn>().interactiveNPOPrefab = Prefab("InteractiveNPO");
        player.AddComponent<PowerUpSpawn>().powerUpPrefab = Prefab("PowerUp");
        player.AddComponent<SpawnZombieHead>().zombieHeadPrefab = Prefab("ZombieHead");
        DailyChallenges challenges = player.AddComponent<DailyChallenges>();
        challenges.controller = controller;
        // GameScore sits on the same object as CharacterScript2, which its Start finds with
        // GetComponent.
        challenges.scorer = player.AddComponent<GameScore>();
        // The main camera is a child of the player, 0.8 up and 0.3 back, and is handed to the
        // controller below.
        Camera mainCamera = Make("Main Camera", player.transform, 0, 0.8f, -0.3f).AddComponent<Camera>();

        GameObject spawnManager = Make("SpawnManager");
        spawnManager.AddComponent<CreepSpawn>().zombiePrefab = zombie;
        GameObject sound = Make("SoundManager");
        sound.AddComponent<AudioSource>();
        SoundManager sounds = sound.AddComponent<SoundManager>();
        sounds.dialogClips = Clips(typeof(DialogSoundTypes));
        sounds.playerClips = Clips(typeof(PlayerSoundState));
        sounds.powerupClips = Clips(typeof(PowerupSoundTypes));

        // The UI sits far from the track, so shots and triggers never meet it.
        GameObject hud = Make("HUD", null, 1000, 0, 0);
        Make("Camera", hud.transform).AddComponent<Camera>();
        // The flash starts hidden, with its texture off. HUDUpdation turns both on when damageHit
        // is set, and FadeTexture fades it.
        GameObject damageFlash = Make("DamageFlash", hud.transform, 0, 0, 0, false);
        UITexture flashTexture = damageFlash.AddComponent<UITexture>();
        flashTexture.enabled = false;
        damageFlash.AddComponent<FadeTexture>().fadingTexture = flashTexture;
        hud.AddComponent<HUDUpdation>().damageFlash = damageFlash;
        // GamePause sits on a Button so it has the collider that click needs. Its pause menu
        // starts hidden.
        GamePause pause = Button("GamePause", hud.transform).AddComponent<GamePause>();
        pause.pauseMenu = Make("PauseMenu", hud.transform, 0, 0, 0, false);
        GameObject keysLeft = Make("KeysLeftDialog", hud.transform);
        TextMesh keysLeftText = Make("KeysLeft", keysLeft.transform).AddComponent<TextMesh>();
        keysLeft.AddComponent<DisableContinueDialog>().keysLeftTxt = keysLeftText;

        GameObject powerUpButton = Button("PowerUpButton", hud.transform);
        powerUpButton.AddComponent<UITexture>();
        ClickPowerUpEquip equip = powerUpButton.AddComponent<ClickPowerUpEquip>();
        // The panel starts hidden, so its Equip buttons cannot be found by click until it is
        // shown.
        equip.powerupsPanel = Make("PowerUpPanel", hud.transform, 0, 0, 0, false);
        PowerUpPanelScript panel = equip.powerupsPanel.AddComponent<PowerUpPanelScript>();
        panel.controller = controller;
        // SpeedMovesButton has no collider, and both the panel and the controller share this one
        // ModeSpeedMoves.
        panel.SpeedMovesButton = Make("SpeedMovesButton", hud.transform).AddComponent<ModeSpeedMoves>();
        panel.SpeedMovesButton.controller = controller;
        // One Equip button per power-up, e.g. "EquipHealth", each pointing back at the power-up
        // button.
        foreach (PowerupsTypes type in Enum.GetValues(typeof(PowerupsTypes)))
        {
            EquipPowerUp button = Button("Equip" + type, equip.powerupsPanel.transform).AddComponent<EquipPowerUp>();
            button.currType = type;
            button.powerUpBtn = powerUpButton;
        }

        GameObject store = Make("Store", hud.transform);
        GameObject bedsPanel = Make("StorePanelBeds", store.transform, 0, 0, 0, false);
        GameObject weaponsPanel = Make("StorePanelWeapons", store.transform, 0, 0, 0, false);
        GameObject bedsTabObject = Button("BedsTab", store.transform);
        bedsTabObject.AddComponent<UITexture>();
        ClickInventoryBeds bedsTab = bedsTabObject.AddComponent<ClickInventoryBeds>();
        GameObject weaponsTabObject = Button("WeaponsTab", store.transform);
        weaponsTabObject.AddComponent<UITexture>();
        ClickInventoryWeapons weaponsTab = weaponsTabObject.AddComponent<ClickInventoryWeapons>();
        // Index 0 holds each tab's off texture and index 1 its on texture.
        bedsTab.bedBtnTextures = new Texture[] { new Texture { name = "BedsTabOff" }, new Texture { name = "BedsTabOn" } };
        weaponsTab.weaponBtnTextures = new Texture[] { new Texture { name = "WeaponsTabOff" }, new Texture { name = "WeaponsTabOn" } };
        bedsTab.storePanelBeds = weaponsTab.storePanelBeds = bedsPanel;
        bedsTab.storePanelWeapons = weaponsTab.storePanelWeapons = weaponsPanel;
        // Each tab holds the other so that opening one can switch the other off. Both share the
        // two hidden panels.
        bedsTab._disableWeaponsRef = weaponsTab;
        weaponsTab._disableBedRef = bedsTab;

        FBConnect facebook = Button("FacebookButton", hud.transform).AddComponent<FBConnect>();
        facebook.ProfileName = Make("ProfileName", facebook.transform).AddComponent<UILabel>();
        facebook.ProfileScore = Make("ProfileScore", facebook.transform).AddComponent<UILabel>();
        facebook.Loading = Make("Loading", facebook.transform, 0, 0, 0, false);

        // The key shop window starts hidden and holds the cancel and key shop buttons.
        GameObject buyKeyWindow = Make("BuyKeyWindow", hud.transform, 0, 0, 0, false);
        Button("CancelBuyKey", buyKeyWindow.transform).AddComponent<ClickCancelBuyContinue>();
        Button("KeyShop", buyKeyWindow.transform).AddComponent<ClickContinueKeyShopBtn>();

        GameOver gameOver = Make("GameOver", hud.transform).AddComponent<GameOver>();
        // The menu root starts inactive, so State shows gameover=False until
        // GameOver.EnableGameOver shows it.
        GameOverRoot = gameOver.gameOverMenuRoot = Make("GameOverMenuRoot", gameOver.transform, 0, 0, 0, false);
        GameOverMenu gameOverMenu = GameOverRoot.AddComponent<GameOverMenu>();
        gameOverMenu.label = Make("LoadingLabel", GameOverRoot.transform, 0, 0, 0, false);
        gameOverMenu.buttons = Make("Buttons", GameOverRoot.transform);
        ClickPlayAgain playAgain = Button("PlayAgain", gameOverMenu.buttons.transform).AddComponent<ClickPlayAgain>();
        playAgain.pauseRef = pause;
        ClickMainMenu mainMenu = Button("MainMenu", gameOverMenu.buttons.transform).AddComponent<ClickMainMenu>();
        mainMenu.gameOverRef = gameOverMenu;
        mainMenu.pauseRef = pause;
        mainMenu.controller = controller;
        // Continue opens the hidden key window and holds the controller as its central object.
        ClickOnContinueKey continueKey = Button("Continue", gameOverMenu.buttons.transform).AddComponent<ClickOnContinueKey>();
        continueKey.buyContinueKeyWindow = buyKeyWindow;
        continueKey.centralObject = controller;

        GameStartManager start = Make("GameStartManager").AddComponent<GameStartManager>();
        start.pauseObj = pause;
        start.MainMenuCamera = Make("MainMenuCamera").AddComponent<Camera>();
        start.HUD = Make("StartScreen");

        controller.gameOverRef = gameOver;
        controller.pauseScript = pause;
        controller.speedMoves = panel.SpeedMovesButton;
        controller.mainCamera = mainCamera;
        controller.spawnManager = spawnManager;
        controller.prefabs = cellPrefabs;
        // Five door prefabs, in this order, with the doors between walls and three doors as
        // separate prefabs.
        controller.doors = new GameObject[] { Prefab("DoorLeft"), Prefab("DoorMiddle"), Prefab("DoorRight"), Prefab("Door2Left"), Prefab("Door2Right") };
        controller.Pre_DoorBwWalls = Prefab("DoorBetweenWalls");
        controller.ThreeDoors = Prefab("ThreeDoors");
        controller.weaponPrefabs = new GameObject[5];
        string[] weapons = { "Pistol", "AK47", "Crossbow", "Shotgun", "Revolver" };
        for (int i = 0; i < weapons.Length; i++)
        {
            controller.weaponPrefabs[i] = Prefab(weapons[i]);
            // Each weapon gets a WeaponAttack, but its muzzle and main camera are not set here.
            controller.weaponPrefabs[i].AddComponent<WeaponAttack>();
        }
        string[] beds = { "Bed", "SteamBed", "SpikyBed", "ChainsawBed", "DualChainsawBed", "CoffinBed" };
        controller.bedPrefabs = new GameObject[beds.Length];
        // All six beds share the one score popup and radio barrel prefab.
        for (int i = 0; i < beds.Length; i++) controller.bedPrefabs[i] = Bed(beds[i], scorePopup, radioBarrel);
        controller.bladesOfGlory = blades;
        controller.singleHallMaterials = Materials("SingleHall");
        controller.multipleHallMaterials = Materials("MultipleHall");
        controller.intersectionMaterials = Materials("Intersection");
        controller.Muzzle = Make("Muzzle", player.transform, 0, 0.3f, 1);
        controller.HUD = hud.transform;
        // newPs is the Cells parent that holds p00.
        controller.newPs = cells.transform;
        controller.p00 = p00;
        // Controller is published only after every field is wired, and State reads it from here.
        Controller = controller;
    }
}
