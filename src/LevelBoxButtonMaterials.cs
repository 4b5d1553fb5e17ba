/*
 * Colors the eight level buttons according to the chapter that is open. At Start it reads the
 * current chapter ID from ResourceManagerBehaviour.chapterManager and assigns one material to the
 * MeshRenderer of all eight button objects. Chapter IDs "2" through "5" select Material2 through
 * Material5. Any other ID, "1" included, selects MaterialDefault.
 */
using UnityEngine;
using Quest1;

public class LevelBoxButtonMaterials : MonoBehaviour {

    /// <summary>
    /// All eight buttons must be assigned and each must carry a MeshRenderer; otherwise Start
    /// throws at that button, and the buttons after it in the same branch keep their previous
    /// material.
    /// </summary>
    public GameObject Button1;
    public GameObject Button2;
    public GameObject Button3;
    public GameObject Button4;
    public GameObject Button5;
    public GameObject Button6;
    public GameObject Button7;
    public GameObject Button8;

    /// <summary>
    /// One material per supported chapter ID. MaterialDefault covers every ID not named in the
    /// branches below.
    /// </summary>
    public Material MaterialDefault;
    public Material Material2;
    public Material Material3;
    public Material Material4;
    public Material Material5;

    void Start()
    {
        // Read once at Start, so a chapter change later in the scene does not recolor the buttons.
        string currentChapterID = ResourceManagerBehaviour.chapterManager.GetCurrentChapterID();

        // Compares the ID as a string, so "2" matches but a value like " 2" or "02" falls through
        // to the default branch.
        if (currentChapterID == "2")
        {
            Button1.GetComponent<MeshRenderer>().material = Material2;
            Button2.GetComponent<MeshRenderer>().material = Material2;
            Button3.GetComponent<MeshRenderer>().material = Material2;
            Button4.GetComponent<MeshRenderer>().material = Material2;
            Button5.GetComponent<MeshRenderer>().material = Material2;
            Button6.GetComponent<MeshRenderer>().material = Material2;
            Button7.GetComponent<MeshRenderer>().material = Material2;
            Button8.GetComponent<MeshRenderer>().material = Material2;
        }
        else if (currentChapterID == "3")
        {
            Button1.GetComponent<MeshRenderer>().material = Material3;
            Button2.GetComponent<MeshRenderer>().material = Material3;
            Button3.GetComponent<MeshRenderer>().material = Material3;
            Button4.GetComponent<MeshRenderer>().material = Material3;
            Button5.GetComponent<MeshRenderer>().material = Material3;
            Button6.GetComponent<MeshRenderer>().material = Material3;
            Button7.GetComponent<MeshRenderer>().material = Material3;
            Button8.GetComponent<MeshRenderer>().material = Material3;
        }
        else if (currentChapterID == "4")
        {
            Button1.GetComponent<MeshRenderer>().material = Material4;
            Button2.GetComponent<MeshRenderer>().material = Material4;
            Button3.GetComponent<MeshRenderer>().material = Material4;
            Button4.GetComponent<MeshRenderer>().material = Material4;
            Button5.GetComponent<MeshRenderer>().material = Material4;
            Button6.GetComponent<MeshRenderer>().material = Material4;
            Button7.GetComponent<MeshRenderer>().material = Material4;
            Button8.GetComponent<MeshRenderer>().material = Material4;
        }
        else if (currentChapterID == "5")
        {
            Button1.GetComponent<MeshRenderer>().material = Material5;
            Button2.GetComponent<MeshRenderer>().material = Material5;
            Button3.GetComponent<MeshRenderer>().material = Material5;
            Button4.GetComponent<MeshRenderer>().material = Material5;
            Button5.GetComponent<MeshRenderer>().material = Material5;
            Button6.GetComponent<MeshRenderer>().material = Material5;
            Button7.GetComponent<MeshRenderer>().material = Material5;
            Button8.GetComponent<MeshRenderer>().material = Material5;
        }
        else
        {
            // Reached for "1", for any unknown ID and for a null ID, since string equality with
            // null is simply false.
            Button1.GetComponent<MeshRenderer>().material = MaterialDefault;
            Button2.GetComponent<MeshRenderer>().material = MaterialDefault;
            Button3.GetComponent<MeshRenderer>().material = MaterialDefault;
            Button4.GetComponent<MeshRenderer>().material = MaterialDefault;
            Button5.GetComponent<MeshRenderer>().material = MaterialDefault;
            Button6.GetComponent<MeshRenderer>().material = MaterialDefault;
            Button7.GetComponent<MeshRenderer>().material = MaterialDefault;
            Button8.GetComponent<MeshRenderer>().material = MaterialDefault;
        }

    }
}
