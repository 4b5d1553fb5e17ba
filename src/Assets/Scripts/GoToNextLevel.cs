/*
 * Decides which scene follows the current level when its button is clicked. Day levels return to
 * the calendar. Otherwise the checks run in order: a one-time new-element screen, a pending
 * chapter announcement and a one-time question after level "2_8". If none applies, control falls
 * through to the next level, level selection or chapter selection. The three flags mark which
 * intermediate scene hosts the button and skip the one-time checks there.
 */
using UnityEngine;
using Quest1;

public class GoToNextLevel : MonoBehaviour {
    public bool IsQuestionScene = false;
    public bool IsUnlockScene = false;
	public bool IsNewElementScene = false;

    public void OnClick()
    {
        Quest1.Level.LevelManager.LevelData curLevelData = Quest1.ResourceManagerBehaviour.levelManager.GetCurrentLevelData();
        string curLevelId = curLevelData.Id;
        if (curLevelId.StartsWith(Quest1.Level.LevelManager.DayLevelChapterPrefix))
        {
            Application.LoadLevel("CalendarScene");
            return;
        }

		if (IsNewElementScene)
		{
			Analitics.Provider.LogEvent("Игровые события", "Демонстрация нового элемента", string.Format("Элемент уровеня {0} демонстрировался {1} сек", curLevelId, Time.timeSinceLevelLoad));
		}
		
		if (!IsQuestionScene && !IsUnlockScene && !IsNewElementScene)
		{
            // The third character is read as the level number, e.g. "1_3" gives 3 and a next id of
            // "1_4".
            int curLevelIndex = curLevelId[2] - '0';
            string nextLevelId = curLevelId.Substring(0, 2) + (curLevelIndex + 1).ToString();

            if (curLevelId.Contains("1_") && Quest1.GUI.NewElements.LevelHasNewElement(nextLevelId)) 
            {
                // A per-level PlayerPrefs key is set before the check, so the new-element scene is
                // shown at most once for that level.
                string showedNameKey = nextLevelId + "_newElementShowed";
                int showed = PlayerPrefs.HasKey(showedNameKey) ? PlayerPrefs.GetInt(showedNameKey) : 0;
                PlayerPrefs.SetInt(showedNameKey, 1);
                PlayerPrefs.Save();
                if (showed == 0)
                {
                    Quest1.GUI.NewElements.LoadFromPrevLevel = true;
                    Application.LoadLevel("NewElementScene");                    
                    return;
                }
            }

            bool chapterAvaliable = PlayerPrefs.HasKey("NewChapterAvailable_menu") ? PlayerPrefs.GetInt("NewChapterAvailable_menu") == 1 : false;
            if (chapterAvaliable)
            {
                Application.LoadLevel("ChapterOpenedScene");
                return;
            }

            if (curLevelId == "2_8")
            {
                int hasAnswer = PlayerPrefs.HasKey("HasAnswer") ? PlayerPrefs.GetInt("HasAnswer") : 0;
                PlayerPrefs.SetInt("HasAnswer", 1);
                PlayerPrefs.Save();
                if (hasAnswer == 0)
                {
                    Application.LoadLevel("QuestionScene");
                    return;	
                }
            }
		}

		// Reached from a new-element scene opened without LoadFromPrevLevel set, this branch goes
		// straight to the chapter's game scene.
		if (IsNewElementScene && !Quest1.GUI.NewElements.LoadFromPrevLevel)
		{
			string gameScene = Quest1.ResourceManagerBehaviour.chapterManager.GetCurrentChapterData().GetValue<string>("game_scene", "GameScene");
			Application.LoadLevel(gameScene);
			return;
		}

        if (ResourceManagerBehaviour.levelManager.IsLevelAvailable(ResourceManagerBehaviour.levelManager.GetNextLevelID()))
        {
            // Ids containing "1_" go straight into the next level; others return to level
            // selection.
            if (curLevelId.Contains("1_"))
            {
                ResourceManagerBehaviour.levelManager.SetCurrentLevelID(ResourceManagerBehaviour.levelManager.GetNextLevelID());
                
                string gameScene = Quest1.ResourceManagerBehaviour.chapterManager.GetCurrentChapterData().GetValue<string>("game_scene", "GameScene");        
                Application.LoadLevel(gameScene);
            }
            else
            {				
                Application.LoadLevel("LevelSelectScene");
            }
        }
        else
        {
            // Chapter selection opens only when the finished level is the chapter's last and the
            // next chapter is available.
            bool oldChapterIsNotLast = ResourceManagerBehaviour.chapterManager.IsLastLevelInCurrentChapter(ResourceManagerBehaviour.levelManager.GetCurrentLevelID()) && ResourceManagerBehaviour.chapterManager.IsNextChapterAvaliable();
            if (oldChapterIsNotLast)
            {				
                Application.LoadLevel("ChapterSelectScene");            
            }
			else
			{
				Application.LoadLevel("LevelSelectScene");
			}
        }
    }
}
