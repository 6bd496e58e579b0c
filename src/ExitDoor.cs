/*
 * Scene exit that only works once opened: when an object tagged Player enters the open door, it
 * plays the exit sound and loads nextLevelName. RestartGame asks GameManager, if present, to reset
 * the game state and then loads firstLevelName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitDoor : MonoBehaviour
{
    [Header("Scenes")]
    [SerializeField] private string nextLevelName = "Finished";
    [SerializeField] private string firstLevelName = "DR_Test";

    [Header("Door Sprites")]
    [SerializeField] private SpriteRenderer doorSpriteRenderer;
    [SerializeField] private Sprite closedDoorSprite;
    [SerializeField] private Sprite openDoorSprite;

    [Header("Audio")]
    [SerializeField] private AudioClip exitSound;

    [Header("State")]
    [SerializeField] private bool doorIsOpen = false;

    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();

        if (_audioSource == null)
            _audioSource = gameObject.AddComponent<AudioSource>();

        _audioSource.volume = 1f;

        // Falls back to this object's own SpriteRenderer when none is assigned.
        if (doorSpriteRenderer == null)
            doorSpriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        // Forces the door closed at start whatever the serialized doorIsOpen says, so only a later
        // OpenDoor call, such as from the statue sequence, opens it.
        CloseDoor();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // A closed door ignores every contact.
        if (!doorIsOpen)
            return;

        if (!other.CompareTag("Player"))
            return;

        if (_audioSource != null && exitSound != null)
            _audioSource.PlayOneShot(exitSound);

        SceneManager.LoadScene(nextLevelName);
    }

    public void OpenDoor()
    {
        doorIsOpen = true;

        if (doorSpriteRenderer != null && openDoorSprite != null)
            doorSpriteRenderer.sprite = openDoorSprite;
    }

    public void CloseDoor()
    {
        doorIsOpen = false;

        if (doorSpriteRenderer != null && closedDoorSprite != null)
            doorSpriteRenderer.sprite = closedDoorSprite;
    }

    public void RestartGame()
    {
        if (GameManager.Instance != null)
            GameManager.Instance.ResetGameState();

        SceneManager.LoadScene(firstLevelName);
    }
}
