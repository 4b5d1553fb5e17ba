/*
 * Lets the player hold one jump charge. Entering a JumpEnergy1 trigger raises GetJumpEnergy and a
 * message once until the charge is used, and each GameTap raises Jump and clears the charge. On an
 * object tagged Player, the same trigger also calls BallOnFireController.DestroyBall.
 */
using UnityEngine;
using Quest1.GUI;


namespace Quest1.Character {
    /// <summary>
    /// Триггер для сбора энержии для прыжка
    /// у пресонажа и больше ни у кого.
    /// </summary>
    public class CharacterJumpEnergieTrigger : MonoBehaviour {

		public static bool HasJump;


		void Start () {        
            // The flag is static, so it is reset each time a trigger component starts.
            HasJump = false;
            CommonEvents.GameTap += JumpHandler;   
		}

		void OnDestroy () {
            CommonEvents.GameTap -= JumpHandler;
		}
		
		private void JumpHandler () {
            // Jump fires even when no charge is held.
            CommonEvents.OnJump();
			HasJump = false;
		}


        private void OnTriggerEnter (Collider otherObj) {
            if (otherObj.gameObject.CompareTag ("JumpEnergy1")) {
				if(HasJump) return;
               CommonEvents.OnGetJumpEnergy(1);
               CommonEvents.OnShowMessage(Quest1.GUI.MessageDictionary.GetMessage(Quest1.GUI.MessageType.GetJumpEnergy));
				HasJump = true;
            }

            if (otherObj.gameObject.CompareTag ("JumpEnergy1")
                && gameObject.CompareTag ("Player")) {
                     BallOnFireController ballOnFire = gameObject.GetComponent<BallOnFireController> ();
                     if (ballOnFire != null) {
                         ballOnFire.DestroyBall (gameObject);
                     }
            }
        }
    }
}
