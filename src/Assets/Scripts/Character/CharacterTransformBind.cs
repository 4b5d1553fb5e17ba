/*
 * Makes this object follow a character at the local offset it had when first set up. As a camera
 * it instead interpolates from CameraStartPosition toward that offset while a factor climbs from 0
 * to 1. After the robot-teleport disappear event, it freezes the follow point and eases back
 * toward a shifted start. Once the combined character and container height drops below the
 * fall-down line, updates stop and AutoHide deactivates the object.
 */
using UnityEngine;

namespace Quest1.Character
{
    public class CharacterTransformBind : MonoBehaviour
    {
        public Transform character;
        public Transform characterContainer;
        public bool AutoHide = false;

        protected Vector3 offset;
        protected bool isSetup = false;
        public bool IsCamera;

        public Vector3 CameraStartPosition;
        private float cameraKoeff = 0;

        private bool cameraFinalUp = false;

        public Vector3 finalPosition;

        void Start()
        {
            SetupOffset();

            CommonEvents.RobotTeleportDisappearEvent += FinalHandler;
        }

        void OnDestroy()
        {
            CommonEvents.RobotTeleportDisappearEvent -= FinalHandler;
        }

        void Update()
        {
            // Retried every frame, so the offset is captured on the first frame that character is
            // assigned.
            SetupOffset();

            if (!cameraFinalUp)
            {
                finalPosition = character.localPosition;
            }
            
            if (character.transform.localPosition.y + characterContainer.transform.localPosition.y < CharacterFallDownController.FallDownY)
            {
                if (AutoHide)
                {
                    gameObject.SetActive(false);
                }
                return;
            }

            if (isSetup)
            {
                if (IsCamera && cameraKoeff < 1 && cameraKoeff >= 0)
                {
                    // The rise speeds up as the factor grows, gaining 0.2 per second at 0 and
                    // about 1.2 near 1. After FinalHandler the factor shrinks from 0.99 by
                    // factor/3+0.01 per second. This branch stops once the factor leaves 0..1.
                    cameraKoeff += (cameraFinalUp ? -Time.deltaTime*((cameraKoeff / 3.0f) + 0.01f) : Time.deltaTime * (cameraKoeff + 0.2f));
                    var currentOffset = Vector3.Lerp(CameraStartPosition, offset, cameraKoeff);
                    gameObject.transform.localPosition = finalPosition + currentOffset;
                }
                else
                {
                    // Once the camera animation ends, plain following applies; in the final phase
                    // the object stays where the animation left it.
                    if (!cameraFinalUp)
                    {
                        gameObject.transform.localPosition = character.localPosition + offset;    
                    }
                }
            }
        }

        private void SetupOffset()
        {
            if (!isSetup && character != null)
            {
                offset = gameObject.transform.localPosition - character.localPosition;
                isSetup = true;
            }
        }

        private void FinalHandler()
        {
            // Shifts the start point by (+2, -1, -2) and sets the factor to 0.99, so the lerp runs
            // backward from near the follow offset toward the new point.
            CameraStartPosition = new Vector3(CameraStartPosition.x + 2, CameraStartPosition.y - 1, CameraStartPosition.z - 2);
            cameraFinalUp = true;
            cameraKoeff = 0.99f;

        }
    }
}
