/*
 * Runs the title screen: it switches between the title and settings panels, starts a new run or
 * quits the application. Escape returns to the title panel, which Start also shows.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScreenMenu : MonoBehaviour
{
    [Header("Panels")]
    [SerializeField] private GameObject titleScreenPanel;
    [SerializeField] private GameObject settingsPanel;

    [Header("Scene")]
    [SerializeField] private string gameSceneName = "DR_Test";

    [Header("Button Sound")]
    [SerializeField] private AudioClip buttonClickSound;

    void Start()
    {
        ShowTitleScreen();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowTitleScreen();
        }
    }

    public void StartGame()
    {
        // The reset runs before LoadScene, so the new scene's Start methods, such as PlayerHealth
        // reading SavedHealth, see the reset state.
        if (GameManager.Instance != null)
            GameManager.Instance.ResetGameState();

        SceneManager.LoadScene(gameSceneName);
    }

    public void ShowSettings()
    {
        if (titleScreenPanel != null)
            titleScreenPanel.SetActive(false);

        if (settingsPanel != null)
            settingsPanel.SetActive(true);
    }

    public void ShowTitleScreen()
    {
        if (titleScreenPanel != null)
            titleScreenPanel.SetActive(true);

        if (settingsPanel != null)
            settingsPanel.SetActive(false);
    }

    public void ExitGame()
    {
        Debug.Log("Exit Game");
        Application.Quit();
    }
}
