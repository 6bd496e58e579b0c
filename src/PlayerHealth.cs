/*
 * Tracks the player's hearts and takes damage when the player falls below deltaY or touches a
 * RespawnTrigger collider. On a non-fatal hit it moves the player to a checkpoint; at zero health
 * it resets carried progress and reloads the first level. Each change to health is copied into
 * GameManager.Instance.SavedHealth, and Start reads it back in the next scene. Each hit starts a
 * heart flash plus a respawn or reload coroutine of the same length, and the _isDead and
 * _isRespawning flags block further damage until that finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerHealth : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners subscribe on the class rather than on a player instance. It is raised
    /// at the end of each non-fatal respawn.
    /// </summary>
    public static event System.Action OnPlayerRespawned;

    [Header("Health")]
    [SerializeField] private int maxHealth = 4;
    [SerializeField] private int currentHealth;

    [Header("Level Reset")]
    [SerializeField] private string firstLevelName = "DR_Test";

    [Header("Respawn")]
    [SerializeField] private Transform respawnPoint;
    [SerializeField] private float deathY;

    [Header("UI Hearts")]
    [SerializeField] private GameObject heart1;
    [SerializeField] private GameObject heart2;
    [SerializeField] private GameObject heart3;
    [SerializeField] private GameObject heart4;

    [Header("Heart Flash")]
    [SerializeField] private int flashCount = 3;
    [SerializeField] private float flashSpeed = 0.08f;

    [Header("Audio")]
    [SerializeField] private AudioClip loseHeartSound;
    [SerializeField] private AudioClip gainHeartSound;

    private Rigidbody2D _rb;
    private AudioSource _audioSource;
    /// <summary>
    /// _isDead is never cleared here, because the level reload that follows death creates a fresh
    /// component.
    /// </summary>
    private bool _isDead = false;
    private bool _isRespawning = false;

    void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
        _audioSource = GetComponent<AudioSource>();

        if (_audioSource == null)
            _audioSource = gameObject.AddComponent<AudioSource>();

        // Falls back to a lookup by object name when an inspector field is empty. A failed lookup
        // leaves the field null, and the null checks in UpdateHearts and FlashLostHeart then skip
        // that heart.
        if (heart1 == null) heart1 = GameObject.Find("Heart1");
        if (heart2 == null) heart2 = GameObject.Find("Heart2");
        if (heart3 == null) heart3 = GameObject.Find("Heart3");
        if (heart4 == null) heart4 = GameObject.Find("Heart4");
    }

    void Start()
    {
        if (GameManager.Instance != null && GameManager.Instance.HasSavedHealth)
        {
            // The clamp keeps a saved value outside 0..maxHealth in range; for example, 6 with
            // maxHealth 4 becomes 4.
            currentHealth = Mathf.Clamp(GameManager.Instance.SavedHealth, 0, maxHealth);
        }
        else
        {
            currentHealth = maxHealth;

            if (GameManager.Instance != null)
                GameManager.Instance.SavedHealth = currentHealth;
        }

        UpdateHearts();
    }

    void Update()
    {
        // Both flags gate this check, because the player stays below deathY during the respawn
        // wait and would otherwise lose a heart every frame.
        if (!_isDead && !_isRespawning && transform.position.y < deathY)
        {
            TakeDamage(1);
        }
    }

    public void TakeDamage(int amount)
    {
        if (_isDead || _isRespawning) return;

        currentHealth -= amount;
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        PlayLoseHeartSound();

        if (GameManager.Instance != null)
            GameManager.Instance.SavedHealth = currentHealth;

        StartCoroutine(FlashLostHeart());

        if (currentHealth <= 0)
        {
            _isDead = true;

            if (GameManager.Instance != null)
            {
                // Resets saved health, flashlight, battery and crystals so the reloaded first
                // level starts fresh. The crystal reset only runs when a GameManager exists.
                GameManager.Instance.SavedHealth = maxHealth;
                GameManager.Instance.ResetSavedHealth();
                GameManager.Instance.hasFlashlight = false;
                GameManager.Instance.FlashlightOn = false;
                GameManager.Instance.Battery = 100f;

                if (CrystalInventory.Instance != null)
                    CrystalInventory.Instance.ResetCrystals();
            }

            StartCoroutine(LoadSceneAfterHeartFlash());
        }
        else
        {
            StartCoroutine(RespawnAfterHeartFlash());
        }
    }

    private IEnumerator FlashLostHeart()
    {
        // The heart is chosen from the health left after the hit, so only one heart flashes even
        // when amount removed more than one.
        GameObject lostHeart = GetLostHeartObject();

        if (lostHeart != null)
        {
            for (int i = 0; i < flashCount; i++)
            {
                lostHeart.SetActive(false);
                yield return new WaitForSeconds(flashSpeed);

                lostHeart.SetActive(true);
                yield return new WaitForSeconds(flashSpeed);
            }
        }

        UpdateHearts();
    }

    private IEnumerator RespawnAfterHeartFlash()
    {
        _isRespawning = true;

        // With the defaults 3 and 0.08, this waits 3 * 0.08 * 2 = 0.48 seconds, the same time the
        // heart flash takes.
        yield return new WaitForSeconds(flashCount * flashSpeed * 2f);

        RespawnPlayer();

        _isRespawning = false;
    }

    private IEnumerator LoadSceneAfterHeartFlash()
    {
        yield return new WaitForSeconds(flashCount * flashSpeed * 2f);

        SceneManager.LoadScene(firstLevelName);
    }

    private GameObject GetLostHeartObject()
    {
        // Maps the remaining health to the heart just lost: 3 left means heart4, and 0 left means
        // heart1. Full health or any other value returns null, and no heart flashes.
        if (currentHealth == 3) return heart4;
        if (currentHealth == 2) return heart3;
        if (currentHealth == 1) return heart2;
        if (currentHealth == 0) return heart1;

        return null;
    }

    void RespawnPlayer()
    {
        if (_rb != null)
            _rb.linearVelocity = Vector2.zero;

        // The search starts from where the hit happened, so the activated checkpoint closest to
        // the fall or spike is chosen over farther ones.
        Checkpoint nearestCheckpoint = GetNearestActivatedCheckpoint();

        if (nearestCheckpoint != null)
        {
            transform.position = nearestCheckpoint.RespawnPosition;
        }
        else if (respawnPoint != null)
        {
            transform.position = respawnPoint.position;
        }

        // Raised even when neither a checkpoint nor respawnPoint exists, in which case the player
        // stays in place with only the velocity zeroed.
        OnPlayerRespawned?.Invoke();
    }

    private Checkpoint GetNearestActivatedCheckpoint()
    {
        Checkpoint[] checkpoints = FindObjectsByType<Checkpoint>(FindObjectsSortMode.None);

        Checkpoint bestCheckpoint = null;
        float bestDistance = Mathf.Infinity;

        foreach (Checkpoint checkpoint in checkpoints)
        {
            if (!checkpoint.IsActivated)
                continue;

            float distance = Vector2.Distance(transform.position, checkpoint.transform.position);

            // The strict less-than keeps the first checkpoint found on a tie. With no activated
            // checkpoints the method returns null.
            if (distance < bestDistance)
            {
                bestDistance = distance;
                bestCheckpoint = checkpoint;
            }
        }

        return bestCheckpoint;
    }

    public int GetCurrentHealth()
    {
        return currentHealth;
    }

    public void SaveHealthForNextScene()
    {
        if (GameManager.Instance != null)
            GameManager.Instance.SavedHealth = currentHealth;
    }

    void UpdateHearts()
    {
        if (heart1 != null) heart1.SetActive(currentHealth >= 1);
        if (heart2 != null) heart2.SetActive(currentHealth >= 2);
        if (heart3 != null) heart3.SetActive(currentHealth >= 3);
        if (heart4 != null) heart4.SetActive(currentHealth >= 4);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("RespawnTrigger"))
        {
            TakeDamage(1);
        }
    }

    public void FullHeal()
    {
        // The sound plays only when at least one heart was missing, for example at 2 of 4; healing
        // at full health stays silent.
        bool gainedHeart = currentHealth < maxHealth;

        currentHealth = maxHealth;

        if (GameManager.Instance != null)
            GameManager.Instance.SavedHealth = currentHealth;

        UpdateHearts();

        if (gainedHeart)
            PlayGainHeartSound();
    }

    public void HealOneLife()
    {
        if (currentHealth >= maxHealth)
            return;

        currentHealth += 1;
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        if (GameManager.Instance != null)
            GameManager.Instance.SavedHealth = currentHealth;

        UpdateHearts();
        PlayGainHeartSound();
    }

    private void PlayLoseHeartSound()
    {
        if (_audioSource != null && loseHeartSound != null)
            _audioSource.PlayOneShot(loseHeartSound);
    }

    private void PlayGainHeartSound()
    {
        if (_audioSource != null && gainHeartSound != null)
            _audioSource.PlayOneShot(gainHeartSound);
    }
}
