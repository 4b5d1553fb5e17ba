/*
 * Turns on the child that matches the current chapter: "Default" for chapters 1 and 2, "Winter"
 * for chapter 3, and none for other chapters.
 */
using UnityEngine;

public class TextureSelectorManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		string id = Quest1.ResourceManagerBehaviour.chapterManager.GetCurrentChapterID ();

		if (id == "1" || id == "2") {
			gameObject.transform.FindChild("Default").gameObject.SetActive(true);
		}

		if (id == "3") {
			gameObject.transform.FindChild("Winter").gameObject.SetActive(true);
		}
	}
}
