using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part: starts at the title screen and runs one line of input at a time.
/// "KEYS [FRAMES]" holds keys ('+' between KeyCode names, '-' for none) for FRAMES frames of 1/60 s;
/// "click METHOD" calls a UI button's handler. Each line ends with a status line.
/// </summary>
public static class Program
{
    /// <summary>
    /// Panels, hints and effects that the status line names while they are shown.
    /// </summary>
    private static readonly string[] Shown =
    {
        "TitleScreenPanel", "SettingsPanel", "FlashlightHand", "FlashlightControls", "CheckpointText",
        "CrystalHolder", "SharpSparkle", "RoundSparkle", "HolderPanel1", "HolderPanel2", "FirstCrystalPanel1",
        "FirstCrystalPanel2", "AllCrystalsPanel", "BlackScreen", "PauseMenuPanel"
    };

    public static void Main()
    {
        Start();
        Console.WriteLine(Status());

        string line;

        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;

            Run(line);
            Console.WriteLine(Status());
        }
    }

    public static void Start()
    {
        EngineHost.Reset();
        GameScenes.Register();
        SceneManager.LoadScene("titlescreen");

        // The load takes effect at the end of the first frame; the scene's own first frame follows.
        EngineHost.RunFrame();
        EngineHost.RunFrame();
    }

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int scene = SceneManager.GetActiveScene().handle;

        if (words[0] == "click")
        {
            Click(words[1]);
            EngineHost.RunFrame();
        }
        else
        {
            EngineHost.SetKeys(words[0] == "-"
                ? Array.Empty<KeyCode>()
                : words[0].Split('+').Select(Enum.Parse<KeyCode>));

            int frames = words.Length > 1 ? int.Parse(words[1]) : 1;

            for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
                EngineHost.RunFrame();
        }

        // A scene loaded at the end of the last frame runs its first frame before the status.
        if (SceneManager.GetActiveScene().handle != scene)
            EngineHost.RunFrame();
    }

    /// <summary>
    /// Calls the public handler on the first active object that has one, as a button's OnClick
    /// would.
    /// </summary>
    private static void Click(string method)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None))
        {
            MethodInfo handler = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes);

            if (handler != null)
            {
                handler.Invoke(behaviour, null);
                return;
            }
        }

        Console.WriteLine("no button calls " + method);
    }

    public static string Status()
    {
        string status = "scene " + SceneManager.GetActiveScene().name;
        GameObject player = GameObject.Find("Player");

        if (player != null)
        {
            CrystalInventory crystals = CrystalInventory.Instance;
            GameManager state = GameManager.Instance;

            status += " | player " + (Vector2)player.transform.position +
                      " grounded " + player.GetComponent<Scenes.scripts.PlayerController>().isGrounded +
                      " hearts " + player.GetComponent<PlayerHealth>().GetCurrentHealth() +
                      " | held sharp " + crystals.hasSharpCrystal + " round " + crystals.hasRoundCrystal +
                      " placed sharp " + crystals.sharpPlaced + " round " + crystals.roundPlaced +
                      " | flashlight " + state.hasFlashlight + " on " + state.FlashlightOn +
                      " battery " + state.Battery.ToString("0.0") +
                      " | door " + GameObject.Find("ExitDoor").GetComponent<SpriteRenderer>().sprite?.name;
        }

        return status + " | shown " + string.Join(",", Shown.Where(name => GameObject.Find(name) != null)) +
               " | timeScale " + Time.timeScale;
    }
}
