/*
 * Damages an object tagged Player that carries PlayerHealth, on collision or trigger contact, both
 * on entering and while staying. A cooldown held per spike component limits how often this
 * happens.
 */
using UnityEngine;

public class SpikeTilemapDamage : MonoBehaviour
{
    [SerializeField] private int damageAmount = 1;
    [SerializeField] private float damageCooldown = 0.2f;

    /// <summary>
    /// Starts far in the past so the first contact passes the cooldown check at once.
    /// </summary>
    private float _lastDamageTime = -999f;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        TryDamagePlayer(collision.collider);
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        TryDamagePlayer(collision.collider);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        TryDamagePlayer(other);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        TryDamagePlayer(other);
    }

    private void TryDamagePlayer(Collider2D other)
    {
        // Stay callbacks fire every physics step, so with the 0.2 default a player resting on
        // spikes is hit at most five times a second.
        if (Time.time < _lastDamageTime + damageCooldown)
            return;

        if (!other.CompareTag("Player"))
            return;

        PlayerHealth playerHealth = other.GetComponent<PlayerHealth>();

        if (playerHealth == null)
            return;

        // The time is recorded before TakeDamage, which itself ignores hits while the player is
        // respawning.
        _lastDamageTime = Time.time;
        playerHealth.TakeDamage(damageAmount);
    }
}
