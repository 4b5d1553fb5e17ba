/*
 * Chooses the interior light at start from the current level ID. IDs containing "3_" or "5_" get
 * the cold light and every other ID the warm one; the unused light is deactivated.
 */
using UnityEngine;

namespace Quest1.Character
{
    public class InnerLightSelect : MonoBehaviour
    {
        public GameObject WarmLight;
        public GameObject ColdLight;

        void Start()
        {
            var levelName = ResourceManagerBehaviour.levelManager.GetCurrentLevelID();
            if (levelName.Contains("3_") || levelName.Contains("5_"))
            {
                WarmLight.SetActive(false);
                ColdLight.SetActive(true);
            }
            else
            {
                WarmLight.SetActive(true);
                ColdLight.SetActive(false);
            }
        }
    }
}
