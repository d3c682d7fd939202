/*
 * Holds the fixed values one bloom pass uses, and a table of named presets to pick from.
 */
namespace LaSys.Composition
{
    /// <summary>
    /// The values a bloom is drawn with. The presets are the XNA bloom sample's, at power 1.
    /// </summary>
    public class BloomSettings
    {
        /// <summary>
        /// Only the name stays writable; the values are fixed once the object is built.
        /// </summary>
        public string Name;
        public readonly float BloomPower;
        public readonly float BloomThreshold;
        public readonly float BlurAmount;
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

        public BloomSettings(float bloomPower, float bloomThreshold, float blurAmount, float bloomIntensity,
                             float baseIntensity, float bloomSaturation, float baseSaturation)
        {
            BloomPower = bloomPower;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }

        /// <summary>
        /// Arguments run power, threshold, blur amount, bloom intensity, base intensity, bloom
        /// saturation and base saturation; "Blurry" keeps the bloom but drops the base image to 0.1
        /// of its strength.
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings(1, 0.25f, 4, 1.25f, 1, 1, 1) { Name = "Default" },
            new BloomSettings(1, 0, 3, 1, 1, 1, 1) { Name = "Soft" },
            new BloomSettings(1, 0.5f, 8, 2, 1, 0, 1) { Name = "Desaturated" },
            new BloomSettings(1, 0.25f, 4, 2, 1, 2, 0) { Name = "Saturated" },
            new BloomSettings(1, 0, 2, 1, 0.1f, 1, 1) { Name = "Blurry" },
            new BloomSettings(1, 0.5f, 2, 1, 1, 1, 1) { Name = "Subtle" },
        };
    }
}
