/*
 * Builds a row of coin icons under a level-selection button, one per coin in that level. Coins up
 * to the player's best count use the filled prefab and the rest use the empty one. The level comes
 * from the LevelSelectionBoxButton on the parent object.
 */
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
                long coinsCount = levelData.CoinsCount;
                long coinsUserMaxCount = levelData.CoinsUserMaxCount;

                // A level with no coins gets no icons, which also keeps the division below from
                // running on zero.
                if (coinsCount != 0)
                {
                    float offset = width / coinsCount;

                    for (int i = 0; i < coinsCount; i++)
                    {
                        GameObject coin;

                        if (coinsUserMaxCount > i)
                        {
                            coin = Instantiate(CoinPrefab);
                        }
                        else
                        {
                            coin = Instantiate(CoinAbsencePrefab);
                        }

                        if (coin != null)
                        {
                            coin.transform.parent = this.transform;

                            coin.transform.localScale = new Vector3(coef, coef, coef);
                            // Centres the row on x = 0, with the integer division and the
                            // half-offset shift for even counts keeping it symmetric. With width
                            // 0.9 and 4 coins, offset is 0.225 and x runs -0.3375, -0.1125,
                            // 0.1125, 0.3375.
                            coin.transform.localPosition = new Vector3((i - (coinsCount - 1) / 2) * offset - (coinsCount % 2 == 0 ? offset / 2 : 0), -0.15f, -0.5f);
                        }
                    }
                }
            }
        }
    }
}
}
