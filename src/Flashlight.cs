using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Sits on the flashlight hand. F switches the light, which drains the battery while on and goes
/// off when it is empty. Battery and on/off are read from GameManager at Start and kept there.
/// </summary>
public class Flashlight : MonoBehaviour
{
    [Header("Light")]
    [SerializeField] private Light2D flashlightLight;

    [Header("Battery")]
    public float batteryPercentage = 100f;
    [SerializeField] private float drainPerSecond = 2f;
    [SerializeField] private float fireflyBoost = 25f;

    private bool _isOn;

    private void Awake()
    {
        if (flashlightLight == null)
            flashlightLight = GetComponentInChildren<Light2D>();
    }

    private void Start()
    {
        if (GameManager.Instance != null)
        {
            batteryPercentage = GameManager.Instance.Battery;
            _isOn = GameManager.Instance.FlashlightOn;
        }

        UpdateLight();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
            _isOn = !_isOn;

        if (_isOn)
        {
            // deltaTime is 0 while paused, so the battery only drains during play.
            batteryPercentage = Mathf.Clamp(batteryPercentage - drainPerSecond * Time.deltaTime, 0f, 100f);

            // An empty battery switches the light straight back off.
            if (batteryPercentage <= 0f)
                _isOn = false;
        }

        UpdateLight();

        // Kept only while the carried state holds the flashlight, so the reset on death is not
        // written over before the level reloads.
        if (GameManager.Instance != null && GameManager.Instance.hasFlashlight)
        {
            GameManager.Instance.Battery = batteryPercentage;
            GameManager.Instance.FlashlightOn = _isOn;
        }
    }

    /// <summary>
    /// Called by FireflyPickup. The boost is capped at a full battery.
    /// </summary>
    public void PickupFireflyLight()
    {
        batteryPercentage = Mathf.Clamp(batteryPercentage + fireflyBoost, 0f, 100f);
    }

    private void UpdateLight()
    {
        if (flashlightLight != null)
            flashlightLight.enabled = _isOn;
    }
}
