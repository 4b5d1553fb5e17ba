using UnityEngine;
using Quest1;
using Quest1.Level;

namespace Quest1.GUI
{
    public class ChapterSelectionBoxButton : MonoBehaviour {

        public string ChapterID;

        protected Animator animator;
        protected float animationSpeed;

        void Start()
        {
			animator = gameObject.GetComponent<Animator> ();
			// Random.Range with ints returns 0–99, so idle speed is 0.35–0.68. This keeps the
			// buttons from animating in step.
			animationSpeed = 0.35f + Random.Range (0, 100) / 300.0f;
			animator.speed = animationSpeed;
        }

		/// <summary>
		/// When the mouse is pressed over the Collider, OnMouseDown is called.
		/// </summary>
		void OnMouseDown () {
			if (animator != null) {
				// Speeds up the tap animation. The release handler restores the idle speed.
				animator.speed = 3.0f;
				animator.SetTrigger ("Tap");
			}
		}

		/// <summary>
		/// When the mouse is released, OnMouseUp is called.
		/// </summary>
		void OnMouseUp () {
			if (animator != null) {
				animator.SetTrigger ("Up");
			}
			animator.speed = animationSpeed;
		}

        /// <summary>
        /// This fires only when the press and the release land on the same collider.
        /// </summary>
        void OnMouseUpAsButton()
        {
            // level unavailable
            if (!Quest1.ResourceManagerBehaviour.chapterManager.IsChapterAvailable(ChapterID))
            {
                return;
            }
            // Open Chapter

            Quest1.ResourceManagerBehaviour.chapterManager.SetCurrentChapterID(ChapterID);
            Application.LoadLevel("LevelSelectScene");
        }
    }
}
