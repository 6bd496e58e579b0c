using UnityEngine;

/// <summary>
/// Persistent singleton holding the player state carried across scenes: health, the flashlight and
/// its battery. Crystals live on CrystalInventory.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    [Header("Flashlight")]
    public bool hasFlashlight = false;

    public bool FlashlightOn { get; set; }
    public float Battery { get; set; } = 100f;

    private int _savedHealth;

    /// <summary>
    /// False until health is first saved, and again after ResetSavedHealth, so the next
    /// PlayerHealth starts full.
    /// </summary>
    public bool HasSavedHealth { get; private set; }

    public int SavedHealth
    {
        get { return _savedHealth; }
        set
        {
            _savedHealth = value;
            HasSavedHealth = true;
        }
    }

    private void Awake()
    {
        // A second copy in a reloaded scene destroys itself, so the first instance and its state
        // are kept.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ResetSavedHealth()
    {
        HasSavedHealth = false;
    }

    /// <summary>
    /// Starts a new run: health, flashlight and battery return to their start values, and the
    /// crystals are reset when a CrystalInventory exists.
    /// </summary>
    public void ResetGameState()
    {
        ResetSavedHealth();
        hasFlashlight = false;
        FlashlightOn = false;
        Battery = 100f;

        if (CrystalInventory.Instance != null)
            CrystalInventory.Instance.ResetCrystals();
    }
}
