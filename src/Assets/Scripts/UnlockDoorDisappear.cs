/*
 * Deactivates this object when the unlock-door event fires; the handler stays subscribed until the
 * object is destroyed.
 */
using UnityEngine;

public class UnlockDoorDisappear : MonoBehaviour
{
    void Start()
    {
        CommonEvents.UnlockDoor += UnlockDoorHandler;
    }

    private void OnDestroy()
    {
        CommonEvents.UnlockDoor -= UnlockDoorHandler;
    }

    private void UnlockDoorHandler()
    {
        gameObject.SetActive(false);
    }
}
