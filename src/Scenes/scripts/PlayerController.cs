/*
 * Runs a 2D platformer character. Update reads the keyboard, samples the ground, ticks the coyote
 * and jump-buffer timers, then handles jumping, facing and sounds. FixedUpdate turns the latest
 * input into a force toward a target speed and adds extra gravity. Input reaches FixedUpdate
 * through _moveInput, which Update writes and FixedUpdate only reads. A moving platform feeds
 * _platformVelocity through SetPlatformVelocity, and each physics step clears it. PlayerAnimation
 * reads MoveInput, isGrounded and hasFlashlight.
 */
using UnityEngine;

namespace Scenes.scripts
{
    public class PlayerController : MonoBehaviour
    {
        [Header("Movement")]
        public float maxMoveSpeed = 6f;
        public float acceleration = 55f;
        public float deceleration = 65f;
        public float airAcceleration = 45f;
        public float airDeceleration = 30f;

        [Header("Jump")]
        public float jumpForce = 13f;
        public float coyoteTime = 0.15f;
        public float jumpBufferTime = 0.12f;
        public float jumpCutMultiplier = 0.5f;

        [Header("Gravity Feel")]
        public float fallGravityMultiplier = 3.2f;
        public float lowJumpGravityMultiplier = 2.4f;
        public float maxFallSpeed = 22f;

        [Header("Ground Check")]
        public Transform groundCheck;
        public Vector2 groundCheckSize = new Vector2(0.6f, 0.2f);
        public LayerMask groundLayer;
        /// <summary>
        /// Written by GroundCheck each frame and cleared by Jump. It also picks the ground or air
        /// acceleration rates.
        /// </summary>
        public bool isGrounded;

        [Header("Audio")]
        public AudioClip jumpSound;
        public AudioClip[] runSounds;
        public AudioClip fallSound;

        [Header("Audio Timing")]
        public float runSoundCooldown = 0.3f;
        public float fallSoundVelocityThreshold = 1f;

        private Rigidbody2D _rb;
        private AudioSource _audioSource;
        private SpriteRenderer _spriteRenderer;
        /// <summary>
        /// Copied once from GameManager in Start; after that it changes only if other code sets it.
        /// </summary>
        public bool hasFlashlight = false;


        /// <summary>
        /// Holds -1, 0 or +1. Pressing left and right together cancels to 0.
        /// </summary>
        private float _moveInput;
        private float _runSoundTimer;
        private float _coyoteTimer;
        private float _jumpBufferTimer;

        private bool _wasGrounded;
        /// <summary>
        /// This is the vertical speed from the end of the previous Update. By the landing frame the
        /// collision has already stopped the body, so the previous value is the real impact speed.
        /// </summary>
        private float _lastYVelocity;

        // 平台速度（给移动平台脚本调用）
        private Vector2 _platformVelocity;

        public float MoveInput => _moveInput;

        private void Start()
        {
            _rb = GetComponent<Rigidbody2D>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _audioSource = GetComponent<AudioSource>();

            if (_audioSource == null)
                _audioSource = gameObject.AddComponent<AudioSource>();

            if (_rb != null)
            {
                // Interpolation smooths rendering between physics steps. Continuous detection
                // keeps fast falls from passing through thin ground. Frozen rotation keeps the
                // character upright under off-center forces.
                _rb.interpolation = RigidbodyInterpolation2D.Interpolate;
                _rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
                _rb.freezeRotation = true;
            }
            if (GameManager.Instance != null)
            {
                hasFlashlight = GameManager.Instance.hasFlashlight;
            }
        }

        private void Update()
        {
            _moveInput = GetHorizontalInput();

            // GroundCheck must run first: HandleTimers refills the coyote timer from this frame's
            // result, and PlayLandingSound needs the fresh change from _wasGrounded to isGrounded.
            GroundCheck();
            HandleTimers();
            HandleFacing();
            HandleJumpInput();
            HandleRunSound();
            PlayLandingSound();

            // Stored last so the next frame's landing check sees this frame's velocity.
            _lastYVelocity = _rb.linearVelocity.y;
        }

        private void FixedUpdate()
        {
            HandleMovement();
            HandleBetterGravity();

            // 消耗平台速度
            _platformVelocity = Vector2.zero;
        }

        /// <summary>
        /// The value lasts only until the next FixedUpdate clears it, so a platform has to call
        /// this every physics step to keep carrying the player.
        /// </summary>
        public void SetPlatformVelocity(Vector2 velocity)
        {
            _platformVelocity = velocity;
        }

        private float GetHorizontalInput()
        {
            float input = 0f;

            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                input -= 1f;

            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                input += 1f;

            return input;
        }

        private void HandleMovement()
        {
            // Example: input 1, maxMoveSpeed 6 and a platform moving at 2 give a target of 8. At a
            // current speed of 3 the gap is 5. On the ground the rate is 55, so the push is 275.
            // The force shrinks as the gap closes, which eases the speed into the target.
            float targetSpeed = _moveInput * maxMoveSpeed + _platformVelocity.x;

            float speedDiff = targetSpeed - _rb.linearVelocity.x;

            float accelRate;

            if (isGrounded)
            {
                // Below the 0.01 threshold the player counts as having no input, so the
                // deceleration rate brakes toward the platform speed (or zero).
                accelRate = Mathf.Abs(_moveInput) > 0.01f ? acceleration : deceleration;
            }
            else
            {
                accelRate = Mathf.Abs(_moveInput) > 0.01f ? airAcceleration : airDeceleration;
            }

            _rb.AddForce(Vector2.right * speedDiff * accelRate);
        }

