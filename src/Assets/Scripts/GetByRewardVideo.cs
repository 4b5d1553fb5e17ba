/*
 * Plays a rewarded Unity Ads video on click and grants the reward only when the ad finishes. If
 * CharacterId is set, that character is made available and enabled in the selection panel;
 * otherwise ProductId is passed to the purchase manager. Each outcome is logged to analytics as
 * Finished, Skipped or Failed.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Quest1;
using Quest1.Common;

public class GetByRewardVideo : MonoBehaviour
{
    public PurchaseManager IAP;
    public string CharacterId;
    public Quest1.GUI.CharacterButtonsCreator ChsPanel;
    public string ProductId;

    void Start()
    {
        if (!Advertisement.isInitialized)
            Advertisement.Initialize("YOUR_REWARD_ADS_GAME_ID", true);
    }

    public void Click()
    {
        ShowAd();
    }
    public void ShowAd()
    {
        var so = new ShowOptions {resultCallback = AdCallbackHandler};
        // If the service is not initialized or the placement is not ready, the click does nothing,
        // and no callback or analytics event follows.
        if (Advertisement.isInitialized && Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo", so);
        }
    }

    private void AdCallbackHandler(ShowResult result)
    {
        // Starts as Finished; Skipped and Failed overwrite it before logging.
        string type = "Finished";
        switch (result)
        {
                case ShowResult.Finished:
                    if (!string.IsNullOrEmpty(CharacterId))
                    {
                        ResourceManagerBehaviour.characterManager.SetCharacterAvailable(CharacterId);
                        ChsPanel.EnableCharacter(CharacterId);
                    }
                    else
                    {
                        IAP.ProcessPurchaseInternal(ProductId, true);
                    }
                break;
                case ShowResult.Skipped: type = "Skipped"; break;
                case ShowResult.Failed: type = "Failed"; break;
        }
        Analitics.Provider.LogEvent("Unity Ads", "Show Ads", "Reward Ads-" + type, 0);
    }
}
