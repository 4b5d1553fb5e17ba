/*
 * Measures frame rate during a level and reports it to analytics when the teleport event fires. It
 * sends the lowest one-second frame count seen and the average frames per second since level load.
 */
using UnityEngine;

namespace Quest1.Common
{
    public class FPSAnalytics : MonoBehaviour
    {
        private float timeA;
        private int fps = 0;
        private long totalFrames;

        /// <summary>
        /// Starts high, so the first completed window always replaces it.
        /// </summary>
        private int minFps = 1000;

        void Start()
        {
            timeA = Time.timeSinceLevelLoad;
            CommonEvents.Teleport += TeleportHandler;
        }

        private void OnDestroy()
        {
            CommonEvents.Teleport -= TeleportHandler;
        }

        void Update()
        {
            // Windows last just over one second. The frame that closes a window is added as fps +
            // 1, so 59 counted frames record 60.
            if (Time.timeSinceLevelLoad - timeA <= 1)
            {
                fps++;
            }
            else
            {
                if (fps + 1 < minFps)
                {
                    minFps = fps + 1;
                }

                timeA = Time.timeSinceLevelLoad;
                fps = 0;
            }

            totalFrames++;
        }

        private void TeleportHandler()
        {
            Analitics.Provider.LogEvent("FPS", "Минимальные", "Минимальные FPS=" + minFps, 0);
            // Divides all frames since Start by the seconds since level load, truncated to an
            // integer.
            var avgfps = (int) (totalFrames/Time.timeSinceLevelLoad);
            Analitics.Provider.LogEvent("FPS", "Средние", "Средние FPS=" + avgfps, 0);
        }
    }
}
