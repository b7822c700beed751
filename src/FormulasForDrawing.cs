/*
 * Holds the global drawing parameters as static fields that other code reads. Levels pick a
 * preset, the preset is copied into those fields, and a capped distance-based value is derived
 * from two matrices. SetActiveForm turns LevelManager.currentLevel into a preset index in
 * presetForms. SetFormStuff then copies that preset's values into the shared fields, so it has to
 * run after SetActiveForm for a level change to take effect. GetModUD and GetModUD2 turn the
 * distance between two matrices into a value chosen by formula type and capped by the caller's
 * maximum.
 */
using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    public static class FormulasForDrawing
    {
        // the presets for control the game

        public static int presetForms = 3;
        public static float increaseSpeedOfAvatar = 1f;
        public static Vector3 startingOffset = new Vector3(10f, 0f, 10f);
        public static float worldSize = 2f;
        public static float worldSizeMod = 1f;
        public static float rotateScale = -20f;
        public static float curveInc = 10f;
        public static float scaleYUni = 5.5f;
        public static float scaleYUniX = 1f;
        public static float scaleYUniZ = 1f;
        public static int sizeMax = 71;
        public static int modUDFORM = 0;
        public static float heightModUD = 1f;
        public static float modUDMAX = 100f;
        public static float rotAMT = 0f;

        // Good settings
        public static bool useGOODSETTINGS = false;
        public static int GOODSETTING2USE = 0;
        /// <summary>
        /// The table is three rows of eight values, in the column order named in the comment
        /// closing the table. Rows 0 and 2 hold identical numbers. Cell [r, c] is row r, column c.
        /// </summary>
        public static float[,] GOODSETTINGS = new float[,]{
            {1f,10f,19f,71f,2f,.1f,25f,0f,},
            {20f,10f,5f,71f,1f,.02f,25f,.1f},
            {1f,10f,19f,71f,2f,.1f,25f,0f}
           
            // incSpeed, worldSize, rotateScale, sizeMax, modUDFORM, scaleYUni, modUDMAX, rotAMT
        };


        public static int[] gemQuota = new int[]{20};



        /// <summary>
        /// Produces the same result as GetModUD below for every input. Both branch only on
        /// formulaType, ignore entityType and count, and apply the same cap.
        /// </summary>
        public static float GetModUD2(int formulaType, int entityType, int count, Matrix m1, Matrix m2, float heightMod, float modUDMAX)
        {
            float modUD = 0f;


            if (formulaType == 2)
            {
                modUD = (CenterDistance.Distance(m1, m2) * heightMod);
            }
            if (formulaType == 3)
            {
                modUD = (CenterDistance.Distance(m1, m2) * heightMod);
            }
            if (formulaType == 1)
            {
                modUD = (CenterDistance.DistanceXZ(m1, m2) * heightMod);
            }
            if (formulaType == 4)
            {
                modUD = ((float)System.Math.Sqrt(CenterDistance.DistanceXZ(m1, m2)) * heightMod);
            }
            if (formulaType == 0)
            {
                modUD = (1f);
            }


            if (modUD > modUDMAX)
                modUD = modUDMAX;


            return modUD;
        }


        /// <summary>
        /// Picks a raw value by formulaType. Types 2 and 3 use CenterDistance.Distance times
        /// heightMod. Type 1 uses CenterDistance.DistanceXZ times heightMod. Type 4 uses the square
        /// root of DistanceXZ times heightMod. Type 0 returns the constant 1, and any other type
        /// leaves 0. The value is then capped from above only. Example: type 4 with DistanceXZ 16
        /// and heightMod 1 gives 4, and a cap of 3 returns 3.
        /// </summary>
        public static float GetModUD(int formulaType, int entityType, int count, Matrix m1, Matrix m2, float heightMod, float modUDMAX)
        {
            float modUD = 0f;


            if (formulaType == 2)
            {
              modUD = (CenterDistance.Distance(m1, m2) * heightMod);   
            }
            if (formulaType == 3)
            {
                modUD = (CenterDistance.Distance(m1, m2) * heightMod);
            }
            if (formulaType == 1)
            {
                 modUD = (CenterDistance.DistanceXZ(m1, m2) * heightMod);           
            }
            if (formulaType == 4)
            {
                modUD = ((float)System.Math.Sqrt(CenterDistance.DistanceXZ(m1, m2))  * heightMod);
            }
            if (formulaType == 0)
            {
                modUD = (1f);
            }
           

            // The cap is the modUDMAX argument, which hides the static field of the same name, so
            // callers must pass the field themselves if they want the preset's limit. There is no
            // lower bound, so a negative heightMod passes through.
            if (modUD > modUDMAX)
                modUD = modUDMAX;


            return modUD;
        }

        public static void GetOffSetXZ(int formulaMType, int count, out float mX, out float mY)
        {
            mX = 0f;
            mY = 0f;
        }

        /// <summary>
        /// Each preset branch writes all fourteen drawing fields. increaseSpeedOfAvatar 1,
        /// startingOffset (10, 0, 10), worldSize 2, worldSizeMod 1, sizeMax 71 and heightModUD 1
        /// are the same in every preset. Only the rotation, curve, scale, formula, cap and rotAMT
        /// values differ. The checks are separate ifs, but presetForms does not change inside them,
        /// so at most one branch runs. Index 10, or any index without a branch, leaves every field
        /// as it was.
        /// </summary>
        public static void SetFormStuff()
        {
            // Preset 0 sets scaleYUniX to 0, the only preset that zeroes it. It is used for levels
            // 2 and 14.
            if (presetForms == 0)
            {
                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 2;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 100f;
                FormulasForDrawing.rotAMT = .75f;

                FormulasForDrawing.rotateScale = -50f;
                FormulasForDrawing.curveInc = 2f;
                FormulasForDrawing.scaleYUni = 1f;
                FormulasForDrawing.scaleYUniX = 0f;
                FormulasForDrawing.scaleYUniZ = .1f;


            } 
            if (presetForms == 1)
            {
                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.rotateScale = -10f;
                FormulasForDrawing.curveInc = 15f;
                FormulasForDrawing.scaleYUni = .4f;
                FormulasForDrawing.scaleYUniX = 1f;
                FormulasForDrawing.scaleYUniZ = 1f;
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 2;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 75f;
                FormulasForDrawing.rotAMT = .25f;
            } 
            if (presetForms == 2)
            {
                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.rotateScale = -12f;
                FormulasForDrawing.curveInc = 15f;
                FormulasForDrawing.scaleYUni = .5f;
                FormulasForDrawing.scaleYUniX = 1f;
                FormulasForDrawing.scaleYUniZ = 1f;
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 2;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 50f;
                FormulasForDrawing.rotAMT = .25f;
            }
            if (presetForms == 4)
            {
                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.rotateScale = -10f;
                FormulasForDrawing.curveInc = 50f;
                FormulasForDrawing.scaleYUni = .5f;
                FormulasForDrawing.scaleYUniX = 1f;
                FormulasForDrawing.scaleYUniZ = 1f;                
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 2;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 75f;
                FormulasForDrawing.rotAMT = .25f;
            }
            // Preset 3 selects formula type 0, so GetModUD returns the constant 1 here whenever
            // the cap passed in is at least 1.
            if (presetForms == 3)
            {
                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.rotateScale = 0f;
                FormulasForDrawing.curveInc = 20f;
                FormulasForDrawing.scaleYUni = 20f;
                FormulasForDrawing.scaleYUniX = 1f;
                FormulasForDrawing.scaleYUniZ = 1f;
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 0;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 100f;
                FormulasForDrawing.rotAMT = .00f;
            }
            if (presetForms == 5)
            {
                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.rotateScale = -50f;
                FormulasForDrawing.curveInc = 10f;
                FormulasForDrawing.scaleYUni = .1f;
                FormulasForDrawing.scaleYUniX = 2f;
                FormulasForDrawing.scaleYUniZ = 1f;
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 2;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 25f;
                FormulasForDrawing.rotAMT = 1f;
            } 
            // Preset 6 is the only one using formula type 1 (DistanceXZ). Its cap of 3 is the
            // tightest of all presets.
            if (presetForms == 6)
            {
                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.rotateScale = -100f;
                FormulasForDrawing.curveInc = 2f;
                FormulasForDrawing.scaleYUni = .75f;
                FormulasForDrawing.scaleYUniX = .5f;
                FormulasForDrawing.scaleYUniZ = 2f;
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 1;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 3f;
                FormulasForDrawing.rotAMT = 0f;
            }
            if (presetForms == 7)
            {
                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.rotateScale = -20f;
                FormulasForDrawing.curveInc = 5f;
                FormulasForDrawing.scaleYUni = .5f;
                FormulasForDrawing.scaleYUniX = 1f;
                FormulasForDrawing.scaleYUniZ = 1f;
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 2;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 15f;
                FormulasForDrawing.rotAMT = .25f;
            }
            if (presetForms == 8)
            {
                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.rotateScale = 20f;
                FormulasForDrawing.curveInc = 3f;
                FormulasForDrawing.scaleYUni = .1f;
                FormulasForDrawing.scaleYUniX = 3f;
                FormulasForDrawing.scaleYUniZ = 1f;
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 2;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 25f;
                FormulasForDrawing.rotAMT = .5f;
            }
            if (presetForms == 9)
            {
                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.rotateScale = -25f;
                FormulasForDrawing.curveInc = 10f;
                FormulasForDrawing.scaleYUni = .25f;
                FormulasForDrawing.scaleYUniX = .25f;
                FormulasForDrawing.scaleYUniZ = 1f;
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 2;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 25f;
                FormulasForDrawing.rotAMT = 1f;
            }
            // Levels 1 and 11 halve three values: curveInc 50 / 2 = 25, scaleYUni 10 / 2 = 5,
            // scaleYUniX 1 / 2 = 0.5. The division is in float because each numerator is a float
            // literal. Through SetActiveForm this preset is chosen only for level 19, where
            // levelDiv stays 1.
            if (presetForms == 12)
            {

                int levelDiv = 1;
                if (LevelManager.currentLevel == 1 || LevelManager.currentLevel == 11)
                    levelDiv = 2;

                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.rotateScale = -100f;
                FormulasForDrawing.curveInc = 50f / levelDiv;
                FormulasForDrawing.scaleYUni = 10f / levelDiv;
                FormulasForDrawing.scaleYUniX = 1f / levelDiv;
                FormulasForDrawing.scaleYUniZ = 1f;
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 0;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 25f;
                FormulasForDrawing.rotAMT = .00f;
            }
            if (presetForms == 11)
            {
                FormulasForDrawing.increaseSpeedOfAvatar = 1f;
                FormulasForDrawing.startingOffset = new Vector3(10f, 0f, 10f);
                FormulasForDrawing.worldSize = 2f;
                FormulasForDrawing.worldSizeMod = 1f;
                FormulasForDrawing.rotateScale = -20f;
                FormulasForDrawing.curveInc = 25f;
                FormulasForDrawing.scaleYUni = 40f;
                FormulasForDrawing.scaleYUniX = 1f;
                FormulasForDrawing.scaleYUniZ = 1f;
                FormulasForDrawing.sizeMax = 71;
                FormulasForDrawing.modUDFORM = 0;
                FormulasForDrawing.heightModUD = 1f;
                FormulasForDrawing.modUDMAX = 25f;
                FormulasForDrawing.rotAMT = .125f;
            } 
            

        }

        /// <summary>
        /// Maps levels to presets: 0 and 10 to 3, 1 and 11 to 11, 2 and 14 to 0, 3 and 12 to 7, 4
        /// and 13 to 5, 5 and 17 to 8, 6 and 15 to 2, 7 and 16 to 6, 8 and 18 to 4, 9 to 9, and 19
        /// to 12. The conditions never overlap. A level outside 0 to 19 keeps the previous
        /// presetForms, and preset 1 is never chosen here.
        /// </summary>
        public static void SetActiveForm()
        {
            if (LevelManager.currentLevel == 0)
            {
                presetForms = 3;
            }
            if (LevelManager.currentLevel == 1 || LevelManager.currentLevel == 11)
            {
                presetForms = 11;
            }            
            if (LevelManager.currentLevel == 2 || LevelManager.currentLevel == 14)
            {
                presetForms = 0;
            }
            if (LevelManager.currentLevel == 3 || LevelManager.currentLevel == 12)
            {
                presetForms = 7;
            }
            if (LevelManager.currentLevel == 4 || LevelManager.currentLevel == 13)
            {
                presetForms = 5;
            }
            if (LevelManager.currentLevel == 5 || LevelManager.currentLevel == 17)
            {
                presetForms = 8;
            }
            if (LevelManager.currentLevel == 6 || LevelManager.currentLevel == 15)
            {
                presetForms = 2;
            }
            if (LevelManager.currentLevel == 7 || LevelManager.currentLevel == 16)
            {
                presetForms = 6;
            }
            if (LevelManager.currentLevel == 8 || LevelManager.currentLevel == 18)
            {
                presetForms = 4;
            }
            if (LevelManager.currentLevel == 9)
            {
                presetForms = 9;
            }            
            if (LevelManager.currentLevel == 19)
            {
                presetForms = 12;
            }
            if (LevelManager.currentLevel == 10)
            {
                presetForms = 3;
            }
        }

    }
}
