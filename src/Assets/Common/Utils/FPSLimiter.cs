/*
 * Sets the frame rate Unity aims for to MaxFps when this component awakes.
 */
using UnityEngine;

namespace Common.Utils
{
    public class FPSLimiter : MonoBehaviour
    {
        public int MaxFps = 50;

        private void Awake()
        {
            Application.targetFrameRate = MaxFps;
        }
    }
}
