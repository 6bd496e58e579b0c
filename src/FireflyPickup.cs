/*
 * A firefly pickup that drifts along the x axis, reversing at moveDistance from its start when
 * pingPong is set. When an object tagged Player with a Flashlight in its children touches it, it
 * calls PickupFireflyLight, plays a sound at its position, turns off its light and trigger, and
 * stops moving. The object itself stays in the scene.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class FireflyPickup : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField] private float moveSpeed = 2f;
    [SerializeField] private float moveDistance = 2f;
    [SerializeField] private bool pingPong = true;

    [Header("Audio")]
    [SerializeField] private AudioClip pickupSound;

    [Header("Pickup")]
    [SerializeField] private Light2D fireflyLight;
    [SerializeField] private Collider2D pickupTrigger;
    [SerializeField] private SpriteRenderer fireflySprite;  
    
    private Vector3 _startPos;
    private int _direction = 1;
    private bool _collected;
    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        
        if (_audioSource == null)
            _audioSource = gameObject.AddComponent<AudioSource>();

        // Fills unassigned references from this object or its children.
        if (fireflyLight == null)
            fireflyLight = GetComponentInChildren<Light2D>();

        if (pickupTrigger == null)
            pickupTrigger = GetComponent<Collider2D>();

        if (fireflySprite == null)
            fireflySprite = GetComponentInChildren<SpriteRenderer>();
    }

    private void Start()
    {
        _startPos = transform.position;
    }

    private void Update()
    {
        if (!_collected)
            MoveFirefly();
    }

    private void MoveFirefly()
    {
        // Moves at moveSpeed units per second; Time.deltaTime keeps the speed the same at any
        // frame rate.
        transform.Translate(Vector3.right * _direction * moveSpeed * Time.deltaTime);

        if (!pingPong)
            return;

        // Example: with the start x at 0 and moveDistance 2, it turns back at x 2, then passes the
        // start and turns again at x -2.
        float distanceFromStart = transform.position.x - _startPos.x;

        if (Mathf.Abs(distanceFromStart) >= moveDistance)
        {
            _direction *= -1;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (_collected)
            return;

        if (!collision.CompareTag("Player"))
            return;

        Flashlight flashlight = collision.GetComponentInChildren<Flashlight>();

        // Returns before setting _collected, so the firefly stays collectable when no Flashlight
        // is found.
        if (flashlight == null)
        {
            Debug.LogWarning("Player touched firefly, but no Flashlight was found.");
            return;
        }

        flashlight.PickupFireflyLight();

        if (pickupSound != null)
        {
            // PlayClipAtPoint plays through its own temporary source, so the sound does not depend
            // on this object's AudioSource.
            AudioSource.PlayClipAtPoint(pickupSound, transform.position);
        }

        if (fireflyLight != null)
            fireflyLight.enabled = false;

        if (pickupTrigger != null)
            pickupTrigger.enabled = false;

        // Stops movement in Update and blocks a repeat pickup.
        _collected = true;
    }
}
