/*
 * On entering a trigger tagged SpaceTeleport, moves the character by the offset
 * Level.SpaceTeleport computes from that teleport and the current local position, then raises the
 * character-teleported event.
 */
using UnityEngine;

namespace Quest1.Character
{
    public class CharacterSpaceTeleportTrigger : MonoBehaviour
    {
        void OnTriggerEnter(Collider otherObj)
        {
            if (otherObj.gameObject.CompareTag("SpaceTeleport"))
            {
                Vector3 offset = Level.SpaceTeleport.GetNewPositionByCurrentTeleport(otherObj.gameObject, gameObject.transform.localPosition);

                gameObject.transform.localPosition += offset;

                CommonEvents.OnCharacterTeleported();
            }
        }
    }
}
