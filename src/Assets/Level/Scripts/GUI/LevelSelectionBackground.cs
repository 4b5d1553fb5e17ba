/*
 * Sets this object's sprite to the chapter's "background" path, loaded from Resources, and does
 * nothing without a SpriteRenderer.
 */
using UnityEngine;
using Quest1;

namespace Quest1.GUI
{
    public class LevelSelectionBackground : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();

            if (sr != null)
            {
                sr.sprite = Resources.Load<Sprite>(ResourceManagerBehaviour.chapterManager.GetCurrentChapterData().GetValue<string>("background", null));
            }
        }
    }
}
