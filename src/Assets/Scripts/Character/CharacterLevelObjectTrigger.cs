/*
 * Turns the character's contacts with tagged level objects into CommonEvents calls. The door and
 * key-engine cases depend on whether a CharacterKeyTrigger on the same object reports HasKey; a
 * missing one counts as having no key. Each tag is checked separately.
 */
using UnityEngine;
using Quest1.GUI;

namespace Quest1.Character {
    /// <summary>
    /// Триггер для выхода (телепорта), двери, двигателя с ключом и пилы
    /// у пресонажа и больше ни у кого.
    /// </summary>
    public class CharacterLevelObjectTrigger : MonoBehaviour {
        private bool teleported = false;

        private void OnTriggerEnter (Collider otherObj) {
            CharacterKeyTrigger keyTrigger = gameObject.GetComponent<CharacterKeyTrigger>();
            bool hasKey = keyTrigger != null && keyTrigger.HasKey;

            // Nothing here resets teleported, so only the first teleport contact raises OnTeleport
            // and its message.
            if (otherObj.gameObject.CompareTag ("Teleport") && !teleported) {
                teleported = true;
                CommonEvents.OnTeleport();
                CommonEvents.OnShowMessage(MessageDictionary.GetMessage(MessageType.TeleportSuccess));
            }
            if (otherObj.gameObject.CompareTag ("Door")) {
                if (hasKey) {
                    CommonEvents.OnUnlockDoor();
                } else {
                    CommonEvents.OnShowMessage(MessageDictionary.GetMessage(MessageType.ClosedDoorNeedKey));
                }
            }
            if (otherObj.gameObject.CompareTag ("KeyEngine") && hasKey) {
                CommonEvents.OnKeyEngineCollider();
            }
            if (otherObj.gameObject.CompareTag ("Saw")) {
                CommonEvents.OnSawTrigger();
                // A saw without a BallOnSawController still raises OnSawTrigger; only the ball
                // destruction is skipped.
                BallOnSawController saw = otherObj.gameObject.GetComponent<BallOnSawController>();
                if (saw != null) {
                    saw.DestroyBall(gameObject);
                }
            }
        }
    }
}
