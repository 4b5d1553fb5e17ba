/*
 * Disables this object's BoxCollider when the key-engine collider event fires, leaving the object
 * itself active.
 */
using UnityEngine;

public class KeyEngineBoxColliderDisappear : MonoBehaviour
{
    void Start()
    {
        CommonEvents.KeyEngineCollider += KeyEngineColliderHandler;
    }

    private void OnDestroy()
    {
        CommonEvents.KeyEngineCollider -= KeyEngineColliderHandler;
    }

    private void KeyEngineColliderHandler()
    {
        gameObject.GetComponent<BoxCollider>().enabled = false;
    }
}
