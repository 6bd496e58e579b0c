using Scenes.scripts;
using UnityEngine;

/// <summary>
/// Solid platform moving back and forth between its start and moveDistance to the right. Each
/// physics step the player stands on it, it hands its velocity to PlayerController.
/// </summary>
public class MovingPlatform : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField] private float moveSpeed = 2f;
    [SerializeField] private float moveDistance = 4f;

    private Rigidbody2D _rb;
    private Vector3 _startPos;
    private int _direction = 1;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        // Captured in Start so the range is measured from the placed position.
        _startPos = transform.position;
    }

    private void FixedUpdate()
    {
        if (_rb == null)
            return;

        float distanceFromStart = transform.position.x - _startPos.x;

        // Flips once at or past either end, so overshoot does not flip it back and forth.
        if (distanceFromStart >= moveDistance)
            _direction = -1;
        else if (distanceFromStart <= 0f)
            _direction = 1;

        _rb.linearVelocity = new Vector2(_direction * moveSpeed, 0f);
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (_rb == null || !collision.collider.CompareTag("Player"))
            return;

        PlayerController playerController = collision.collider.GetComponent<PlayerController>();

        if (playerController != null)
            playerController.SetPlatformVelocity(_rb.linearVelocity);
    }
}
