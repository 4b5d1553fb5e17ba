/*
 * Enables this object's Image and Button when the character falls down, making the menu button
 * visible and clickable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quest1.Character
{
    public class GameMenuButtonAppear : MonoBehaviour
    {
        public void Start()
        {
            CommonEvents.CharacterFallDown += ButtonAppear;
        }

        private void OnDestroy()
        {
            CommonEvents.CharacterFallDown -= ButtonAppear;
        }

        private void ButtonAppear()
        {
            gameObject.GetComponent<Image>().enabled = true;
            gameObject.GetComponent<Button>().enabled = true;
        }
    }
}
