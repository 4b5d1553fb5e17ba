/*
 * Shows a chapter's progress on the world map as eight markers, p1 to p8, one per level. Each
 * marker whose level is not completed gets a disabled sprite, a ball for the first seven and a
 * star for the eighth. Completed levels keep their marker's existing sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Quest1;

public class WorldMapProgressBar : MonoBehaviour {

    /// <summary>
    /// Level IDs are formed as chapterId + "_" + number, so "2" checks "2_1" through "2_8".
    /// </summary>
    public string chapterId;

    public GameObject p1;
    public GameObject p2;
    public GameObject p3;
    public GameObject p4;
    public GameObject p5;
    public GameObject p6;
    public GameObject p7;
    public GameObject p8;

    public Sprite BallDisable;
    public Sprite StarDisable;
        
	// Use this for initialization
	void Start () {
        // Each check is independent, so completed and uncompleted markers can appear in any mix.
        if (!ResourceManagerBehaviour.levelManager.IsLevelCompleted(chapterId + "_1"))
        {
            p1.GetComponent<Image>().sprite = BallDisable;
        }

        if (!ResourceManagerBehaviour.levelManager.IsLevelCompleted(chapterId + "_2"))
        {
            p2.GetComponent<Image>().sprite = BallDisable;
        }
        if (!ResourceManagerBehaviour.levelManager.IsLevelCompleted(chapterId + "_3"))
        {
            p3.GetComponent<Image>().sprite = BallDisable;
        }

        if (!ResourceManagerBehaviour.levelManager.IsLevelCompleted(chapterId + "_4"))
        {
            p4.GetComponent<Image>().sprite = BallDisable;
        }
        if (!ResourceManagerBehaviour.levelManager.IsLevelCompleted(chapterId + "_5"))
        {
            p5.GetComponent<Image>().sprite = BallDisable;
        }

        if (!ResourceManagerBehaviour.levelManager.IsLevelCompleted(chapterId + "_6"))
        {
            p6.GetComponent<Image>().sprite = BallDisable;
        }
        if (!ResourceManagerBehaviour.levelManager.IsLevelCompleted(chapterId + "_7"))
        {
            p7.GetComponent<Image>().sprite = BallDisable;
        }

        if (!ResourceManagerBehaviour.levelManager.IsLevelCompleted(chapterId + "_8"))
        {
            p8.GetComponent<Image>().sprite = StarDisable;
        }
	}
	
}
