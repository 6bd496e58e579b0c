/*
 * Checks the pause menu and the title screen through button clicks and the Escape key. The tests
 * look at which panels are shown, the active scene name, Time.timeScale and
 * EngineHost.QuitRequested.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void EscapePausesAndResumesAndTheMenuButtonsLeaveTheLevel()
    {
        Play.Level();
        Play.Run("Escape");
        Assert.True(Play.Shown("PauseMenuPanel"));
        Assert.Equal(0f, Time.timeScale);

        float x = Play.Player.transform.position.x;
        Play.Run("D 30");
        // While paused, holding D for 30 steps does not move the player.
        Assert.Equal(x, Play.Player.transform.position.x);

        Play.Run("Escape");
        Assert.False(Play.Shown("PauseMenuPanel"));
        Assert.Equal(1f, Time.timeScale);

        // This step releases Escape, so that the next Escape is a fresh press for GetKeyDown.
        Play.Run("-");
        Play.Run("Escape");
        Assert.Equal(0f, Time.timeScale);
        Play.Run("click GoToMainMenu");
        Assert.Equal("titlescreen", SceneManager.GetActiveScene().name);
        // Leaving for the main menu sets timeScale back to 1, even though the game was paused.
        Assert.Equal(1f, Time.timeScale);

        Play.Level();
        Play.Run("click QuitGame");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void TitleScreenStartsANewRunAndSwitchesToSettingsAndBack()
    {
        Play.Level();
        GameManager.Instance.hasFlashlight = true;
        CrystalInventory.Instance.hasRoundCrystal = true;
        Play.Run("click GoToMainMenu");
        Assert.True(Play.Shown("TitleScreenPanel"));
        Assert.False(Play.Shown("SettingsPanel"));

        Play.Run("click ShowSettings");
        Assert.False(Play.Shown("TitleScreenPanel"));
        Assert.True(Play.Shown("SettingsPanel"));
        // On the settings panel, Escape goes back to the title panel.
        Play.Run("Escape");
        Assert.True(Play.Shown("TitleScreenPanel"));
        Assert.False(Play.Shown("SettingsPanel"));
        Play.Run("click ShowSettings");
        Play.Run("click ShowTitleScreen");
        Assert.False(Play.Shown("SettingsPanel"));

        Play.Run("click StartGame");
        Assert.Equal("DR_Test", SceneManager.GetActiveScene().name);
        // StartGame clears the carried state set before the menu and loads the first level.
        Assert.False(GameManager.Instance.hasFlashlight);
        Assert.False(CrystalInventory.Instance.hasRoundCrystal);

        Play.Run("click GoToMainMenu");
        Play.Run("click ExitGame");
        Assert.True(EngineHost.QuitRequested);
    }
}
