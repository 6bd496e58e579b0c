/*
 * Shows or hides the flashlight-holding hand object. Start sets it from GameManager's
 * hasFlashlight flag. ShowFlashlightHand and HideFlashlightHand let other code toggle it later.
 * Every path logs what it did, and a missing reference logs a warning and returns without error.
 */
using UnityEngine;

namespace Scenes.scripts
{
    public class PlayerVisuals : MonoBehaviour
    {
        public GameObject flashlightHandRoot;

        private void Start()
        {
            if (flashlightHandRoot == null)
            {
                Debug.LogWarning("Flashlight Hand Root is not assigned on PlayerVisuals");
                return;
            }

            // With no GameManager instance, the hand stays hidden.
            bool shouldShow = false;

            if (GameManager.Instance != null)
            {
                shouldShow = GameManager.Instance.hasFlashlight;
            }

            flashlightHandRoot.SetActive(shouldShow);

            Debug.Log("Flashlight hand active: " + shouldShow);
        }

        /// <summary>
        /// This changes only the hand object. PlayerController.hasFlashlight and the animator's
        /// hasFlashlight parameter stay as they were.
        /// </summary>
        public void ShowFlashlightHand()
        {
            if (flashlightHandRoot != null)
            {
                flashlightHandRoot.SetActive(true);
                Debug.Log("Flashlight hand shown");
            }
            else
            {
                Debug.LogWarning("Flashlight Hand Root is not assigned on PlayerVisuals");
            }
        }

        public void HideFlashlightHand()
        {
            if (flashlightHandRoot != null)
            {
                flashlightHandRoot.SetActive(false);
                Debug.Log("Flashlight hand hidden");
            }
            else
            {
                Debug.LogWarning("Flashlight Hand Root is not assigned on PlayerVisuals");
            }
        }
    }
}
