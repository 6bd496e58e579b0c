using Scenes.scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests
{
    private static Rigidbody2D Body => Play.Player.GetComponent<Rigidbody2D>();

    [Fact]
    public void RunningAcceleratesToMaxSpeedFacesTheWayAndSoundsSteps()
    {
        Play.Level();
        Play.Run("D 40");

        Assert.InRange(Body.linearVelocity.x, 5.9f, 6.1f);
        Assert.False(Play.Player.GetComponent<SpriteRenderer>().flipX);
        Assert.InRange(Play.Sounds("step1") + Play.Sounds("step2"), 2, 3);

        Play.Run("A 5");
        Assert.True(Play.Player.GetComponent<SpriteRenderer>().flipX);

        // One physics step from rest: the gap to maxMoveSpeed times acceleration on the ground,
        // times the lower airAcceleration in the air.
        Assert.InRange(FirstStepSpeed(0.5f), 6.5f, 6.7f);
        Assert.InRange(FirstStepSpeed(20f), 5.3f, 5.5f);
    }

    private static float FirstStepSpeed(float y)
    {
        Play.Put(0f, y);
        Body.linearVelocity = Vector2.zero;
        EngineHost.SetKeys(new[] { KeyCode.D });

        // Frames of one fixed step each: the first reads the key, the second moves by it.
        EngineHost.RunFrame(0.02f);
        EngineHost.RunFrame(0.02f);
        return Body.linearVelocity.x;
    }

    [Fact]
    public void JumpRisesReleasingCutsItAndLandingSounds()
    {
        Play.Level();
        Play.Run("W");
        float rise = Body.linearVelocity.y;
        Play.Run("-");

        Assert.InRange(rise, 12f, 13f);
        Assert.InRange(Body.linearVelocity.y, 4f, rise * 0.5f);
        Assert.Equal(1, Play.Sounds("jump"));

        Play.Run("- 90");
        Assert.True(Play.Player.GetComponent<PlayerController>().isGrounded);
        Assert.Equal(1, Play.Sounds("land"));

        // Taking off on a frame with no physics step: the next frame the ground box still
        // overlaps the floor, which is no landing.
        EngineHost.SetKeys(new[] { KeyCode.W });
        EngineHost.RunFrame(0.001f);
        EngineHost.RunFrame(0.001f);
        Assert.True(Body.linearVelocity.y > 10f);
        Assert.Equal(1, Play.Sounds("land"));
    }

    [Fact]
    public void JumpNeedsGroundOrCoyoteTimeButABufferedPressFiresOnLanding()
    {
        Play.Level();

        // Just off the ground, within coyote time, a press jumps.
        Play.Put(0f, 3f, 1);
        Play.Run("W");
        Assert.True(Body.linearVelocity.y > 10f);

        // Falling past coyote time, a press does nothing, and the fall is capped at maxFallSpeed.
        Play.Put(0f, 40f, 60);
        Play.Run("W");
        Assert.InRange(Body.linearVelocity.y, -22.3f, -21.9f);

        // Pressed just before landing, the jump fires on touching down.
        Play.Put(0f, 0.7f, 0);
        Play.Run("W");
        Assert.True(Body.linearVelocity.y <= 0f);
        Play.Run("W 6");
        Assert.True(Body.linearVelocity.y > 10f);
    }

    [Fact]
    public void MovingPlatformCarriesThePlayerStandingOnIt()
    {
        Play.Level();
        Play.Put(16f, 2.5f, 60);

        Assert.InRange(Play.Player.transform.position.x, 17.5f, 18.5f);
        Assert.InRange(Play.Player.transform.position.y, 2.49f, 2.51f);

        // Past its far end at x = 20, the platform takes the player back.
        Play.Run("- 75");
        Assert.InRange(GameObject.Find("MovingPlatform").transform.position.x, 18.5f, 19.5f);
        Assert.InRange(Play.Player.transform.position.x, 18f, 20f);
    }

    [Fact]
    public void AnimatorFollowsThePlayer()
    {
        Play.Level();
        Animator animator = Play.Player.GetComponent<Animator>();
        Play.Run("D 5");

        Assert.Equal(1f, animator.GetFloat("Speed"));
        Assert.True(animator.GetBool("isGrounded"));
        Assert.False(animator.GetBool("hasFlashlight"));

        Play.Run("W");
        Assert.True(animator.GetFloat("yVelocity") > 10f);
    }

    [Fact]
    public void FlashlightHandFollowsTheCarriedStateAtStartAndOnCall()
    {
        Play.Level();
        Assert.False(Play.Shown("FlashlightHand"));

        GameManager.Instance.hasFlashlight = true;
        SceneManager.LoadScene("DR_Test");
        Play.Run("- 2");
        Assert.True(Play.Shown("FlashlightHand"));
        Assert.True(Play.Player.GetComponent<Animator>().GetBool("hasFlashlight"));

        Play.Player.GetComponent<PlayerVisuals>().HideFlashlightHand();
        Assert.False(Play.Shown("FlashlightHand"));
        Play.Player.GetComponent<PlayerVisuals>().ShowFlashlightHand();
        Assert.True(Play.Shown("FlashlightHand"));
    }
}
