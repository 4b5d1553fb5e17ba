/*
 * Animates a swipe hint. The image slides from its start position in the swipe direction, fading
 * in and out, then jumps back and repeats. The player's matching swipe deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quest1.GUI
{
    public class SwipePreview : MonoBehaviour
    {

        /// <summary>
        /// Sets which swipe this hint shows, and SetSwipe can set it from a string.
        /// </summary>
        public CommonEvents.SwipeType swipeType;
        public float distance = 100;
        public float speed = 80;

        protected Vector3 direction;
        protected Vector3 initialPoint;

        protected Image imageComponent;

        /// <summary>
        /// Accepts "up", "down", "left" or "right", and any other string leaves swipeType
        /// unchanged. Call it before Start, since the direction is derived only there.
        /// </summary>
        public void SetSwipe(string swipe)
        {
            if (swipe == "up")
            {
                swipeType = CommonEvents.SwipeType.Up;
            }
            else if (swipe == "down")
            {
                swipeType = CommonEvents.SwipeType.Down;
            }
            else if (swipe == "left")
            {
                swipeType = CommonEvents.SwipeType.Left;
            }
            else if (swipe == "right")
            {
                swipeType = CommonEvents.SwipeType.Right;
            }
        }
    
        // Use this for initialization
        void Start()
        {
            switch (swipeType)
            {
                case CommonEvents.SwipeType.Up:
                    direction = new Vector3(0,1,0);
                    break;
                case CommonEvents.SwipeType.Down:
                    direction = new Vector3(0, -1, 0);
                    break;
                case CommonEvents.SwipeType.Left:
                    direction = new Vector3(-1, 0, 0);
                    break;
                case CommonEvents.SwipeType.Right:
                    direction = new Vector3(1, 0, 0);
                    break;
                default:
                    // With no matching case the vector is zero and the hint never moves.
                    direction = new Vector3(0, 0, 0);
                    break;
            }

            initialPoint = transform.localPosition;

            // Subscribed in Start and removed in OnDestroy.
            CommonEvents.GameSwipe += OnSwipe;

            imageComponent = gameObject.GetComponent<Image>();
            if (imageComponent != null)
            {
                imageComponent.color = new Color(255f, 255f, 255f, 0f);
            }
        }

        void OnDestroy()
        {
            CommonEvents.GameSwipe -= OnSwipe;
        }

        // Update is called once per frame
        void Update()
        {
            float distanceFromInitialPoint = (transform.localPosition - initialPoint).magnitude;
            if (distanceFromInitialPoint < distance)
            {
                // Moves speed units per second, so with the defaults one pass of 100 units takes
                // 1.25 s.
                transform.localPosition += direction * speed * Time.deltaTime;
                if (imageComponent != null)
                {

                    // Fades in over the first half of the path and out over the last third,
                    // leaving opacity unchanged in between.
                    float firstOpacityHalf = distance / 2; 
                    float lastOpacityHalf = distance*2 / 3;

                    if (distanceFromInitialPoint < firstOpacityHalf)
                    {
                        if (imageComponent.color.a < 1)
                        {
                            // For example, with distance 100 the alpha at 25 units is 1 - (50 -
                            // 25) / 50 = 0.5.
                            imageComponent.color = new Color(255f, 255f, 255f,  1 - (firstOpacityHalf - distanceFromInitialPoint)/firstOpacityHalf);
                        }
                    }
                    else if (distanceFromInitialPoint > lastOpacityHalf)
                    {
                        if (imageComponent.color.a > 0)
                        {
                            // Falls linearly from 1 at two-thirds of the path to 0 at its end, so
                            // with distance 100 the alpha at about 83.3 units is 0.5.
                            imageComponent.color = new Color(255f, 255f, 255f, 1 - (distance - lastOpacityHalf - (distance - distanceFromInitialPoint)) / (distance - lastOpacityHalf));
                        }
                    }
                }
            }
            else
            {
                // At the end of the path, restarts from the start point, invisible.
                transform.localPosition = initialPoint;
                if (imageComponent != null)
                {
                    imageComponent.color = new Color(255f, 255f, 255f, 0f);
                }
            }
        }

        void OnSwipe(CommonEvents.SwipeType swipe)
        {
            // Only the swipe this hint shows hides it.
            if (swipe == this.swipeType)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
