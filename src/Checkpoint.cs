/*
 * Marks a 2D respawn point that activates the first time an object tagged Player enters its
 * trigger. On activation it plays a one-shot sound, asks the player's PlayerHealth to heal one
 * life, swaps to the glowing sprite and shows a text object for a set time. Other code reads
 * IsActivated and RespawnPosition to decide where the player returns.
 */
using System.Collections;
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    [Header("Sprites")]
    [SerializeField] private Sprite normalSprite;
    [SerializeField] private Sprite glowingSprite;

    [Header("Respawn")]
    [SerializeField] private Transform respawnPosition;

    [Header("Checkpoint Text")]
    [SerializeField] private GameObject checkpointText;
    [SerializeField] private float textShowTime = 2f;
    [SerializeField] private bool showTextOnlyOnce = true;

    [Header("Audio")]
    [SerializeField] private AudioClip checkpointSound;
    [SerializeField] private float checkpointVolume = 1f;

    public bool IsActivated { get; private set; }
    /// <summary>
    /// Returns the assigned marker's position if there is one and otherwise this object's own
    /// position, so callers always get a usable point.
    /// </summary>
    public Vector3 RespawnPosition
    {
        get
        {
            if (respawnPosition != null)
                return respawnPosition.position;

            return transform.position;
        }
    }

    private SpriteRenderer _spriteRenderer;
    private AudioSource _audioSource;

    private bool _textAlreadyShown = false;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();

        if (_spriteRenderer != null && normalSprite != null)
            _spriteRenderer.sprite = normalSprite;

        if (checkpointText != null)
            checkpointText.SetActive(false);

        _audioSource = GetComponent<AudioSource>();

        // Adds an AudioSource at runtime when none is attached, so the sound calls below work
        // without setup; playOnAwake is then cleared so it stays silent until activation.
        if (_audioSource == null)
            _audioSource = gameObject.AddComponent<AudioSource>();

        _audioSource.playOnAwake = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
            return;

        ActivateCheckpoint(other);
    }

    private void ActivateCheckpoint(Collider2D player)
    {
        // Makes activation one-time: entering the trigger again gives no sound, no heal and no new
        // text.
        if (IsActivated)
            return;

        IsActivated = true;

        if (_audioSource != null && checkpointSound != null)
            _audioSource.PlayOneShot(checkpointSound, checkpointVolume);

        PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();

        if (playerHealth != null)
            playerHealth.HealOneLife();

        if (_spriteRenderer != null && glowingSprite != null)
            _spriteRenderer.sprite = glowingSprite;

        TryShowCheckpointText();
    }

    private void TryShowCheckpointText()
    {
        if (checkpointText == null)
            return;

        if (showTextOnlyOnce && _textAlreadyShown)
            return;

        _textAlreadyShown = true;

        // Stopping any running display first lets the new one run its full textShowTime; otherwise
        // an older coroutine could hide the text early.
        StopAllCoroutines();
        StartCoroutine(ShowCheckpointText());
    }

    private IEnumerator ShowCheckpointText()
    {
        checkpointText.SetActive(true);

        yield return new WaitForSeconds(textShowTime);

        checkpointText.SetActive(false);
    }
}
