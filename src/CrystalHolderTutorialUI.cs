/*
 * Drives the crystal holder HUD and three tutorial panel sequences from flags kept on the
 * persistent CrystalInventory. A statue trigger calls ShowHolderForFirstTime, Update polls the
 * inventory each frame for the first-crystal and both-crystals moments, and UI buttons call the
 * step handlers to advance or close panels. Each sequence sets its flag before showing anything,
 * so it appears only once until ResetCrystals clears the flags. Every sequence hides all panels
 * first, so only the newest one is visible.
 */
using UnityEngine;

public class CrystalHolderTutorialUI : MonoBehaviour
{
    [Header("Holder UI")]
    [SerializeField] private GameObject crystalHolder;

    [Header("First Statue Tutorial Panels")]
    [SerializeField] private GameObject holderPanel1;
    [SerializeField] private GameObject holderPanel2;

    [Header("First Crystal Tutorial Panels")]
    [SerializeField] private GameObject firstCrystalPanel1;
    [SerializeField] private GameObject firstCrystalPanel2;

    [Header("All Crystals Tutorial")]
    [SerializeField] private GameObject allCrystalsPanel;

    private void Start()
    {
        // The holder's visibility is restored from statuesTouchedOnce because the inventory
        // outlives scene loads, while the panels always start hidden.
        if (CrystalInventory.Instance != null && CrystalInventory.Instance.statuesTouchedOnce)
        {
            if (crystalHolder != null)
                crystalHolder.SetActive(true);
        }
        else
        {
            if (crystalHolder != null)
                crystalHolder.SetActive(false);
        }

        HideAllTutorialPanels();
    }

    private void Update()
    {
        if (CrystalInventory.Instance == null)
            return;

        // If both conditions become true in the same frame, the second block hides the
        // first-crystal panel, so the all-crystals panel is the one left showing.
        if (CrystalInventory.Instance.HasAnyCrystal()
            && !CrystalInventory.Instance.firstCrystalTextShown)
        {
            // The flag is set before the panel opens so the check fails on later frames while the
            // crystal is still held.
            CrystalInventory.Instance.firstCrystalTextShown = true;

            HideAllTutorialPanels();

            if (firstCrystalPanel1 != null)
                firstCrystalPanel1.SetActive(true);
        }

        if (CrystalInventory.Instance.HasBothCrystals()
            && !CrystalInventory.Instance.allCrystalsTextShown)
        {
            CrystalInventory.Instance.allCrystalsTextShown = true;

            HideAllTutorialPanels();

            if (allCrystalsPanel != null)
                allCrystalsPanel.SetActive(true);
        }
    }

    public void ShowHolderForFirstTime()
    {
        if (CrystalInventory.Instance == null)
            return;

        // Only the first statue touch shows the holder and its panels; later calls from either
        // statue return here.
        if (CrystalInventory.Instance.statuesTouchedOnce)
            return;

        CrystalInventory.Instance.statuesTouchedOnce = true;

        if (crystalHolder != null)
            crystalHolder.SetActive(true);

        HideAllTutorialPanels();

        if (holderPanel1 != null)
            holderPanel1.SetActive(true);
    }

    /// <summary>
    /// Panel step handlers, called by the tutorial panels' UI buttons.
    /// </summary>
    public void ShowHolderPanel2()
    {
        if (holderPanel1 != null)
            holderPanel1.SetActive(false);

        if (holderPanel2 != null)
            holderPanel2.SetActive(true);
    }

    public void CloseHolderTutorial()
    {
        if (holderPanel1 != null)
            holderPanel1.SetActive(false);

        if (holderPanel2 != null)
            holderPanel2.SetActive(false);
    }

    public void ShowFirstCrystalPanel2()
    {
        if (firstCrystalPanel1 != null)
            firstCrystalPanel1.SetActive(false);

        if (firstCrystalPanel2 != null)
            firstCrystalPanel2.SetActive(true);
    }

    public void CloseFirstCrystalTutorial()
    {
        if (firstCrystalPanel1 != null)
            firstCrystalPanel1.SetActive(false);

        if (firstCrystalPanel2 != null)
            firstCrystalPanel2.SetActive(false);
    }

    public void CloseAllCrystalsTutorial()
    {
        if (allCrystalsPanel != null)
            allCrystalsPanel.SetActive(false);
    }

    /// <summary>
    /// Skips any unassigned panel, so missing inspector references never throw.
    /// </summary>
    private void HideAllTutorialPanels()
    {
        if (holderPanel1 != null)
            holderPanel1.SetActive(false);

        if (holderPanel2 != null)
            holderPanel2.SetActive(false);

        if (firstCrystalPanel1 != null)
            firstCrystalPanel1.SetActive(false);

        if (firstCrystalPanel2 != null)
            firstCrystalPanel2.SetActive(false);

        if (allCrystalsPanel != null)
            allCrystalsPanel.SetActive(false);
    }
}
