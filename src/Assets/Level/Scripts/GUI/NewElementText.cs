/*
 * Shows the localized description of the new element for the level stored in
 * NewElements.CurrentLvlId.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quest1.GUI
{
    public class NewElementText : MonoBehaviour {

        // Use this for initialization
        void Start () {
            Text comp = gameObject.GetComponent<Text>();
            comp.text = NewElements.GetNewElementText(NewElements.CurrentLvlId);
        }
    }
}
