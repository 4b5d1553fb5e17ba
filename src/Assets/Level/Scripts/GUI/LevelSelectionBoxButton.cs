/*
 * Drives one level tile on the level-selection screen. It resolves the level's ID from the current
 * chapter, shows the level as completed or locked, animates taps and starts the level on a full
 * click. The first Update does the setup and caches LevelID, which the click handler reads
 * directly. A level with a new element goes to the new-element scene first, once per level.
 */
using UnityEngine;
using Quest1.Level;

namespace Quest1.GUI
{
    public class LevelSelectionBoxButton : MonoBehaviour
    {

        public Material DisableMaterial;
        public string Level;

        protected string LevelID;
        public GameObject BordersObject;
        protected Animator animator;
        protected MeshRenderer mesh;
        protected float animationSpeed;

        bool first = true;

        /// <summary>
        /// Resolves the ID of the Level entry within the current chapter and caches it, so later
        /// calls return the cache.
        /// </summary>
        public string GetLevelID()
        {
            if (LevelID != null)
            {
                return LevelID;
            }

            LevelID = ResourceManagerBehaviour.chapterManager.GetChapterLevelID(ResourceManagerBehaviour.chapterManager.GetCurrentChapterID(), Level);
            return LevelID;
        }

        // Update is called once per frame
        void Update()
        {
            // Setup runs only on the first frame.
            if (!first)
            {
                return;
            }
            first = false;

            animator = gameObject.GetComponent<Animator>();
            // Random.Range(0, 100) yields 0 to 99, so idle speed lies between 0.35 and 0.68 and
            // the tiles animate out of step.
            animationSpeed = 0.35f + (Random.Range(0, 100) / 300f);
            animator.speed = animationSpeed;
            mesh = gameObject.GetComponent<MeshRenderer>();

            LevelManager.LevelData data = ResourceManagerBehaviour.levelManager.GetLevelData(GetLevelID());
            // Unlocked tiles show their borders only when completed, and locked tiles get the
            // disabled material.
            if (ResourceManagerBehaviour.levelManager.IsLevelAvailable(GetLevelID()))
            {
                BordersObject.SetActive(data.Completed);
            }
            else if (mesh != null)
            {
                mesh.material = DisableMaterial;
            }
        }

        void OnMouseDown()
        {
            if (animator != null)
            {
                animator.speed = 3;
                animator.SetTrigger("Tap");
            }
        }

        void OnMouseUp()
        {
            if (animator != null)
            {
                animator.SetTrigger("Up");
            }
            animator.speed = animationSpeed;
        }

        void OnMouseUpAsButton()
        {
            if(!ResourceManagerBehaviour.levelManager.IsLevelAvailable(LevelID))
            {
                return;
            }

            // Records the level as current before any scene is loaded.
            ResourceManagerBehaviour.levelManager.SetCurrentLevelID(LevelID);
            string gameScene = ResourceManagerBehaviour.chapterManager.GetCurrentChapterData().GetValue<string>("game_scene", "GameScene");
            
            // LevelHasNewElement also stores LevelID in NewElements.CurrentLvlId, which the
            // new-element scene's scripts read.
            if (NewElements.LevelHasNewElement(LevelID))
            {
                string isNewElementShowedPrefKey = LevelID + "_newElementShowed";
                
                int isNewElementShowedValue = PlayerPrefs.HasKey(isNewElementShowedPrefKey) ? PlayerPrefs.GetInt(isNewElementShowedPrefKey) : 0;

                // The flag is written before the old value is tested, so the new-element scene
                // appears only the first time this level is opened.
                PlayerPrefs.SetInt(isNewElementShowedPrefKey, 1);
                PlayerPrefs.Save();

                if (isNewElementShowedValue == 0)
                {
                    NewElements.LoadFromPrevLevel = false;
                    Application.LoadLevel("NewElementScene");
                    return;
                }
            }

            Application.LoadLevel(gameScene);
        }
    }
}
