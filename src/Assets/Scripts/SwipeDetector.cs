using UnityEngine;

/// <summary>
/// Тапы и свайпы: мышь (на устройстве - касание) превращается в события игры
/// </summary>
public class SwipeDetector : MonoBehaviour
{
    // на сколько высот экрана надо сдвинуть палец, чтобы это был свайп, а не тап
    public float MinSwipe = 0.02f;

    private Vector3 startPosition;
    private bool pressed;
    private bool dragging;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startPosition = Input.mousePosition;
            pressed = true;
            dragging = false;
        }

        if (!pressed)
        {
            return;
        }

        // свайп в высотах экрана, на плоскости земли (x, 0, y)
        Vector3 swipe = (Input.mousePosition - startPosition) / Screen.height;
        Vector3 groundSwipe = new Vector3(swipe.x, 0, swipe.y);
        if (swipe.magnitude > MinSwipe)
        {
            dragging = true;
        }

        if (Input.GetMouseButton(0))
        {
            if (dragging)
            {
                CommonEvents.OnGame3DSwipeDrag(groundSwipe);
            }
            return;
        }

        pressed = false;
        if (!dragging)
        {
            CommonEvents.OnGameTap();
            return;
        }

        if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
        {
            CommonEvents.OnGameSwipe(swipe.x > 0 ? CommonEvents.SwipeType.Right : CommonEvents.SwipeType.Left);
        }
        else
        {
            CommonEvents.OnGameSwipe(swipe.y > 0 ? CommonEvents.SwipeType.Up : CommonEvents.SwipeType.Down);
        }
        CommonEvents.OnGame3DSwipe(groundSwipe);
    }
}
