/*
 * Shows a flashlight control hint once, on the first OnFlashlightPickup call. The hint hides after
 * displayDuration seconds or when F is pressed, whichever comes first.
 */
using UnityEngine;

public class WASDCanvasController : MonoBehaviour
{
    public GameObject flashlightCanvas;
    public float displayDuration = 3f;

    private float flashlightTimer = 0f;
    private bool flashlightCanvasShown = false;
    /// <summary>
    /// The flag is held per component instance, so the hint can show again after a scene reload
    /// creates a new controller.
    /// </summary>
    private bool hasShownFlashlightControls = false;

    void Start()
    {
        if (flashlightCanvas != null)
            flashlightCanvas.SetActive(false);
    }

    void Update()
    {
        if (flashlightCanvasShown && Input.GetKeyDown(KeyCode.F))
        {
            HideFlashlightCanvas();
        }

        if (flashlightCanvasShown)
        {
            // Time.deltaTime is 0 while Time.timeScale is 0, so the countdown pauses along with
            // the pause menu.
            flashlightTimer -= Time.deltaTime;

            if (flashlightTimer <= 0f)
            {
                HideFlashlightCanvas();
            }
        }
    }

    public void OnFlashlightPickup()
    {
        if (!hasShownFlashlightControls)
        {
            ShowFlashlightCanvas();
            // Set after showing, so later pickups are ignored even once the hint has been hidden.
            hasShownFlashlightControls = true;
        }
    }

    private void ShowFlashlightCanvas()
    {
        if (flashlightCanvas != null)
            flashlightCanvas.SetActive(true);

        flashlightCanvasShown = true;
        flashlightTimer = displayDuration;
    }

    public void HideFlashlightCanvas()
    {
        if (flashlightCanvas != null)
            flashlightCanvas.SetActive(false);

        flashlightCanvasShown = false;
    }
}
