using Scenes.scripts;
using UnityEngine;

/// <summary>
/// One-shot flashlight pickup: gives the flashlight to the carried state and the player, shows the
/// hand and the controls hint, then removes itself.
/// </summary>
public class FlashlightPickup : MonoBehaviour
{
    [Header("Controls Hint")]
    [SerializeField] private WASDCanvasController wasdCanvasController;

    private bool _collected;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Guards against a second trigger firing in the same frame before Destroy takes effect.
        if (_collected)
            return;

        if (!other.CompareTag("Player"))
            return;

        _collected = true;

        if (GameManager.Instance != null)
            GameManager.Instance.hasFlashlight = true;

        PlayerController playerController = other.GetComponent<PlayerController>();

        if (playerController != null)
            playerController.hasFlashlight = true;

        PlayerVisuals playerVisuals = other.GetComponent<PlayerVisuals>();

        if (playerVisuals != null)
            playerVisuals.ShowFlashlightHand();

        if (wasdCanvasController != null)
            wasdCanvasController.OnFlashlightPickup();

        Destroy(gameObject);
    }
}
