// Stand-in for the Unity engine: cameras. Nothing is drawn; a camera keeps its settings and
// projects world points to the screen with the real perspective maths. Also the screen, quality
// and device settings (kept as set) and input (nothing is pressed).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public int cullingMask { get; set; } = -1;

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public float aspect
        {
            get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; }
        }

        private static Camera lastMain;

        /// <summary>The first enabled camera tagged MainCamera (the last one found while it stays so).</summary>
        public static Camera main
        {
            get
            {
                if (lastMain != null && lastMain.enabled && lastMain.gameObject.activeInHierarchy && lastMain.CompareTag("MainCamera"))
                {
                    return lastMain;
                }
                foreach (GameObject go in Engine.AllGameObjects())
                {
                    Camera camera = go.activeInHierarchy && go.CompareTag("MainCamera") ? go.GetComponent<Camera>() : null;
                    if (camera != null && camera.enabled)
                    {
                        return lastMain = camera;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * local.z;
            if (halfHeight == 0f)
            {
                return new Vector3(pixelWidth / 2f, pixelHeight / 2f, local.z);
            }
            float halfWidth = halfHeight * aspect;
            return new Vector3((local.x / halfWidth + 1f) / 2f * pixelWidth, (local.y / halfHeight + 1f) / 2f * pixelHeight, local.z);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;

        public static int height { get; private set; } = 720;

        public static bool fullScreen { get; set; } = true;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        private static int level = 3;

        public static int GetQualityLevel()
        {
            return level;
        }

        /// <summary>
        /// Stores the index as given and ignores applyExpensiveChanges; Unity switches to that
        /// quality level's settings, while here nothing else changes.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Empty: Unity vibrates a handheld device here, but this stub does nothing.
        /// </summary>
        public static void Vibrate()
        {
        }
    }

    public static class Input
    {
        /// <summary>
        /// Settable here so a caller can place the pointer; in Unity it is read-only and follows
        /// the real mouse.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        S = 115
    }
}
