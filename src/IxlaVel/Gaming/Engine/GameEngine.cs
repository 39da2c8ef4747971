using System.Collections;
using UnityEngine;

namespace IxlaVel.Gaming.Engine
{
    /// <summary>
    /// Game-wide state and helpers: the current layer that every screen and Button reads, pausing,
    /// a renderer's rect on the screen and a wait in real time.
    /// </summary>
    public static class GameEngine
    {
        public static string CurrentLayer = string.Empty;

        public static void PauseGame()
        {
            Time.timeScale = 0;
        }

        public static void UnPauseGame()
        {
            Time.timeScale = 1;
        }

        /// <summary>
        /// The renderer's bounds on the screen, with y measured from the top as Button flips
        /// touches, grown by bufferPercent: x to the left, y to the top, width to the right and
        /// height to the bottom, each in percent of the rect's size.
        /// </summary>
        public static Rect GetBoundingRect(Renderer renderer, Camera camera, Rect bufferPercent)
        {
            Vector3 min = camera.WorldToScreenPoint(renderer.bounds.min);
            Vector3 max = camera.WorldToScreenPoint(renderer.bounds.max);
            float width = max.x - min.x, height = max.y - min.y;
            return new Rect(min.x - width * bufferPercent.x / 100, Screen.height - max.y - height * bufferPercent.y / 100,
                width * (1 + (bufferPercent.x + bufferPercent.width) / 100), height * (1 + (bufferPercent.y + bufferPercent.height) / 100));
        }

        /// <summary>
        /// Waits in real time, so a paused game does not stop it.
        /// </summary>
        public static IEnumerator Wait(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
        }
    }
}
