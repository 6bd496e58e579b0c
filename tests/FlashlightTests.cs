/*
 * Checks the flashlight state that GameManager carries between scenes and its pickup, the F switch
 * and battery drain. It also covers the firefly that refills the battery and the
 * WASDCanvasController hint. Light state is read from the Light2D under the player. Battery values
 * are checked within ranges, because drain is spread over steps.
 */
using Scenes.scripts;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using Xunit;

public class FlashlightTests
{
    private static bool LightOn => Play.Player.GetComponentInChildren<Light2D>().enabled;

    [Fact]
    public void CarriedStateIsSingleSurvivesLoadsAndResets()
    {
        Play.Level();
        GameManager manager = GameManager.Instance;
        CrystalInventory inventory = CrystalInventory.Instance;
        inventory.hasSharpCrystal = true;

        SceneManager.LoadScene("DR_Test");
        Play.Run("- 2");

        // Loading a scene keeps the same singletons, and only one of each exists afterwards.
        Assert.Same(manager, GameManager.Instance);
        Assert.Same(inventory, CrystalInventory.Instance);
        Assert.Single(Object.FindObjectsByType<GameManager>(FindObjectsSortMode.None));
        Assert.Single(Object.FindObjectsByType<CrystalInventory>(FindObjectsSortMode.None));
        Assert.True(inventory.hasSharpCrystal);

        manager.hasFlashlight = true;
        manager.Battery = 5f;
        manager.SavedHealth = 2;
        // ResetGameState clears both GameManager's fields and the crystal inventory.
        manager.ResetGameState();
        Assert.False(manager.hasFlashlight);
        Assert.Equal(100f, manager.Battery);
        Assert.False(manager.HasSavedHealth);
        Assert.False(inventory.hasSharpCrystal);
    }

    [Fact]
    public void GettingTheFlashlightTellsTheStateHandAnimatorAndHint()
    {
        Play.Level();
        Play.PutAt("Flashlight");

        // The pickup must reach the game state, the PlayerController, the Animator's hasFlashlight
        // bool, the hand object and the controls hint.
        Assert.True(GameManager.Instance.hasFlashlight);
        Assert.True(Play.Player.GetComponent<PlayerController>().hasFlashlight);
        Assert.True(Play.Player.GetComponent<Animator>().GetBool("hasFlashlight"));
        Assert.True(Play.Shown("FlashlightHand"));
        Assert.True(Play.Shown("FlashlightControls"));
        Assert.False(Play.Shown("Flashlight"));

        Play.Run("F");
        Assert.True(LightOn);
    }

    [Fact]
    public void FKeySwitchesTheLightWhichDrainsAndTheStateCarriesBetweenScenes()
    {
        Play.Level();

        // The hand's Flashlight starts on the frame after the pickup.
        Play.PutAt("Flashlight", 3);
        // Picking up the flashlight leaves the light off until F is pressed.
        Assert.False(LightOn);

        Play.Run("F");
        Play.Run("- 60");
        Assert.True(LightOn);
        // After 60 lit steps about 2 points have drained, so the battery lies between 97.9 and
        // 98.1.
        Assert.InRange(GameManager.Instance.Battery, 97.9f, 98.1f);

        Play.Run("F");
        Play.Run("- 60");
        Assert.False(LightOn);
        // With the light off, no more is drained.
        Assert.InRange(GameManager.Instance.Battery, 97.9f, 98.1f);

        Play.Run("F");
        SceneManager.LoadScene("DR_Test");
        Play.Run("- 2");
        Assert.True(LightOn);
        // The light state and battery carry over the load. The lower bound of 97.8 leaves room for
        // the drain during the two load steps.
        Assert.InRange(Play.Player.GetComponentInChildren<Flashlight>().batteryPercentage, 97.8f, 98.1f);

        // Empty, the light goes off and F cannot switch it back on.
        Play.Player.GetComponentInChildren<Flashlight>().batteryPercentage = 0.01f;
        Play.Run("- 2");
        Assert.False(LightOn);
        Play.Run("F");
        Assert.False(LightOn);
    }

    [Fact]
    public void FireflyDriftsWaitsForAFlashlightThenBoostsItAndGoesDark()
    {
        Play.Level();
        GameObject firefly = GameObject.Find("Firefly");
        Play.Run("- 50");
        float right = firefly.transform.position.x;
        Play.Run("- 60");
        // After 50 steps the firefly is near its right end. After 60 more it has drifted back left
        // by at least 1 unit but not below x 6.
        Assert.InRange(right, 9.5f, 10.1f);
        Assert.InRange(firefly.transform.position.x, 6f, right - 1f);

        Play.PutAt("Firefly");
        // Without a flashlight, the firefly logs a message and stays lit.
        Assert.Contains("no Flashlight was found", Play.Output.ToString());
        Assert.True(firefly.GetComponentInChildren<Light2D>().enabled);

        Play.PutAt("Flashlight");
        Play.Player.GetComponentInChildren<Flashlight>().batteryPercentage = 90f;
        Play.PutAt("Firefly");

        // From 90 the battery is refilled to exactly 100. The firefly plays its sound and turns
        // off both its light and its collider.
        Assert.Equal(100f, Play.Player.GetComponentInChildren<Flashlight>().batteryPercentage);
        Assert.Equal(1, Play.Sounds("firefly"));
        Assert.False(firefly.GetComponentInChildren<Light2D>().enabled);
        Assert.False(firefly.GetComponent<Collider2D>().enabled);

        float stopped = firefly.transform.position.x;
        Play.Run("- 10");
        // Once spent, the firefly no longer moves.
        Assert.Equal(stopped, firefly.transform.position.x);
    }

    [Fact]
    public void ControlsHintShowsOnceAndHidesOnFOrAfterUnpausedTime()
    {
        Play.Level();
        WASDCanvasController hint = Play.Get<WASDCanvasController>("WASDCanvas");
        Play.PutAt("Flashlight");
        Play.Run("F");
        // Pressing F hides the controls hint.
        Assert.False(Play.Shown("FlashlightControls"));

        hint.OnFlashlightPickup();
        Play.Run("-");
        // A second pickup call in the same level does not show the hint again.
        Assert.False(Play.Shown("FlashlightControls"));

        // A new level load shows it again once, and it waits out paused time.
        SceneManager.LoadScene("DR_Test");
        Play.Run("- 2");
        Play.Get<WASDCanvasController>("WASDCanvas").OnFlashlightPickup();
        Play.Run("Escape");
        // Paused steps do not count towards hiding the hint, because Time.time stands still while
        // timeScale is 0. Once play resumes, the hint is still up after 170 steps and gone by 190.
        Play.Run("- 240");
        Assert.True(Play.Shown("FlashlightControls"));
        Play.Run("Escape");
        Play.Run("- 170");
        Assert.True(Play.Shown("FlashlightControls"));
        Play.Run("- 20");
        Assert.False(Play.Shown("FlashlightControls"));
    }
}
