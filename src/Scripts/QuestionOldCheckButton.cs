/*
 * Makes the age checkboxes act as one radio group through a static list of their objects. A click
 * marks only the clicked box and stores its name for the OK button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuestionOldCheckButton : MonoBehaviour 
{
    public Sprite CheckedImageSprite;
    public Sprite UnCheckedImageSprite;

    public static string ButtonName;

	// Use this for initialization
    private static List<GameObject> groupButtons = new List<GameObject>();
	void Start () {
        groupButtons.Add(gameObject);
	}

	void OnDestroy () {
        groupButtons.Remove(gameObject);
	}
	
    public void Click()
    {
        ButtonName = gameObject.name;
        foreach (GameObject button in groupButtons)
        {
            // Every box gets the sprites of the clicked instance.
            button.GetComponent<Image>().sprite = button == gameObject ? CheckedImageSprite: UnCheckedImageSprite;
        }
    }
}
