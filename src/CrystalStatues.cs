/*
 * Each statue takes one crystal of its own type from CrystalInventory when the player enters it,
 * moving the "has" flag to the matching "placed" flag and showing a filled sprite. Any touch also
 * asks the tutorial UI to show the holder the first time. When the shared flags show both statues
 * filled, the statue filled second runs the door sequence: the music stops, a black screen shows
 * while the opening sound plays, then ExitDoor opens and the screen clears.
 */
using System.Collections;
using UnityEngine;

public class CrystalStatues : MonoBehaviour
{
    public enum StatueType
    {
        Sharp,
        Round
    }

    [Header("Statue")]
    [SerializeField] private StatueType statueType;

    [Header("Statue Sprite Change")]
    [SerializeField] private SpriteRenderer statueSpriteRenderer;
    [SerializeField] private Sprite filledSprite;

    [Header("Crystal Placement Sound")]
    [SerializeField] private AudioClip crystalPlaceSound;
    [SerializeField] private float crystalPlaceVolume = 1f;

    [Header("Door")]
    [SerializeField] private ExitDoor exitDoor;

    [Header("Door Opening Sequence")]
    [SerializeField] private GameObject blackScreen;
    [SerializeField] private AudioClip doorOpeningSound;
    [SerializeField] private float blackScreenDuration = 2f;

    [Header("Main Music")]
    [SerializeField] private AudioSource mainMusicSource;

    [Header("Holder Tutorial UI")]
    [SerializeField] private CrystalHolderTutorialUI holderTutorialUI;

    private bool _filled = false;
    private bool _openingSequenceStarted = false;

    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();

        if (_audioSource == null)
            _audioSource = gameObject.AddComponent<AudioSource>();
    }

    private void Start()
    {
        if (blackScreen != null)
            blackScreen.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
            return;

        // Called before the filled check, so touching even a filled or empty-handed statue counts
        // as the first statue touch.
        if (holderTutorialUI != null)
            holderTutorialUI.ShowHolderForFirstTime();

        if (_filled)
            return;

        if (CrystalInventory.Instance == null)
            return;

        if (statueType == StatueType.Sharp)
        {
            // Without the matching crystal it returns before marking the statue filled, so the
            // player can come back later.
            if (!CrystalInventory.Instance.hasSharpCrystal)
                return;

            CrystalInventory.Instance.hasSharpCrystal = false;
            CrystalInventory.Instance.sharpPlaced = true;
        }

        if (statueType == StatueType.Round)
        {
            if (!CrystalInventory.Instance.hasRoundCrystal)
                return;

            CrystalInventory.Instance.hasRoundCrystal = false;
            CrystalInventory.Instance.roundPlaced = true;
        }

        _filled = true;

        if (_audioSource != null && crystalPlaceSound != null)
            _audioSource.PlayOneShot(crystalPlaceSound, crystalPlaceVolume);

        if (statueSpriteRenderer != null && filledSprite != null)
            statueSpriteRenderer.sprite = filledSprite;

        // BothStatuesFilled reads the shared flags, so whichever statue is filled second starts
        // the sequence; the started flag is per statue.
        if (CrystalInventory.Instance.BothStatuesFilled() && !_openingSequenceStarted)
        {
            StartCoroutine(OpenDoorSequence());
        }
    }

    private IEnumerator OpenDoorSequence()
    {
        _openingSequenceStarted = true;

        if (mainMusicSource != null)
            mainMusicSource.Stop();

        if (blackScreen != null)
            blackScreen.SetActive(true);

        if (_audioSource != null && doorOpeningSound != null)
            _audioSource.PlayOneShot(doorOpeningSound);

        // The door opens only after blackScreenDuration seconds, 2 by default, so it changes while
        // the screen is black.
        yield return new WaitForSeconds(blackScreenDuration);

        if (exitDoor != null)
            exitDoor.OpenDoor();

        if (blackScreen != null)
            blackScreen.SetActive(false);
    }
}
