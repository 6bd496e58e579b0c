/*
 * Pauses and resumes the game from the Escape key or UI buttons, and leads to the title scene or
 * out of the application. The isPaused flag decides which way Escape goes. Pausing sets the global
 * Time.timeScale to 0 while the panel is shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private GameObject pauseMenuPanel;

    [Header("Scenes")]
    [SerializeField] private string titleScreenSceneName = "titlescreen";

    [Header("Button Sound")]
    [SerializeField] private AudioSource uiAudioSource;
    [SerializeField] private AudioClip buttonClickSound;

    private bool isPaused = false;

    void Start()
    {
        // Start goes through ResumeGame so every scene load begins unpaused, with timeScale 1 and
        // the panel hidden. Nothing is paused then, so no click sound plays.
        ResumeGame();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // ResumeGame plays its own click.
            if (isPaused)
            {
                ResumeGame();
            }
            else
            {
                PlayButtonSound();
                ShowPauseMenu();
            }
        }
    }

    public void ShowPauseMenu()
    {
        isPaused = true;

        if (pauseMenuPanel != null)
            pauseMenuPanel.SetActive(true);

        // Update keeps running at timeScale 0, so Escape is still read while paused. Physics and
        // deltaTime-based motion stop.
        Time.timeScale = 0f;
    }

    public void ResumeGame()
    {
        if (isPaused)
            PlayButtonSound();

        isPaused = false;

        if (pauseMenuPanel != null)
            pauseMenuPanel.SetActive(false);

        Time.timeScale = 1f;
    }

    public void GoToMainMenu()
    {
        PlayButtonSound();

        // Time.timeScale is global and survives LoadScene, so it is reset here or the title scene
        // would open frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene(titleScreenSceneName);
    }

    public void QuitGame()
    {
        PlayButtonSound();

        // Application.Quit has no effect in the editor, so there the log line is the only sign the
        // button worked.
        Debug.Log("Quit Game pressed.");
        Application.Quit();
    }

    private void PlayButtonSound()
    {
        if (uiAudioSource != null && buttonClickSound != null)
        {
            uiAudioSource.PlayOneShot(buttonClickSound);
        }
    }
}
