using CustomAvatarAnimation;

namespace TheNeverEndingGame
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The using block disposes the game once Run returns.
            using (CustomAvatarAnimationSampleGame game = new CustomAvatarAnimationSampleGame())
            {
                game.Run();
            }
        }
    }
}
