using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    /// <summary>
    /// The game keeps a first-person camera but draws from the chase camera; this one stands
    /// still and reads no input.
    /// </summary>
    public class FirstPersonCamera
    {
        public Vector3 Position;

        public FirstPersonCamera(Game game)
        {
        }

        public void Update(GameTime gameTime)
        {
        }
    }
}
