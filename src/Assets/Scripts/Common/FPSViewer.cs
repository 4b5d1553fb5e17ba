/*
 * Counts frames in roughly one-second windows. During seconds 0, 5, 10 and so on since level load,
 * it posts the last window's count as an on-screen message on every frame of that second.
 */
using UnityEngine;

namespace Quest1.Common
{
    public class FPSViewer : MonoBehaviour
    {
        private float timeA;
        public int fps = 0;
        public int lastFPS = 0;

        void Start()
        {
            timeA = Time.timeSinceLevelLoad;
        }

        void Update()
        {
            if (Time.timeSinceLevelLoad - timeA <= 1)
            {
                fps++;
            }
            else
            {
                // Includes the closing frame, so a window of 59 counted frames shows 60.
                lastFPS = fps + 1;
                timeA = Time.timeSinceLevelLoad;
                fps = 0;
            }

            if ((int) Time.timeSinceLevelLoad%5 == 0)
            {
                ShowFPS();
            }
        }

        void ShowFPS()
        {
            CommonEvents.OnShowMessage("FPS=" + lastFPS);
        }
    }
}
