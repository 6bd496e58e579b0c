/*
 * Holds crystal progress and one-time tutorial flags in a single object that survives scene loads.
 * Other scripts read and write the fields directly through Instance.
 */
using UnityEngine;

public class CrystalInventory : MonoBehaviour
{
    public static CrystalInventory Instance;

    public bool hasSharpCrystal;
    public bool hasRoundCrystal;

    public bool sharpPlaced;
    public bool roundPlaced;

    public bool statuesTouchedOnce = false;
    public bool allCrystalsTextShown = false;
    public bool flashlightTextShown = false;

    public bool firstCrystalTextShown = false;

    private void Awake()
    {
        // A second copy, such as one created when a scene reloads, destroys itself, so the first
        // instance and its flags are kept.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool HasBothCrystals()
    {
        return hasSharpCrystal && hasRoundCrystal;
    }

    public bool HasAnyCrystal()
    {
        return hasSharpCrystal || hasRoundCrystal;
    }

    public bool BothStatuesFilled()
    {
        return sharpPlaced && roundPlaced;
    }

    /// <summary>
    /// Clears every flag, returning crystals, statues and tutorials to a fresh-game state.
    /// </summary>
    public void ResetCrystals()
    {
        hasSharpCrystal = false;
        hasRoundCrystal = false;

        sharpPlaced = false;
        roundPlaced = false;

        statuesTouchedOnce = false;
        allCrystalsTextShown = false;
        flashlightTextShown = false;
        firstCrystalTextShown = false;
    }
}
