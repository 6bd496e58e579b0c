/*
 * Mirrors the two crystal flags in CrystalInventory onto a HUD image, choosing one of four
 * sprites, and plays a short sparkle when a flag turns from false to true. Start seeds the
 * previous-frame values from the inventory, so crystals already held at scene load do not sparkle.
 * Update then compares the current flags with the previous ones every frame, triggers sparkles on
 * rising edges, refreshes the sprite and stores the current values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CrystalHolderUI : MonoBehaviour
{
    [Header("Holder Image")]
    [SerializeField] private Image holderImage;

    [Header("Holder Sprites")]
    [SerializeField] private Sprite emptyHolder;
    [SerializeField] private Sprite sharpOnlyHolder;
    [SerializeField] private Sprite roundOnlyHolder;
    [SerializeField] private Sprite bothCrystalsHolder;

    [Header("Sharp Crystal FX")]
    [SerializeField] private GameObject sharpSparkleFX;

    [Header("Round Crystal FX")]
    [SerializeField] private GameObject roundSparkleFX;

    [SerializeField] private float sparkleDuration = 0.5f;

    /// <summary>
    /// Flag values from the last frame, used to detect the moment a crystal is gained.
    /// </summary>
    private bool _previousSharp;
    private bool _previousRound;

    private void Start()
    {
        if (CrystalInventory.Instance != null)
        {
            _previousSharp = CrystalInventory.Instance.hasSharpCrystal;
            _previousRound = CrystalInventory.Instance.hasRoundCrystal;
        }

        if (sharpSparkleFX != null)
            sharpSparkleFX.SetActive(false);

        if (roundSparkleFX != null)
            roundSparkleFX.SetActive(false);

        UpdateHolderSprite();
    }

    private void Update()
    {
        if (CrystalInventory.Instance == null || holderImage == null)
            return;

        bool currentSharp = CrystalInventory.Instance.hasSharpCrystal;
        bool currentRound = CrystalInventory.Instance.hasRoundCrystal;

        // Rising edge only: losing a crystal, for example when a statue clears the flag, changes
        // only the sprite.
        if (currentSharp && !_previousSharp)
        {
            // Started by name, as StopCoroutine by name only matches those, so an older sparkle
            // still playing cannot turn this one off early.
            StopCoroutine(nameof(PlaySharpSparkle));
            StartCoroutine(nameof(PlaySharpSparkle));
        }

        if (currentRound && !_previousRound)
        {
            StopCoroutine(nameof(PlayRoundSparkle));
            StartCoroutine(nameof(PlayRoundSparkle));
        }

        // Refreshed every frame, so a removed crystal is reflected as well as a gained one.
        UpdateHolderSprite();

        _previousSharp = currentSharp;
        _previousRound = currentRound;
    }

    private void UpdateHolderSprite()
    {
        if (CrystalInventory.Instance == null || holderImage == null)
            return;

        bool sharp = CrystalInventory.Instance.hasSharpCrystal;
        bool round = CrystalInventory.Instance.hasRoundCrystal;

        // Example: sharp true and round false skip the first branch and pick sharpOnlyHolder; both
        // false fall through to emptyHolder.
        if (sharp && round)
        {
            holderImage.sprite = bothCrystalsHolder;
        }
        else if (sharp)
        {
            holderImage.sprite = sharpOnlyHolder;
        }
        else if (round)
        {
            holderImage.sprite = roundOnlyHolder;
        }
        else
        {
            holderImage.sprite = emptyHolder;
        }
    }

    private IEnumerator PlaySharpSparkle()
    {
        // With no effect object assigned, the coroutine ends at once and does nothing.
        if (sharpSparkleFX == null)
            yield break;

        sharpSparkleFX.SetActive(true);

        yield return new WaitForSeconds(sparkleDuration);

        sharpSparkleFX.SetActive(false);
    }

    private IEnumerator PlayRoundSparkle()
    {
        if (roundSparkleFX == null)
            yield break;

        roundSparkleFX.SetActive(true);

        yield return new WaitForSeconds(sparkleDuration);

        roundSparkleFX.SetActive(false);
    }
}
