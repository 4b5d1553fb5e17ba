/*
 * Shows Unity Ads videos after gameplay events. A character fall-down starts the short-video
 * coroutine, and a teleport starts the default-video coroutine. Each coroutine waits until the ad
 * service is initialized and its placement is ready, then waits until half a second after the
 * event. Only every third completed attempt, counted across both paths, actually shows an ad. A
 * stored NoAds value of 1 skips initialization and event subscription entirely, and each shown ad
 * or exception is reported through Analitics.Provider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsView : MonoBehaviour
{
    /// <summary>
    /// Time of the latest triggering event, shared by both coroutines, so a newer event pushes back
    /// the delay of a coroutine that is still waiting.
    /// </summary>
    private float eventTime;
    private static bool noads = false;

    /// <summary>
    /// Static, so the count survives scene reloads and is shared by the default and short paths;
    /// starting at 1, the third, sixth and ninth attempts show an ad.
    /// </summary>
    private static int maybeShowCounter = 1;

    void Start()
    {
        int NoAdds = PlayerPrefs.HasKey("NoAds") ? PlayerPrefs.GetInt("NoAds") : 0;
        if (NoAdds == 1)
        {
            noads = true;
            return;
        }
        
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);
        
        CommonEvents.Teleport += TeleportHandler;
        CommonEvents.CharacterFallDown += CharacterFallDownHandler;
    }

    private void OnDestroy()
    {
        // When Start returned early the handlers were never added, so there is nothing to remove.
        if (noads)
        {
            return;
        }
        
        CommonEvents.Teleport -= TeleportHandler;
        CommonEvents.CharacterFallDown -= CharacterFallDownHandler;
    }

    private void CharacterFallDownHandler()
    {
        eventTime = Time.timeSinceLevelLoad;
        StartCoroutine(ShowShortAds());
    }

    private void TeleportHandler()
    {
        eventTime = Time.timeSinceLevelLoad;
        StartCoroutine(ShowDefaultAds());
    }

    private IEnumerator ShowDefaultAds()
    {
        // Polls once per frame; if the placement never becomes ready, the coroutine keeps waiting
        // for the lifetime of the object.
        while (!Advertisement.isInitialized || !Advertisement.IsReady("video"))
        {
            yield return null;
        }

        while (Time.timeSinceLevelLoad < eventTime + 0.5f)
        {
            yield return null;
        }

        try
        {
            // Example: counter values 1 and 2 skip and 3 shows. The counter advances whether or
            // not an ad was shown, but not when Show or the logging throws.
            if (maybeShowCounter % 3 == 0)
            {
                Advertisement.Show("video");
                Analitics.Provider.LogEvent("Unity Ads", "Show Ads", "Default", 0);
            }

            maybeShowCounter++;
        }
        catch (System.Exception exc)
        {
            Analitics.Provider.LogEvent("Unity Ads", "Ошибка: " + exc.Message, "Default", 0);
        }
    }

    private IEnumerator ShowShortAds()
    {
        while (!Advertisement.isInitialized || !Advertisement.IsReady("shortVideo"))
        {
            yield return null;
        }

        while (Time.timeSinceLevelLoad < eventTime + 0.5f)
        {
            yield return null;
        }

        try
        {
            if (maybeShowCounter % 3 == 0)
            {
                Advertisement.Show("shortVideo");
                Analitics.Provider.LogEvent("Unity Ads", "Show Ads", "Short", 0);
            }

            maybeShowCounter++;
        }
        catch (System.Exception exc)
        {
            Analitics.Provider.LogEvent("Unity Ads", "Ошибка: " + exc.Message, "Short", 0);
        }
    }

    private IEnumerator ShowLongAds()
    {
        while (!Advertisement.isInitialized || !Advertisement.IsReady("longVideo"))
        {
            yield return null;
        }

        while (Time.timeSinceLevelLoad < eventTime + 2.5f)
        {
            yield return null;
        }

        try
        {
            Advertisement.Show("longVideo");
            Analitics.Provider.LogEvent("Unity Ads", "Show Ads", "Long", 0);
        }
        catch (System.Exception exc)
        {
            Analitics.Provider.LogEvent("Unity Ads", "Ошибка: " + exc.Message, "Long", 0);
        }
    }
}
