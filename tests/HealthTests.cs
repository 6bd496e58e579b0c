/*
 * Checks hearts, damage, respawn and checkpoints, with the player placed through Play.Put (x, y,
 * steps) and Play.PutAt. The hearts UI is read through Play.Hearts and the shown state of each
 * heart. Respawn positions are checked as exact x values. The tests depend on damage being ignored
 * during the respawn delay, so most of them wait out about 40 steps between hits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HealthTests
{
    private static PlayerHealth Health => Play.Player.GetComponent<PlayerHealth>();

    [Fact]
    public void SpikesCostAHeartThatFlashesThenThePlayerRespawns()
    {
        Play.Level();
        // The spikes lie at x 5, so a single step there costs one heart.
        Play.Put(5f, 0.5f, 1);

        Assert.Equal(3, Play.Hearts);
        Assert.False(Play.Shown("Heart4"));
        Assert.Equal(1, Play.Sounds("lose_heart"));

        // The lost heart flashes: it is hidden 3 steps later and shown again after 8.
        Play.Run("- 3");
        Assert.False(Play.Shown("Heart4"));
        Play.Run("- 5");
        Assert.True(Play.Shown("Heart4"));

        Play.Run("- 30");
        Assert.False(Play.Shown("Heart4"));
        Assert.True(Play.Shown("Heart3"));
        // With no checkpoint touched, the respawn is at the respawn point, x 0.
        Assert.Equal(0f, Play.Player.transform.position.x);
    }

    [Fact]
    public void FallingBelowDeathYOrIntoARespawnTriggerCostsAHeart()
    {
        Play.Level();
        // Falling below the death height costs one heart, and so does the respawn trigger in the
        // pit at x 29.5.
        Play.Put(-6f, 0.5f, 90);
        Assert.Equal(3, Play.Hearts);

        Play.Put(29.5f, -3f, 40);
        Assert.Equal(2, Play.Hearts);
    }

    [Fact]
    public void HitsDuringTheRespawnDelayAreIgnored()
    {
        Play.Level();
        Health.TakeDamage(1);
        Health.TakeDamage(1);
        Play.Run("- 40");
        // The second hit falls inside the first one's respawn delay and is ignored. The third
        // comes after it and counts, so 4 - 1 - 1 leaves 2.
        Health.TakeDamage(1);

        Assert.Equal(2, Play.Hearts);
    }

    [Fact]
    public void RespawnIsAtTheNearestActivatedCheckpointElseTheRespawnPoint()
    {
        Play.Level();
        Play.Put(29.5f, -3f, 40);
        Assert.Equal(0f, Play.Player.transform.position.x);

        // A second checkpoint beyond the pit, touched before the first: the nearer one wins, not
        // the latest.
        GameObject second = new GameObject("Checkpoint2");
        second.transform.position = new Vector3(33f, 1f, 0f);
        second.AddComponent<BoxCollider2D>().isTrigger = true;
        second.AddComponent<Checkpoint>();

        Play.PutAt("Checkpoint2");
        Play.PutAt("Checkpoint");
        Play.Put(29.5f, -3f, 40);
        // From the pit at 29.5, the checkpoint at 33 is 3.5 away and the one at 24 is 5.5 away, so
        // 33 wins.
        Assert.Equal(33f, Play.Player.transform.position.x);

        Play.Put(5f, 0.5f, 40);
        // From the spikes at 5, the checkpoint at 24 is 19 away and the one at 33 is 28 away, so
        // 24 wins.
        Assert.Equal(24f, Play.Player.transform.position.x);
    }

    [Fact]
    public void LosingTheLastHeartResetsTheCarriedStateAndReloadsTheFirstLevel()
    {
        Play.Level();
        // The handle is compared rather than the name, because the reload is the same scene and
        // gets a new handle.
        int level = SceneManager.GetActiveScene().handle;
        Play.PutAt("Flashlight");
        Play.Run("F");
        Play.Run("- 30");
        CrystalInventory.Instance.hasSharpCrystal = true;
        CrystalInventory.Instance.roundPlaced = true;

        Health.TakeDamage(4);
        Play.Run("- 40");

        // Losing the last heart reloads the first level with full hearts. It also resets the
        // flashlight, its light, the battery and every crystal flag.
        Assert.NotEqual(level, SceneManager.GetActiveScene().handle);
        Assert.Equal(4, Play.Hearts);
        Assert.False(GameManager.Instance.hasFlashlight);
        Assert.False(GameManager.Instance.FlashlightOn);
        Assert.Equal(100f, GameManager.Instance.Battery);
        Assert.False(CrystalInventory.Instance.hasSharpCrystal);
        Assert.False(CrystalInventory.Instance.roundPlaced);
    }

    [Fact]
    public void HealthCarriesIntoTheNextSceneClampedAtLoad()
    {
        Play.Level();
        Health.TakeDamage(1);
        SceneManager.LoadScene("DR_Test");
        Play.Run("- 2");
        // Health carries into the next scene, so the load keeps the 3 hearts left.
        Assert.Equal(3, Play.Hearts);
        Assert.False(Play.Shown("Heart4"));

        GameManager.Instance.SavedHealth = 6;
        SceneManager.LoadScene("DR_Test");
        Play.Run("- 2");
        // A saved health of 6 is clamped to the 4 hearts at load.
        Assert.Equal(4, Play.Hearts);

        GameManager.Instance.SavedHealth = 1;
        GameManager.Instance.ResetSavedHealth();
        SceneManager.LoadScene("DR_Test");
        Play.Run("- 2");
        // ResetSavedHealth clears the saved 1, so the load starts with full hearts.
        Assert.Equal(4, Play.Hearts);
    }

    [Fact]
    public void CheckpointHealsOnceGlowsShowsItsTextAndSounds()
    {
        Play.Level();
        Assert.False(Play.Shown("CheckpointText"));
        Health.TakeDamage(1);
        Play.Run("- 40");
        Play.PutAt("Checkpoint");

        // The first touch of the checkpoint heals back to 4, makes it glow, shows its text and
        // plays its sound.
        Assert.Equal(4, Play.Hearts);
        Assert.Equal("checkpoint_glowing", Play.Get<SpriteRenderer>("Checkpoint").sprite.name);
        Assert.True(Play.Shown("CheckpointText"));
        Assert.Equal(1, Play.Sounds("checkpoint"));

        Play.Run("- 120");
        // The text hides again within 120 steps.
        Assert.False(Play.Shown("CheckpointText"));

        Health.TakeDamage(1);
        Play.Run("- 40");
        Play.PutAt("Checkpoint");
        Assert.Equal(3, Play.Hearts);
        // A checkpoint touched before neither heals nor sounds again.
        Assert.Equal(1, Play.Sounds("checkpoint"));
    }

    [Fact]
    public void SpikesDamageOnCollisionOrTriggerAtMostOncePerCooldown()
    {
        Play.Level();
        GameObject spikes = GameObject.Find("Spikes");
        // The spikes' damageCooldown is set to 1 so that the cooldown outlasts the respawn.
        EngineHost.SetField(spikes.GetComponent<SpikeTilemapDamage>(), "damageCooldown", 1f);

        Play.Put(5f, 0.5f, 40);
        Assert.Equal(3, Play.Hearts);

        // Respawned, but still within the cooldown.
        Play.Put(5f, 0.5f, 10);
        Assert.Equal(3, Play.Hearts);

        spikes.GetComponent<BoxCollider2D>().isTrigger = true;
        Play.Put(5f, 0.5f, 20);
        // A trigger collider also deals damage once the cooldown has run out.
        Assert.Equal(2, Play.Hearts);
    }
}
