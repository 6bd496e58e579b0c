/*
 * Checks the crystals, statues, exit door, crystal holder image and holder tutorials. Each test
 * starts from Play.Level() and drives the game through Play's Put, PutAt and Run steps. It then
 * checks the shared CrystalInventory and GameManager singletons, what is shown, which sounds were
 * played and where the player stands. Several tests set inventory flags on the singleton directly
 * and follow with a Run step, so that the holder and statues have a step in which to react.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CrystalTests
{
    /// <summary>
    /// This is read again on each use, so it always follows the current CrystalInventory.Instance.
    /// </summary>
    private static CrystalInventory Inventory => CrystalInventory.Instance;

    [Fact]
    public void CrystalPickupGivesTheCrystalHealsRefillsTeleportsAndIsGone()
    {
        Play.Level();
        Play.PutAt("Flashlight");
        // These steps let the hand's Flashlight start after the pickup before its battery is set
        // on the next line.
        Play.Run("- 2");
        Play.Player.GetComponentInChildren<Flashlight>().batteryPercentage = 10f;
        // Battery and hearts are lowered first so that the pickup's refill to 100 and heal back to
        // 4 can be seen. The "- 40" lets the hit's respawn finish before the crystal is touched.
        Play.Player.GetComponent<PlayerHealth>().TakeDamage(1);
        Play.Run("- 40");

        Play.PutAt("SharpCrystal", 3);

        Assert.True(Inventory.hasSharpCrystal);
        Assert.False(Inventory.hasRoundCrystal);
        Assert.Equal(4, Play.Hearts);
        Assert.Equal(100f, GameManager.Instance.Battery);
        Assert.Equal(1, Play.Sounds("crystal_pickup"));
        // 38 is where the pickup sends the player. The exact comparison means the teleport sets
        // the position rather than moving the player towards it.
        Assert.Equal(38f, Play.Player.transform.position.x);
        Assert.False(Play.Shown("SharpCrystal"));
    }

    [Fact]
    public void StatuesTakeOnlyTheirCrystalAndBothOpenTheDoorAfterTheBlackScreen()
    {
        Play.Level();
        Play.PutAt("SharpStatue");
        // Touching a statue with no crystal in hand opens the first holder tutorial panel.
        Assert.True(Play.Shown("HolderPanel1"));

        // The wrong crystal is refused.
        Inventory.hasRoundCrystal = true;
        Play.PutAt("SharpStatue");
        // A refused crystal stays in the inventory and the statue stays empty.
        Assert.False(Inventory.sharpPlaced);
        Assert.True(Inventory.hasRoundCrystal);

        Play.PutAt("RoundStatue");
        Assert.True(Inventory.roundPlaced);
        Assert.False(Inventory.hasRoundCrystal);
        Assert.Equal("RoundStatue_filled", Play.Get<SpriteRenderer>("RoundStatue").sprite.name);
        Assert.Equal(1, Play.Sounds("crystal_place"));
        // With only one statue filled, the door stays closed and no black screen starts.
        Assert.Equal("door_closed", Play.Get<SpriteRenderer>("ExitDoor").sprite.name);
        Assert.False(Play.Shown("BlackScreen"));

        Inventory.hasSharpCrystal = true;
        Play.PutAt("SharpStatue");
        // This matches the line AudioSource.Stop writes for a clip named music. The second placed
        // crystal stops the music and starts the door sequence.
        Assert.Equal(1, Play.Sounds("stopped music"));
        Assert.Equal(1, Play.Sounds("door_opening"));
        Assert.True(Play.Shown("BlackScreen"));

        // The door opens only once the black screen is over, somewhere between 100 and 130 steps
        // after the second crystal is placed.
        Play.Run("- 100");
        Assert.Equal("door_closed", Play.Get<SpriteRenderer>("ExitDoor").sprite.name);
        Play.Run("- 30");
        Assert.Equal("door_open", Play.Get<SpriteRenderer>("ExitDoor").sprite.name);
        Assert.False(Play.Shown("BlackScreen"));
    }

    [Fact]
    public void ExitDoorLoadsTheNextLevelOnlyWhenOpenAndRestartResets()
    {
        Play.Level();
        // A closed door ignores the player, so the scene is still DR_Test.
        Play.PutAt("ExitDoor");
        Assert.Equal("DR_Test", SceneManager.GetActiveScene().name);

        Play.Get<ExitDoor>("ExitDoor").OpenDoor();
        Play.Put(45f, 0.5f);
        Play.PutAt("ExitDoor");
        Assert.Equal("Finished", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Play.Sounds("door_exit"));

        GameManager.Instance.hasFlashlight = true;
        Inventory.sharpPlaced = true;
        // RestartGame clears the carried flashlight and inventory flags and reloads the first
        // level with its door closed again.
        Play.Run("click RestartGame");
        Assert.Equal("DR_Test", SceneManager.GetActiveScene().name);
        Assert.False(GameManager.Instance.hasFlashlight);
        Assert.False(Inventory.sharpPlaced);
        Assert.Equal("door_closed", Play.Get<SpriteRenderer>("ExitDoor").sprite.name);
    }

    [Fact]
    public void HolderImageShowsTheHeldCrystalsAndANewOneSparkles()
    {
        Play.Level();
        // Touching a statue first makes the holder image appear, so it can be looked up.
        Play.PutAt("SharpStatue");
        UnityEngine.UI.Image holder = Play.Get<UnityEngine.UI.Image>("CrystalHolder");
        Assert.Equal("holder_empty", holder.sprite.name);

        Inventory.hasSharpCrystal = true;
        // One step is enough for the holder to notice the new flag and swap its sprite.
        Play.Run("-");
        Assert.Equal("holder_sharp", holder.sprite.name);
        Assert.True(Play.Shown("SharpSparkle"));
        Assert.False(Play.Shown("RoundSparkle"));
        // The sparkle ends within 35 steps.
        Play.Run("- 35");
        Assert.False(Play.Shown("SharpSparkle"));

        Inventory.hasRoundCrystal = true;
        Play.Run("-");
        Assert.Equal("holder_both", holder.sprite.name);
        // Only the crystal just gained sparkles. The sharp one, held already, does not sparkle
        // again.
        Assert.False(Play.Shown("SharpSparkle"));
        Assert.True(Play.Shown("RoundSparkle"));
    }

    [Fact]
    public void TutorialPanelsShowOnceStepCloseAndTheHolderStaysAcrossScenes()
    {
        Play.Level();
        // The holder stays hidden until the first statue is touched.
        Assert.False(Play.Shown("CrystalHolder"));

        Play.PutAt("SharpStatue");
        Assert.True(Play.Shown("CrystalHolder"));
        Play.Run("click ShowHolderPanel2");
        Assert.False(Play.Shown("HolderPanel1"));
        Assert.True(Play.Shown("HolderPanel2"));
        Play.Run("click CloseHolderTutorial");
        Play.PutAt("RoundStatue");
        // A closed tutorial does not come back at the other statue.
        Assert.False(Play.Shown("HolderPanel1"));

        Inventory.hasSharpCrystal = true;
        Play.Run("-");
        Assert.True(Play.Shown("FirstCrystalPanel1"));
        Play.Run("click ShowFirstCrystalPanel2");
        Assert.True(Play.Shown("FirstCrystalPanel2"));
        Play.Run("click CloseFirstCrystalTutorial");
        Assert.False(Play.Shown("FirstCrystalPanel2"));

        Inventory.hasRoundCrystal = true;
        Play.Run("-");
        Assert.True(Play.Shown("AllCrystalsPanel"));
        Play.Run("click CloseAllCrystalsTutorial");

        // Losing and regaining the sharp crystal does not show the crystal panels a second time,
        // so each tutorial is shown only once.
        Inventory.hasSharpCrystal = false;
        Play.Run("-");
        Inventory.hasSharpCrystal = true;
        Play.Run("-");
        Assert.False(Play.Shown("FirstCrystalPanel1"));
        Assert.False(Play.Shown("AllCrystalsPanel"));

        SceneManager.LoadScene("DR_Test");
        Play.Run("- 2");
        // Once shown, the holder is visible again after the scene reloads.
        Assert.True(Play.Shown("CrystalHolder"));
    }
}
