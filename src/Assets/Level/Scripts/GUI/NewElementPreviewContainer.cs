/*
 * Places a preview of the new element for NewElements.CurrentLvlId in this object by loading its
 * prefab from Resources, instantiating it and parenting it at the local origin.
 */
using UnityEngine;

namespace Quest1.GUI
{
    public class NewElementPreviewContainer : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            string prefabPath = NewElements.GetNewElementPrefabPath(NewElements.CurrentLvlId);
            GameObject goPref = Instantiate<GameObject>(Resources.Load<GameObject>(prefabPath));
            if (goPref != null)
            {
                goPref.transform.parent = gameObject.transform;
                goPref.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
        }
    }
}
