/*
 * Registers three named scene builders with EngineHost so that loading a scene by name runs its
 * builder and fills the scene with objects. Each builder creates objects through Make, gives them
 * box colliders through Solid or Trigger, and sets component fields by name through Wire.
 * Components that must reach each other get the same instances passed in: one ExitDoor, music
 * source, black screen and tutorial UI are wired into both statues. Register has to run before the
 * first load, because the host looks builders up by name and has none for an unregistered one.
 */
using Scenes.scripts;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes that the scripts load, wired as the inspector would wire them. The level runs
/// along the ground at y = 0 from x = -4 to x = 60, with a pit from x = 28 to x = 31.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// Shared by both ground pieces and the moving platform, and turned into the player's
    /// groundLayer mask: 1 &lt;&lt; 6 = 64.
    /// </summary>
    private const int GroundLayer = 6;

    /// <summary>
    /// Registering a name again replaces its builder, since the host stores builders in a
    /// dictionary keyed by scene name.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("titlescreen", BuildTitleScreen);
        EngineHost.RegisterScene("DR_Test", BuildLevel);
        EngineHost.RegisterScene("Finished", BuildFinished);
    }

    private static void BuildTitleScreen()
    {
        // GameManager is also made in the level; the copy made by a later load destroys itself in
        // Awake when a kept instance already exists, so the carried state survives the load.
        Make("GameManager").AddComponent<GameManager>();

        GameObject menu = Make("TitleScreen");
        Wire(menu.AddComponent<TitleScreenMenu>(),
            ("titleScreenPanel", Make("TitleScreenPanel", parent: menu)),
            ("settingsPanel", Make("SettingsPanel", parent: menu)),
            ("buttonClickSound", Clip("click")));
    }

    private static void BuildFinished()
    {
        // The end screen's restart button calls RestartGame.
        Make("EndScreen").AddComponent<ExitDoor>();
    }

    private static void BuildLevel()
    {
        Make("GameManager").AddComponent<GameManager>();
        Make("CrystalInventory").AddComponent<CrystalInventory>();

        // Ground, with the left edge at x = -4 and a pit from x = 28 to x = 31.
        Solid(Make("Ground", 12f, -0.5f), 32f, 1f).gameObject.layer = GroundLayer;
        // Ground is centred at 12 with width 32, so it spans -4 to 28; Ground2 is centred at 45.5
        // with width 29, so it spans 31 to 60. Both are 1 high and centred at -0.5, so their tops
        // lie at y = 0.
        Solid(Make("Ground2", 45.5f, -0.5f), 29f, 1f).gameObject.layer = GroundLayer;

        // Same spot as the player's start, so a respawn puts the player back at the beginning.
        GameObject respawnPoint = Make("RespawnPoint", 0f, 0.5f);

        // Bare objects with only a name and a position at the origin.
        for (int i = 1; i <= 4; i++)
            Make("Heart" + i);

        // The player, standing on the ground at x = 0.
        GameObject player = Make("Player", 0f, 0.5f);
        // FlashlightPickup and MovingPlatform react only to colliders with this tag.
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        // A 1-high box centred at y = 0.5 puts the player's bottom edge at y = 0, on the ground's
        // top.
        Solid(player, 0.8f, 1f);
        player.AddComponent<SpriteRenderer>();

        PlayerController controller = player.AddComponent<PlayerController>();
        // Make keeps world coordinates, so (0, 0) here is an offset of (0, -0.5) from the player,
        // which puts the check at the feet.
        controller.groundCheck = Make("GroundCheck", 0f, 0f, player).transform;
        controller.groundLayer = 1 << GroundLayer;
        controller.jumpSound = Clip("jump");
        controller.runSounds = new[] { Clip("step1"), Clip("step2") };
        controller.fallSound = Clip("land");

        player.AddComponent<PlayerAnimation>().animator = player.AddComponent<Animator>();

        GameObject hand = Make("FlashlightHand", 0.4f, 0.5f, player);
        // The light is not wired; Flashlight finds it in Awake as a child of the hand. It has the
        // same world position as the hand, so its offset from the hand is zero.
        Make("FlashlightLight", 0.4f, 0.5f, hand).AddComponent<Light2D>();
        hand.AddComponent<Flashlight>();
        player.AddComponent<PlayerVisuals>().flashlightHandRoot = hand;

        Wire(player.AddComponent<PlayerHealth>(),
            ("respawnPoint", respawnPoint.transform),
            ("deathY", -10f),
            ("loseHeartSound", Clip("lose_heart")),
            ("gainHeartSound", Clip("gain_heart")));

        // x = 5: spikes on the ground, to jump over.
        Solid(Make("Spikes", 5f, 0.25f), 1f, 0.5f).gameObject.AddComponent<SpikeTilemapDamage>();

        // x = 8: a firefly drifting between x = 6 and x = 10.
        GameObject firefly = Trigger(Make("Firefly", 8f, 0.8f), 0.5f, 0.5f).gameObject;
        firefly.AddComponent<SpriteRenderer>();
        // Sits at the firefly's own position, so it moves with it as a child with zero offset.
        Make("FireflyLight", 8f, 0.8f, firefly).AddComponent<Light2D>();
        Wire(firefly.AddComponent<FireflyPickup>(), ("pickupSound", Clip("firefly")));

        // x = 12: the flashlight, with its controls hint.
        GameObject hint = Make("WASDCanvas");
        WASDCanvasController hintController = hint.AddComponent<WASDCanvasController>();
        // FlashlightPickup calls OnFlashlightPickup on this controller when collected, so the same
        // instance is wired into it below.
        hintController.flashlightCanvas = Make("FlashlightControls", parent: hint);
        Wire(Trigger(Make("Flashlight", 12f, 0.5f), 0.6f, 0.6f).gameObject.AddComponent<FlashlightPickup>(),
            ("wasdCanvasController", hintController));

        // x = 16 to 20: a platform 1.5 above the ground, moving right 4 and back.
        GameObject platform = Make("MovingPlatform", 16f, 1.75f);
        // On the ground layer, so it matches the player's groundLayer mask like the ground does.
        platform.layer = GroundLayer;
        // Kinematic, because MovingPlatform drives it by setting its velocity every physics step
        // instead of letting forces act.
        platform.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Solid(platform, 3f, 0.5f);
        // Its range is measured from the position it has at Start, x = 16, and its default
        // moveDistance of 4 takes it to x = 20.
        platform.AddComponent<MovingPlatform>();

        // x = 24: a checkpoint.
        GameObject checkpoint = Trigger(Make("Checkpoint", 24f, 1f), 1f, 2f).gameObject;
        checkpoint.AddComponent<SpriteRenderer>();
        Wire(checkpoint.AddComponent<Checkpoint>(),
            ("normalSprite", Sprite("checkpoint")),
            ("glowingSprite", Sprite("checkpoint_glowing")),
            ("checkpointText", Make("CheckpointText", parent: checkpoint)),
            ("checkpointSound", Clip("checkpoint")));

        // x = 28 to 31: the pit, with a RespawnTrigger in it.
        Trigger(Make("Pit", 29.5f, -3f), 3f, 2f).gameObject.tag = "RespawnTrigger";

        // The holder UI and its tutorial panels.
        GameObject holder = Make("CrystalHolder");
        Image holderImage = holder.AddComponent<Image>();
        Wire(holder.AddComponent<CrystalHolderUI>(),
            ("holderImage", holderImage),
            ("emptyHolder", Sprite("holder_empty")),
            ("sharpOnlyHolder", Sprite("holder_sharp")),
            ("roundOnlyHolder", Sprite("holder_round")),
            ("bothCrystalsHolder", Sprite("holder_both")),
            ("sharpSparkleFX", Make("SharpSparkle", parent: holder)),
            ("roundSparkleFX", Make("RoundSparkle", parent: holder)));

        // The tutorial UI is created before the statues because each statue is wired to this
        // instance.
        GameObject tutorial = Make("HolderTutorial");
        CrystalHolderTutorialUI tutorialUI = tutorial.AddComponent<CrystalHolderTutorialUI>();
        Wire(tutorialUI,
            ("crystalHolder", holder),
            ("holderPanel1", Make("HolderPanel1", parent: tutorial)),
            ("holderPanel2", Make("HolderPanel2", parent: tutorial)),
            ("firstCrystalPanel1", Make("FirstCrystalPanel1", parent: tutorial)),
            ("firstCrystalPanel2", Make("FirstCrystalPanel2", parent: tutorial)),
            ("allCrystalsPanel", Make("AllCrystalsPanel", parent: tutorial)));

        // x = 40 and 43: the statues; x = 47: the exit door.
        GameObject door = Trigger(Make("ExitDoor", 47f, 1f), 1f, 2f).gameObject;
        door.AddComponent<SpriteRenderer>();
        // Kept in a variable because both statues are wired to this same door.
        ExitDoor exitDoor = door.AddComponent<ExitDoor>();
        Wire(exitDoor,
            ("closedDoorSprite", Sprite("door_closed")),
            ("openDoorSprite", Sprite("door_open")),
            ("exitSound", Clip("door_exit")));

        // A bare object that the statues receive.
        GameObject blackScreen = Make("BlackScreen");
        AudioSource music = Make("MainMusic").AddComponent<AudioSource>();
        music.clip = Clip("music");

        // Playing from the start, as a source set to play on awake does.
        music.Play();

        // The filled sprite name comes from the statue name, for example "SharpStatue" gives
        // "SharpStatue_filled".
        foreach ((string name, float x, CrystalStatues.StatueType type) in new[]
                 { ("SharpStatue", 40f, CrystalStatues.StatueType.Sharp), ("RoundStatue", 43f, CrystalStatues.StatueType.Round) })
        {
            // Centred at y = 1 with height 2, each statue trigger spans y = 0 to 2, standing on
            // the ground.
            GameObject statue = Trigger(Make(name, x, 1f), 1f, 2f).gameObject;
            Wire(statue.AddComponent<CrystalStatues>(),
                ("statueType", type),
                ("statueSpriteRenderer", statue.AddComponent<SpriteRenderer>()),
                ("filledSprite", Sprite(name + "_filled")),
                ("crystalPlaceSound", Clip("crystal_place")),
                ("exitDoor", exitDoor),
                ("blackScreen", blackScreen),
                ("doorOpeningSound", Clip("door_opening")),
                ("mainMusicSource", music),
                ("holderTutorialUI", tutorialUI));
        }

        // x = 52 and 56: the crystals, each teleporting the player back to x = 38.
        foreach ((string name, float x, CrystalPickup.CrystalType type) in new[]
                 { ("SharpCrystal", 52f, CrystalPickup.CrystalType.Sharp), ("RoundCrystal", 56f, CrystalPickup.CrystalType.Round) })
        {
            // Each crystal gets its own teleport point object, both at x = 38, and a 1-second
            // pickup clip instead of the default 0.3.
            Wire(Trigger(Make(name, x, 0.5f), 0.6f, 0.6f).gameObject.AddComponent<CrystalPickup>(),
                ("crystalType", type),
                ("teleportPoint", Make(name + "TeleportPoint", 38f, 0.5f).transform),
                ("pickupSound", Clip("crystal_pickup", 1f)));
        }

        GameObject pauseMenu = Make("PauseMenu");
        // The pause menu plays its click through its own AudioSource on the same object.
        Wire(pauseMenu.AddComponent<PauseMenu>(),
            ("pauseMenuPanel", Make("PauseMenuPanel", parent: pauseMenu)),
            ("uiAudioSource", pauseMenu.AddComponent<AudioSource>()),
            ("buttonClickSound", Clip("click")));
    }

    /// <summary>
    /// The position is set before parenting, and setting a parent keeps the world position, so x
    /// and y are world coordinates, not offsets from the parent.
    /// </summary>
    private static GameObject Make(string name, float x = 0f, float y = 0f, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0f);

        if (parent != null)
            go.transform.parent = parent.transform;

        return go;
    }

    /// <summary>
    /// Only the size is set, so the box stays centred on the object.
    /// </summary>
    private static BoxCollider2D Solid(GameObject go, float width, float height)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    /// <summary>
    /// The same box as Solid, switched to a trigger so it reports overlaps instead of blocking
    /// movement.
    /// </summary>
    private static BoxCollider2D Trigger(GameObject go, float width, float height)
    {
        BoxCollider2D box = Solid(go, width, height);
        box.isTrigger = true;
        return box;
    }

    /// <summary>
    /// Fields are looked up by name through the type and its base types, private ones included; a
    /// misspelled name throws an ArgumentException, and a value of the wrong type makes the
    /// reflection call throw.
    /// </summary>
    private static void Wire(Component component, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
            EngineHost.SetField(component, field, value);
    }

    /// <summary>
    /// A sprite with only a name; the status line reports the door's sprite by this name.
    /// </summary>
    private static Sprite Sprite(string name) => new Sprite { name = name };

    /// <summary>
    /// A clip with only a name and a length, 0.3 seconds unless given.
    /// </summary>
    private static AudioClip Clip(string name, float length = 0.3f) => new AudioClip { name = name, length = length };
}
