// Stand-in for UnityEngine.QualitySettings: keeps what is set (back to the first values on Host.Reset);
// nothing is rendered.

namespace UnityEngine
{
    public sealed class QualitySettings
    {
        private static int level;
        private static int antiAliasingSamples;
        private static ShadowQuality shadowQuality = ShadowQuality.All;
        private static ShadowResolution shadowRes = ShadowResolution.Medium;
        private static int textureLimit;

        static QualitySettings()
        {
            Host.Resetting += () =>
            {
                level = 0;
                antiAliasingSamples = 0;
                shadowQuality = ShadowQuality.All;
                shadowRes = ShadowResolution.Medium;
                textureLimit = 0;
            };
        }

        public static int antiAliasing
        {
            get { return antiAliasingSamples; }
            set { antiAliasingSamples = value; }
        }

        public static ShadowQuality shadows
        {
            get { return shadowQuality; }
            set { shadowQuality = value; }
        }

        public static ShadowResolution shadowResolution
        {
            get { return shadowRes; }
            set { shadowRes = value; }
        }

        public static int masterTextureLimit
        {
            get { return textureLimit; }
            set { textureLimit = value; }
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        /// <summary>
        /// Only the level number is stored, and applyExpensiveChanges is ignored; in Unity,
        /// switching level also applies that level's anti-aliasing, shadow and texture settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }
    }
}
