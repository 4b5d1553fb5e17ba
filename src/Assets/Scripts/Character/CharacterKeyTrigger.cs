/*
 * When the object touches a Key-tagged collider, it loads a key prefab from Resources and places
 * it one unit above the character under the same parent. It links the key to the character through
 * CharacterTransformBind, sets HasKey, raises GetKey with its message, and deactivates the touched
 * key.
 */
using UnityEngine;
using Quest1.GUI;

namespace Quest1.Character {
    /// <summary>
    /// Триггер для ключа
    /// у пресонажа и больше ни у кого.
    /// </summary>
    public class CharacterKeyTrigger : MonoBehaviour {
        public bool HasKey = false;
        public static string KeyOnCharacterName = "key_head";

        private void OnTriggerEnter (Collider otherObj) {
			Debug.Log(string.Format("OnTriggerEnter {0} with {1}", gameObject.name, otherObj.gameObject.name));
            if (otherObj.gameObject.CompareTag ("Key")) {
                  GameObject keyOnCharacterPrefab = Resources.Load("Prefabs/Characters/KeyGoldOnCharacter") as GameObject;
                  GameObject keyOnCharacter = GameObject.Instantiate(keyOnCharacterPrefab);
                  if (keyOnCharacter != null) {
                     keyOnCharacter.name = KeyOnCharacterName;
                     // The key is parented to the character's parent rather than the character, so
                     // it does not take on the ball's rotation; CharacterTransformBind gets both
                     // references to follow it.
                     keyOnCharacter.transform.parent = gameObject.transform.parent;
                     keyOnCharacter.transform.localPosition = gameObject.transform.localPosition + new Vector3(0,1,0);
                     CharacterTransformBind ctb = keyOnCharacter.GetComponent<CharacterTransformBind>();
                     if (ctb) {
                        ctb.characterContainer = gameObject.transform.parent;
                        ctb.character = gameObject.transform;
                     }
                  }
                  // HasKey and the event are set even when instantiation gave null.
                  HasKey = true;
                  CommonEvents.OnGetKey();
                  CommonEvents.OnShowMessage(Quest1.GUI.MessageDictionary.GetMessage(Quest1.GUI.MessageType.GetKey));

            }
            // Deactivating the touched key after the handlers run stops it from triggering again.
            if (otherObj.gameObject.CompareTag("Key")) {
					otherObj.gameObject.SetActive(false);
            }

        }

    }
}
