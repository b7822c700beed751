/*
 * Computes straight-line and ground-plane (X/Z only) distances between two positions, taken either
 * from vectors or from matrix translations, and also the per-axis differences. Each method writes
 * its difference vector into the shared static dv. Each method except DiffV_XYZ also writes its
 * result into distance, so both fields hold the values from the last call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace TheNeverEndingGame
{  
    public static class CenterDistance
    {
        /// <summary>
        /// Holds 5000 until any distance method runs.
        /// </summary>
        public static float distance = 5000;

        public static Vector3 dv;


        public static float Distance(Matrix m1, Matrix m2)
        {
            dv = m1.Translation - m2.Translation;
            distance = (float)Math.Sqrt(dv.X * dv.X + dv.Y * dv.Y + dv.Z * dv.Z);
            return distance;
        }

        public static float DistanceXZ(Matrix m1, Matrix m2)
        {
                dv = m1.Translation - m2.Translation;
                // Y is ignored, so translations (0,0,0) and (3,10,4) give sqrt(9+16) = 5.
                distance = (float)Math.Sqrt( (dv.X * dv.X) + (dv.Z * dv.Z));
                return distance;
        }

        public static float DistanceXZV(Vector3 v1, Vector3 v2)
        {
            dv = v1 - v2;
            distance = (float)Math.Sqrt((dv.X * dv.X) + (dv.Z * dv.Z));
            return distance;
        }

        public static float DistanceV(Vector3 v1, Vector3 v2)
        {
            dv = v1- v2;
            distance = (float)Math.Sqrt(dv.X * dv.X + dv.Y * dv.Y + dv.Z * dv.Z);
            return distance;
        }

        /// <summary>
        /// Returns the signed differences v1 minus v2, leaving distance unchanged.
        /// </summary>
        public static void DiffV_XYZ(Vector3 v1, Vector3 v2, out float disX, out float disY, out float disZ)
        {
            dv = v1 - v2;
            disX = dv.X ;
            disY = dv.Y ;
            disZ = dv.Z;
        }

    }
}