        private void HandleBetterGravity()
        {
            if (_rb.linearVelocity.y < 0f)
            {
                // Physics2D.gravity.y is negative, and the body's normal gravity is already
                // applied, so only the extra share (multiplier minus 1) is added here. Example:
                // -9.81 × 2.2 × 0.02 s adds about -0.43 to the vertical speed per step.
                _rb.linearVelocity += Vector2.up * Physics2D.gravity.y *
                    (fallGravityMultiplier - 1f) * Time.fixedDeltaTime;
            }
            else if (_rb.linearVelocity.y > 0f && !IsJumpHeld())
            {
                _rb.linearVelocity += Vector2.up * Physics2D.gravity.y *
                    (lowJumpGravityMultiplier - 1f) * Time.fixedDeltaTime;
            }

            // Caps downward speed at maxFallSpeed.
            if (_rb.linearVelocity.y < -maxFallSpeed)
            {
                _rb.linearVelocity = new Vector2(_rb.linearVelocity.x, -maxFallSpeed);
            }
        }

        private void HandleJumpInput()
        {
            if (JumpPressed())
                _jumpBufferTimer = jumpBufferTime;

            // A positive coyote timer allows a jump for a short while after walking off a ledge.
            if (_jumpBufferTimer > 0f && _coyoteTimer > 0f)
            {
                Jump();
            }

            // Releasing while rising scales the upward speed once by jumpCutMultiplier. With 0.5,
            // a speed of 10 becomes 5.
            if (JumpReleased() && _rb.linearVelocity.y > 0f)
            {
                _rb.linearVelocity = new Vector2(
                    _rb.linearVelocity.x,
                    _rb.linearVelocity.y * jumpCutMultiplier
                );
            }
        }

        private void Jump()
        {
            // The vertical speed is set, not added to, so any earlier downward speed does not
            // shorten the jump.
            _rb.linearVelocity = new Vector2(_rb.linearVelocity.x, jumpForce);
            // Zeroing both timers makes one press produce exactly one jump.
            _jumpBufferTimer = 0f;
            _coyoteTimer = 0f;
            // Clearing the flag keeps the rest of this frame, such as the run sound, and the
            // physics step using airborne rules until the next GroundCheck.
            isGrounded = false;

            if (_audioSource != null && jumpSound != null)
                _audioSource.PlayOneShot(jumpSound);
        }

        private void HandleTimers()
        {
            if (isGrounded)
            {
                _coyoteTimer = coyoteTime;
            }
            else
            {
                // The timer keeps falling below zero while airborne; any value not above zero
                // blocks the jump.
                _coyoteTimer -= Time.deltaTime;
            }

            if (_jumpBufferTimer > 0f)
                _jumpBufferTimer -= Time.deltaTime;
        }

        private void HandleFacing()
        {
            if (_spriteRenderer == null)
                return;

            // Inside the ±0.1 dead zone, including no input, the sprite keeps its last facing.
            if (_moveInput > 0.1f)
                _spriteRenderer.flipX = false;
            else if (_moveInput < -0.1f)
                _spriteRenderer.flipX = true;
        }

        private void GroundCheck()
        {
            if (groundCheck == null)
                return;

            _wasGrounded = isGrounded;

            // Any collider on groundLayer inside the unrotated box counts as ground.
            Collider2D groundCol = Physics2D.OverlapBox(
                groundCheck.position,
                groundCheckSize,
                0f,
                groundLayer
            );

            isGrounded = groundCol != null;
        }

        private bool JumpPressed()
        {
            return Input.GetKeyDown(KeyCode.W) ||
                   Input.GetKeyDown(KeyCode.Space) ||
                   Input.GetKeyDown(KeyCode.UpArrow);
        }

        private bool JumpReleased()
        {
            return Input.GetKeyUp(KeyCode.W) ||
                   Input.GetKeyUp(KeyCode.Space) ||
                   Input.GetKeyUp(KeyCode.UpArrow);
        }

        private bool IsJumpHeld()
        {
            return Input.GetKey(KeyCode.W) ||
                   Input.GetKey(KeyCode.Space) ||
                   Input.GetKey(KeyCode.UpArrow);
        }

        private void HandleRunSound()
        {
            // The timer grows even while standing still, so the first step after stopping plays at
            // once; later steps play at most once per runSoundCooldown.
            _runSoundTimer += Time.deltaTime;

            if (Mathf.Abs(_moveInput) > 0.1f &&
                isGrounded &&
                _runSoundTimer >= runSoundCooldown)
            {
                if (_audioSource != null && runSounds != null && runSounds.Length > 0)
                {
                    int index = Random.Range(0, runSounds.Length);
                    _audioSource.PlayOneShot(runSounds[index]);
                }

                _runSoundTimer = 0f;
            }
        }

        private void PlayLandingSound()
        {
            // A landing sound plays only on the first frame that changes from airborne to
            // grounded.
            if (!_wasGrounded && isGrounded)
            {
                // Only downward speed counts: the frame after a jump the ground box may still
                // overlap the floor while the body rises.
                float fallSpeed = -_lastYVelocity;

                if (fallSpeed > fallSoundVelocityThreshold)
                {
                    if (_audioSource != null && fallSound != null)
                        _audioSource.PlayOneShot(fallSound);
                }
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (groundCheck == null)
                return;

            Gizmos.color = Color.green;
            // Draws the same box GroundCheck tests, so its size and placement can be tuned in the
            // editor.
            Gizmos.DrawWireCube(groundCheck.position, groundCheckSize);
        }
    }
}
