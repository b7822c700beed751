namespace TheNeverEndingGame
{
    /// <summary>
    /// Sounds and songs requested by the game's classes. The game class plays them once a frame in
    /// PlaySounds and PlaySongs.
    /// </summary>
    public static class SoundManager
    {
        /// <summary>
        /// One sound per eeSounds value; 0 (none) is never loaded.
        /// </summary>
        public const int numSounds = (int)eeSounds.scattershot + 1;

        /// <summary>
        /// The sound ids queued this frame; 0 marks an empty slot. PlaySounds clears each slot it
        /// handles.
        /// </summary>
        public static int[] soundsToPlay = new int[32];
        public static float globalSoundMod = 1f;

        public static int sinceLastHit = 0;
        public static int sinceLastMove = 0;
        public static int sinceLastMana2Low = 0;
        public static int sinceLastSwap = 0;

        public static bool playSongNow = false;
        public static bool stopSongNow = false;
        public static int song2Play = (int)eeSongs.menu;
        public static float[] volumes = { 1f, 1f, 1f };

        /// <summary>
        /// Setting it queues that sound.
        /// </summary>
        public static int sound2Play
        {
            set { AddSound(value); }
        }

        /// <summary>
        /// Puts the sound into the first empty slot. Unknown ids, and sounds past a full queue,
        /// are dropped.
        /// </summary>
        public static void AddSound(int soundId)
        {
            if (soundId <= 0 || soundId >= numSounds)
                return;
            for (int i = 0; i < soundsToPlay.Length; i++)
            {
                if (soundsToPlay[i] == 0)
                {
                    soundsToPlay[i] = soundId;
                    return;
                }
            }
        }
    }
}
