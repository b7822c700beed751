/*
 * Returns the unit vector pointing from the second position to the first, taken either from two
 * world matrices' translations or from two plain vectors.
 */
using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    public static class DirectionBetweenObjects
    {
        public static Vector3 Direction(Matrix m1, Matrix m2)
        {
            Vector3 dir = m1.Translation - m2.Translation;
            dir.Normalize();
            return dir;
        }

        public static Vector3 DirectionV(Vector3 v1, Vector3 v2)
        {
            Vector3 dir = v1 - v2;
            dir.Normalize();
            return dir;
        }
    }
}
