/*
 * Drives the player character from global CommonEvents. Swipes set a target heading of 0, 90, 180
 * or 270 degrees, jump events start a timed vertical arc, and jump-energy pickups lower the
 * CharacterController center. Update turns the character by rotateDelta degrees per frame toward
 * the target, advances the jump timer, and eases the controller center by 0.02 per frame. The
 * first swipe or jump enables running and the controller, which Start leaves disabled; fall-down
 * and teleport events then lock out further running input. UnlimJump is static, is set from
 * AssetManager in Awake or by the UnlimJump event, and lets jumps skip their cooldown.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace Quest1.Character
{
    public class CharacterMotions : MonoBehaviour
    {
        public float speed = 1;
        public float rotateDelta = 20;
        public float energyOfsset = 0.3f;

        public float jumpHeight = 1.1f;
        public float jumpTime = 1;

        protected Animator animator;
        protected float curEnergyOfsset = 0;
        protected bool hasJumpEnergy = false;
        protected Vector3 normalCharacterControllerCenter;
        protected bool canJump = true;

        /// <summary>
        /// Rotation direction: -1, 0 (idle) or 1. Update keeps rotating while it is non-zero.
        /// </summary>
        protected int needRotate;
        /// <summary>
        /// Target yaw in degrees, kept within 0..360.
        /// </summary>
        protected float angle;
        /// <summary>
        /// Remaining time of the current jump or kick arc; positive while an arc is in progress.
        /// </summary>
        protected float timeForJumpEnd;
        protected float timeForJumpMiddle;
        protected float heightForJump;
        protected float startJumpY;

        protected CharacterController characterController;

        protected bool canRun = false;

        public static bool UnlimJump = false;

        private bool disableSwipe = false;

        private void Awake()
        {
            // Reset first because the field is static and would otherwise keep the value from a
            // previous scene.
            UnlimJump = false;
            if (AssetManager.HasInfiniteJumps())
            {
                UnlimJump = true;
            }
        }

        void Start()
        {
            CommonEvents.CharacterFallDown += CharacterFallDownHandler;
            CommonEvents.GameSwipe += HandleGameSwipe;

            CommonEvents.Jump += HandleGameJump;
            CommonEvents.Teleport += TeleportHandler;
            CommonEvents.GetJumpEnergy += HandleGetJumpEnergy;
            CommonEvents.Observer += HandleObserver;
            CommonEvents.UnlimJump += UnlimJumpHandler;

            animator = GetComponent<Animator>();	

            // Layer 1 gets full weight only when it exists, avoiding an out-of-range layer index.
            if (animator != null && animator.layerCount >= 2)
            {
                animator.SetLayerWeight(1, 1);
            }

            characterController = gameObject.GetComponent<CharacterController>();
            if (characterController != null)
            {
                // Stays disabled until CanRun enables it on the first swipe or jump. The original
                // center is stored as the target for jump-energy easing.
                characterController.enabled = false;
                normalCharacterControllerCenter = characterController.center;
            }
        }

        private void OnDestroy()
        {
            CommonEvents.GameSwipe -= HandleGameSwipe;
            CommonEvents.CharacterFallDown -= CharacterFallDownHandler;
            CommonEvents.Jump -= HandleGameJump;
            CommonEvents.Teleport -= TeleportHandler;
            CommonEvents.GetJumpEnergy -= HandleGetJumpEnergy;
            CommonEvents.Observer -= HandleObserver;
            CommonEvents.UnlimJump -= UnlimJumpHandler;
        }

        private void CharacterFallDownHandler()
        {
            disableSwipe = true;
        }

        private void HandleObserver()
        {
            if (animator != null)
            {
                animator.SetFloat("Speed", 0);
            }
        }

        private void UnlimJumpHandler()
        {
            UnlimJump = true;
        }

        private void TeleportHandler()
        {
            disableSwipe = true;

            if (animator != null)
            {
                animator.SetFloat("Speed", 0);
            }
            canJump = false;
        }

        private void CanRun()
        {
            // After a fall-down or teleport, input no longer restarts running, the animation or
            // the controller.
            if (disableSwipe) return;
            canRun = true;

            if (animator != null)
            {
                animator.SetFloat("Speed", speed);
            }

            if (characterController != null && !characterController.enabled)
            {
                characterController.enabled = true;
            }
        }

        private void CheckNeedRotate()
        {
            if (angle == gameObject.transform.eulerAngles.y)
            {
                return;
            }
            // Picks the shorter turn using truncated yaws. From 90 to 0: angle is smaller and 90-0
            // < 180, so -1. From 10 to 270: angle is larger and 270-10 >= 180, so -1, turning
            // through 0. From 0 to 90: +1.
            if ((angle > gameObject.transform.eulerAngles.y && ((int)angle - (int)gameObject.transform.eulerAngles.y >= 180)) || ((angle < gameObject.transform.eulerAngles.y && ((int)gameObject.transform.eulerAngles.y - (int)angle < 180))))
            {
                needRotate = -1;
            }
            else
            {
                needRotate = 1;
            }

            Debug.Log(string.Format("rotate from {0} to {1} by {2}", gameObject.transform.eulerAngles.y, angle, needRotate));
        }

        private void HandleGameSwipe(CommonEvents.SwipeType obj)
        {
            CanRun();
            if (disableSwipe)
            {
                return;
            }
            // Right is the fallback: Up gives 0, Down 180, Left 270, and any other type 90.
            angle = 90;
            if (obj == CommonEvents.SwipeType.Up)
            {
                angle = 0;
            }
            else if (obj == CommonEvents.SwipeType.Down)
            {
                angle = 180;
            }
            else if (obj == CommonEvents.SwipeType.Left)
            {
                angle = 270;
            }
            CheckNeedRotate();
        }

        void Update()
        {
            if (needRotate != 0)
            {
                // Turns rotateDelta degrees per frame, so with the default 20 a 90-degree turn
                // takes about five frames.
                gameObject.transform.Rotate(new Vector3(0, rotateDelta*needRotate, 0));

                // Re-runs the shorter-turn test after each step. When the test now asks for the
                // opposite direction to needRotate, the target was passed, so yaw snaps to angle
                // and rotation stops.
                if (((angle > gameObject.transform.eulerAngles.y && ((int)angle - (int)gameObject.transform.eulerAngles.y >= 180)) || ((angle < gameObject.transform.eulerAngles.y && ((int)gameObject.transform.eulerAngles.y - (int)angle < 180)))))
                {
                    if (needRotate>0)
                    {
                        gameObject.transform.eulerAngles = new Vector3(0, angle, 0);
                        needRotate = 0;
                    }
                }
                else
                {
                    if (needRotate<0)
                    {
                        gameObject.transform.eulerAngles = new Vector3(0, angle, 0);
                        needRotate = 0;    
                    }
                }
            }
            else
            {
                // While running and idle, checks each frame and starts a turn whenever yaw differs
                // from angle.
                if (canRun)
                {
                    CheckNeedRotate();
                }
            }

            // During the first half of the arc, height rises linearly from startJumpY to
            // startJumpY+heightForJump; the second half only counts down. Example: jumpTime 1 with
            // 0.75 remaining gives start + 0.5 × height.
            if (timeForJumpEnd>0)
            {
                if (timeForJumpEnd > timeForJumpMiddle)
                {
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, startJumpY+heightForJump*(1-((timeForJumpEnd - timeForJumpMiddle) / timeForJumpMiddle)), gameObject.transform.localPosition.z);
                }
                timeForJumpEnd -= Time.deltaTime;
            }

            if (hasJumpEnergy)
            {
                if (characterController != null)
                {
                    // With jump energy the center sinks 0.02 per frame until it sits energyOfsset
                    // below the original (0.3 by default, about 15 frames); without energy it
                    // rises back the same way.
                    if (characterController.center.y > normalCharacterControllerCenter.y - energyOfsset)
                    {
                        characterController.center -= new Vector3(0, 0.02f, 0);
                    }
                }
            }
            else
            {
                if (characterController != null)
                {
                    if (characterController.center.y < normalCharacterControllerCenter.y)
                    {
                        characterController.center += new Vector3(0, 0.02f, 0);
                    }
                }
            }
                
            
        }

        private void HandleGameJump()
        {
            CanRun();
            CheckNeedRotate();
            // With unlimited jumps, neither a running arc nor canJump blocks a new jump. Otherwise
            // the previous arc must be finished and canJump restored by a trigger contact.
            if (!UnlimJump)
            {
                if (timeForJumpEnd > 0 || !canJump)
                {
                    return;
                }
            }
            
            Debug.Log("PLAYER JUMP");

            if (animator != null)
            {
                animator.SetTrigger("Jump");
            }
            timeForJumpEnd = jumpTime;
            timeForJumpMiddle = timeForJumpEnd / 2.0f;
            heightForJump = jumpHeight;
            startJumpY = gameObject.transform.localPosition.y;
            // Jumping is re-armed only by OnTriggerEnter, and any stored jump energy is consumed
            // by this jump.
            canJump = false;
            hasJumpEnergy = false;
        }

        private void HandleGetJumpEnergy(int e)
        {
            hasJumpEnergy = true;
        }

        public void HandleKick()
        {
            Debug.Log("PLAYER KICK");

            if (animator != null)
            {
                animator.SetTrigger("Jump");
            }
            // A kick is a fast 0.2 s arc that rises 3 units in its first 0.1 s, followed by a half
            // turn. angle += 180 is wrapped into 0..360 (270 becomes 90), and needRotate is forced
            // to 1.
            timeForJumpEnd = 0.2f;
            timeForJumpMiddle = timeForJumpEnd / 2.0f;
            heightForJump = 3.0f;
            startJumpY = gameObject.transform.localPosition.y;

            angle += 180;
            if (angle >= 360)
            {
                angle -= 360;
            }
            
            needRotate = 1;
            canJump = false;
        }

        void OnTriggerEnter(Collider otherObj)
        {
            Debug.Log("PLAYER TRIGGER");
            // Any trigger contact re-arms jumping, whatever the other collider is.
            canJump = true;
        }
    }
}
