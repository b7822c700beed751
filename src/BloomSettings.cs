namespace TheNeverEndingGame
{
    /// <summary>
    /// The values that shape the bloom: which pixels glow, how far the glow spreads and how the
    /// glow and the scene are mixed.
    /// </summary>
    public class BloomSettings
    {
        public string Name;

        /// <summary>
        /// Brightness (0 to 1) a pixel must pass before it glows.
        /// </summary>
        public float BloomThreshold;

        /// <summary>
        /// Spread of the Gaussian blur: its standard deviation, counted in blur taps.
        /// </summary>
        public float BlurAmount;

        public float BloomIntensity;
        public float BaseIntensity;

        /// <summary>
        /// Saturation of the glow and of the scene: 0 is grey, 1 unchanged, above 1 stronger.
        /// </summary>
        public float BloomSaturation;
        public float BaseSaturation;

        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }

        /// <summary>
        /// [0] is a soft glow on the brightest pixels only; [1], used for most of play, a
        /// stronger, wider glow.
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
            //                Name      Thresh  Blur  Bloom  Base  BloomSat  BaseSat
            new BloomSettings("Soft",   0.5f,   2,    1,     1,    1,        1),
            new BloomSettings("Strong", 0.25f,  4,    1.5f,  1,    1.25f,    1),
        };
    }
}
