/*
 * On each coin trigger event, sets the label to collected/created counts taken from CoinTrigger's
 * static counters, for example "2/5". It also activates the coin icon, so the icon appears from
 * the first collected coin on.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsCountText : MonoBehaviour
{
    private Text text;
    private int coinsCount = 0;
    public GameObject coinIcon;

    void Start()
    {
        text = GetComponent<Text>();
        CommonEvents.CoinTrigger += CoinTriggerHandler;
    }

    private void OnDestroy()
    {
        CommonEvents.CoinTrigger -= CoinTriggerHandler;
    }

    private void CoinTriggerHandler()
    {
        coinIcon.SetActive(true);
        coinsCount = GameObject.FindGameObjectsWithTag("Coin").Length;
        text.text = string.Format("{0}/{1}", Quest1.Level.CoinTrigger.CoinOnLevelTriggedCount, Quest1.Level.CoinTrigger.CoinOnLevelCreatedCount);
    }
}
