/*
 * Raises the global jump event when the button is clicked; any cooldown is left to the event's
 * listeners.
 */
using UnityEngine;

public class JumpButton : MonoBehaviour
{
    public void OnClick()
    {
        CommonEvents.OnJump();
    }
}
