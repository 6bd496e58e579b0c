/*
 * Collects one crystal when an object tagged Player enters its trigger. It sets the matching flag
 * on CrystalInventory, fully heals the player, refills a Flashlight found in the player's children
 * to 100, plays a detached sound, teleports the player to a configured point and destroys itself.
 */
using UnityEngine;

public class CrystalPickup : MonoBehaviour
{
    public enum CrystalType
    {
        Sharp,
        Round
    }

    [Header("Crystal")]
    [SerializeField] private CrystalType crystalType;

    [Header("Teleport")]
    [SerializeField] private Transform teleportPoint;
    [SerializeField] private Vector2 teleportOffset = Vector2.zero;

    [Header("Audio")]
    [SerializeField] private AudioClip pickupSound;
    [SerializeField] private float pickupSoundVolume = 1f;

    private bool _collected;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Guards against a second trigger callback arriving before Destroy takes effect at the end
        // of the frame.
        if (_collected)
            return;

        if (!other.CompareTag("Player"))
            return;

        // With no inventory the crystal is left in place and can still be collected later.
        if (CrystalInventory.Instance == null)
            return;

        _collected = true;

        if (crystalType == CrystalType.Sharp)
            CrystalInventory.Instance.hasSharpCrystal = true;

        if (crystalType == CrystalType.Round)
            CrystalInventory.Instance.hasRoundCrystal = true;

        PlayerHealth playerHealth = other.GetComponent<PlayerHealth>();

        if (playerHealth != null)
            playerHealth.FullHeal();

        Flashlight flashlight = other.GetComponentInChildren<Flashlight>();

        if (flashlight != null)
            flashlight.batteryPercentage = 100f;

        PlayPickupSound(other.transform.position);

        TeleportPlayer(other);

        Destroy(gameObject);
    }

    private void TeleportPlayer(Collider2D playerCollider)
    {
        if (teleportPoint == null)
        {
            Debug.LogWarning("CrystalPickup: Teleport Point is missing on " + gameObject.name);
            return;
        }

        // Example: a teleport point at (10, 2) with an offset of (0, 1) gives (10, 3).
        Vector2 newPosition = teleportPoint.position + (Vector3)teleportOffset;

        Rigidbody2D rb = playerCollider.GetComponent<Rigidbody2D>();

        // Velocity is cleared so the player keeps no momentum. Both the body and the transform are
        // moved, and SyncTransforms makes physics see the new position at once.
        if (rb != null)
        {
            rb.linearVelocity = Vector2.zero;
            rb.angularVelocity = 0f;
            rb.position = newPosition;
        }

        playerCollider.transform.position = newPosition;

        Physics2D.SyncTransforms();
    }

    private void PlayPickupSound(Vector3 soundPosition)
    {
        if (pickupSound == null)
            return;

        // The sound plays on a separate object because this one is destroyed in the same frame;
        // that object is removed after the clip's length.
        GameObject soundObject = new GameObject("Crystal Pickup Sound");
        soundObject.transform.position = soundPosition;

        AudioSource soundSource = soundObject.AddComponent<AudioSource>();

        soundSource.clip = pickupSound;
        soundSource.volume = pickupSoundVolume;
        soundSource.spatialBlend = 0f;

        soundSource.Play();

        Destroy(soundObject, pickupSound.length);
    }
}
