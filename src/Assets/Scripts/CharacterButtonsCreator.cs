/*
 * Builds the character selection row, with one button per character id spaced along x, and keeps
 * the buttons by id. The pick starts as the saved current character. It changes only through
 * PickCharacter, and only to an available character. Taps on a button with
 * CharacterSelectionBoxButton call back into PickCharacter. Nothing is saved until
 * SetCurrentCharacter is called.
 */
using System.Collections.Generic;
using UnityEngine;
using Quest1;

namespace Quest1.GUI
{
    /// <summary>
    /// Кнопки персонажей на сцене выбора персонажа
    /// </summary>
    public class CharacterButtonsCreator : MonoBehaviour {

        public GameObject CharacterPrefab;
        public float width = 0.9f;

        protected Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();
        protected string pickedCharacterID;

        void Start()
        {
            pickedCharacterID = ResourceManagerBehaviour.characterManager.GetCurrentCharacterID();
            List<string> ids = ResourceManagerBehaviour.characterManager.GetAllCharactersIDs();
            for (int i = 0; i < ids.Count; i++)
            {
                GameObject btnObj = GameObject.Instantiate(CharacterPrefab);
                btnObj.name = ids[i];
                btnObj.transform.parent = this.transform;
                // Set after parenting, so the position is relative to this panel. For example,
                // with i = 2 and width 0.9, x is 1.8.
                btnObj.transform.localPosition = new Vector3(i * width, 0, 0);
                // A duplicate id overwrites the earlier entry, and that earlier button is no
                // longer reachable through the dictionary.
                buttons[ids[i]] = btnObj;
                var script = btnObj.GetComponent<CharacterSelectionBoxButton>();
                if (script != null)
                {
                    script.CharacterID = ids[i];
                }
                UpdateLock(ids[i]);
            }
        }

        // недоступный персонаж показывает замок
        void UpdateLock(string id)
        {
            // Looks for a direct child named "Lock". A button without one shows no lock state.
            var lockTr = buttons[id].transform.FindChild("Lock");
            if (lockTr != null)
            {
                lockTr.gameObject.SetActive(!ResourceManagerBehaviour.characterManager.IsCharacterAvailable(id));
            }
        }

        /// <summary>
        /// Тап по кнопке персонажа: выбираем, если он доступен
        /// </summary>
        public void PickCharacter(string id)
        {
            // Taps on a locked character leave the previous pick unchanged.
            if (ResourceManagerBehaviour.characterManager.IsCharacterAvailable(id))
            {
                pickedCharacterID = id;
            }
        }

        public void EnableCharacter(string id)
        {
            // UpdateLock indexes the dictionary directly and would throw for an id without a
            // button, so the id is checked first. The pick is still attempted.
            if (buttons.ContainsKey(id))
            {
                UpdateLock(id);
            }
            PickCharacter(id);
        }

        public void SetCurrentCharacter()
        {
            ResourceManagerBehaviour.characterManager.SetCurrentCharacterID(pickedCharacterID);
        }
    }
}
