/*
 * Toggles a Pack object for the infinite-jump state in one of two roles, chosen by IsPackButton.
 * As a button it hides Pack when infinite jumps are already owned or the level ID contains "1_",
 * and it shifts itself left on wide screens. In the other role it shows Pack once infinite jumps
 * are owned. The UnlimJump event applies the same rule later: hide in the button role, show in the
 * other.
 */
using UnityEngine;

namespace Quest1.Character
{
    public class CharacterPack : MonoBehaviour
    {
        public GameObject Pack;
        public bool IsPackButton;

        void Start()
        {
            CommonEvents.UnlimJump += UnlimJumpHandler;

            if (IsPackButton)
            {
                if (AssetManager.HasInfiniteJumps())
                {
                    Pack.SetActive(false);
                }

                var levelID = ResourceManagerBehaviour.levelManager.GetCurrentLevelID();

                if (levelID.Contains("1_"))
                {
                    Pack.SetActive(false);
                }

                // Aspect ratio width/height. Above 1.66 the object moves left 3.8 units per unit
                // of excess, so 16:9 (about 1.778) moves it about 0.45.
                var koeff = (float)Screen.width / Screen.height;
                Debug.Log("koeff=" + koeff);
                if (koeff>1.66)
                {
                    float delta = 3.8f*(koeff-1.66f);
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x - delta, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
                }
            }
            else
            {
                if (AssetManager.HasInfiniteJumps())
                {
                    Pack.SetActive(true);
                }
            }
        }

        private void OnDestroy()
        {
            CommonEvents.UnlimJump -= UnlimJumpHandler;
        }

        private void UnlimJumpHandler()
        {
            Pack.SetActive(!IsPackButton);
        }
    }
}
