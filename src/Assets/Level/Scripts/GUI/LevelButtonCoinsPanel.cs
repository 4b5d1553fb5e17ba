using UnityEngine;
using Quest1.Level;

namespace Quest1.GUI
{
    public class LevelButtonCoinsPanel : MonoBehaviour {

    public GameObject CoinPrefab;
    public GameObject CoinAbsencePrefab;
    public GameObject DefaultPrefab;
    public float coef = 0.7f;
    public float width = 0.9f;

	// Use this for initialization
	void Start () {

        LevelSelectionBoxButton button = transform.parent.gameObject.GetComponent<LevelSelectionBoxButton>();

        if (button != null)
        {
            string levelID = button.GetLevelID();

            LevelManager.LevelData levelData = ResourceManagerBehaviour.levelManager.GetLevelData(levelID);
            
            if (levelData != null)
            {
                long iocnsCount = levelData.CoinsCount;
                long coinsUserMaxCount = levelData.CoinsUserMaxCount;

                if (iocnsCount != 0)
                {
                    float offset = width / iocnsCount;

                    for (int i = 0; i < iocnsCount; i++)
                    {
                        GameObject coinAbsence;

                        if (coinsUserMaxCount > i)
                        {
                            coinAbsence = Instantiate(CoinPrefab);
                        }
                        else
                        {
                            coinAbsence = Instantiate(CoinAbsencePrefab);
                        }

                        if (coinAbsence != null)
                        {
                            coinAbsence.transform.parent = this.transform;

                            coinAbsence.transform.localScale = new Vector3(coef, coef, coef);
                            coinAbsence.transform.localPosition = new Vector3((i - (iocnsCount - 1) / 2) * offset - (iocnsCount % 2 == 0 ? offset / 2 : 0), -0.15f, -0.5f);
                        }
                    }
                }
            }
        }
    }
}
}
