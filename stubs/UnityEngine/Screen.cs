// Stand-in for UnityEngine.Screen, Resolution, ScreenOrientation, DeviceOrientation and SleepTimeout (Unity engine): a screen of the size the Player sets.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        Landscape = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    public sealed class Screen
    {
        /// <summary>
        /// These fixed values stand in for the real display, which Unity reads width, height and
        /// dpi from, and they keep whatever is set afterwards.
        /// </summary>
        static Screen()
        {
            width = 1920;
            height = 1080;
            dpi = 96f;
            orientation = ScreenOrientation.LandscapeLeft;
        }

        // Set by the Player.
        public static int width { get; set; }

        public static int height { get; set; }

        public static float dpi { get; set; }

        public static ScreenOrientation orientation { get; set; }

        public static bool autorotateToPortrait { get; set; }

        public static bool autorotateToPortraitUpsideDown { get; set; }

        public static bool autorotateToLandscapeLeft { get; set; }

        public static bool autorotateToLandscapeRight { get; set; }

        public static int sleepTimeout { get; set; }

        public static Resolution currentResolution
        {
            get
            {
                Resolution resolution = new Resolution();
                resolution.width = width;
                resolution.height = height;
                return resolution;
            }
        }
    }
}
