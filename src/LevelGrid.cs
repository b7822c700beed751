using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TheNeverEndingGame
{
    /// <summary>
    /// Maps world X/Z positions to 4-unit tiles: a position p falls in tile (int)((p+2)/4), so X=9
    /// gives 2.
    /// </summary>
    public class LevelGrid
    {
        public bool[] instanceTransformsISWALL = new bool[ FormulasForDrawing.sizeMax * FormulasForDrawing.sizeMax-1];
        /// <summary>
        /// Each cell holds an index into an instance-transform array; only Z slice 0 is used.
        /// </summary>
        public int[,,] lGrid = new int[200, 200, 1];
        public int maxX = 0; public int maxZ = 0;
        public int[] gridIDX = new int[9]; public int[] gridIDZ = new int[9]; //grid id's needed for prototype level of 100m width
        public bool colCenter = false; public bool colXP = false; public bool colXM = false; public bool colZP = false;
        public bool colZM = false; public bool colXPZM = false; public bool colXPZP = false; public bool colXMZM = false; public bool colXMZP = false;
        public Matrix[] levelMatCol = new Matrix[GameManager.maxLevelSize * 1];
        public float standardOffest = 5;
        public float reduce = 10;
        public float distanceCompare = 2.5f;
        public float padding = 3.25f; // dist between blocks is 4f add 3.5 for 100% safety from collision on 1 axis yet unknown on other axis

        
        public LevelGrid()
        {            
        }
        public void FindGridID(Vector3 offset, int item2Check)
        {
            // The +2 centres tiles on multiples of 4, so X in roughly -2..2 maps to 0 and 2..6
            // maps to 1.
            gridIDX[item2Check] = (int)((offset.X + 2) / 4);
            gridIDZ[item2Check] = (int)((offset.Z + 2) / 4);        
        }

        /// <summary>
        /// Probes the centre, four points at full offset, and four corners at offset/reduce; with 5
        /// and 10 the corners sit 0.5 units out on each axis.
        /// </summary>
        public void FindGridIDALL(Vector3 offset, float _standardOffset, float _reduce)
        {
            standardOffest = _standardOffset;
            reduce = _reduce;
            FindGridID(offset, 0); //Center ~ usually player
            FindGridID(offset + new Vector3(standardOffest,0,0), 1); //XP
            FindGridID(offset + new Vector3(-standardOffest, 0, 0), 2); //XM
            FindGridID(offset + new Vector3(0, 0, standardOffest), 3); //ZP
            FindGridID(offset + new Vector3(0, 0, -standardOffest), 4); //ZM
            //corners of player
            FindGridID(offset + new Vector3(standardOffest/reduce,0, standardOffest/reduce), 5); //PSceneryXPZP
            FindGridID(offset + new Vector3(standardOffest/reduce, 0, -standardOffest/reduce), 6); //PSceneryXPZM
            FindGridID(offset + new Vector3(-standardOffest/reduce, 0, standardOffest/reduce), 7); //PSceneryXMZP
            FindGridID(offset + new Vector3(-standardOffest/reduce, 0,-standardOffest/reduce), 8); //PSceneryXMZM
        }

        /// <summary>
        /// gridIDX and gridIDZ must be filled by FindGridIDALL for the same position first, or
        /// stale tiles are tested.
        /// </summary>
        public void CompareAll(Vector3 offset, Matrix[] instanceTransforms , float _distanceCompare, float _padding)
        {
            distanceCompare = _distanceCompare;
            padding = _padding;
            

            colCenter = CompareGrid(offset, instanceTransforms, 0, distanceCompare);
            colXP = CompareGrid(offset, instanceTransforms, 1, distanceCompare);
            colXM = CompareGrid(offset, instanceTransforms, 2, distanceCompare);
            colZP = CompareGrid(offset, instanceTransforms, 3, distanceCompare);
            colZM = CompareGrid(offset, instanceTransforms, 4, distanceCompare);
            colXPZP = CompareGrid(offset, instanceTransforms, 5, distanceCompare);
            colXPZM = CompareGrid(offset, instanceTransforms, 6, distanceCompare);
            colXMZP = CompareGrid(offset, instanceTransforms, 7, distanceCompare);
            colXMZM = CompareGrid(offset, instanceTransforms, 8, distanceCompare);
        }

        public void Reset()
        {
            colCenter = false; colXP = false; colXM = false; colZP = false;
            colZM = false; colXPZM = false; colXPZP = false; colXMZM = false; colXMZP = false;

        }
        public bool CompareGrid ( Vector3 offset, Matrix[] instanceTransforms, int item2check, float distance)
        {
            bool result = false;
            int colX = gridIDX[item2check];
            int colZ = gridIDZ[item2check];
            //before we compare verify correct grid, if < -0 make 0, if > maxx make maxx
            if (colX < 0 || offset.X <= -2)
            {
                colX = 0; result = true;
            }
            if (colZ < 0 || offset.Z <= -2)
            {
                colZ = 0; result = true;
            }
            // The upper bounds count as a collision but the index is not clamped, so it must still
            // be inside the 200x200 lGrid.
            if (!(colX < maxX+2)) result = true;
            if (!(colZ < maxZ+1))result = true;

            offset.Y = 0; // I do not want to check Y because some point at the end I merge the y axis objects together and crazy things happen.

            // With Y forced to 0, this reports a hit when the tile's scaled height exceeds
            // distance and the tile lies within padding on both X and Z.
            if (Math.Abs(offset.Y - instanceTransforms[lGrid[colX, colZ, 0]].Translation.Y * 100) > distance && Math.Abs(offset.X - instanceTransforms[lGrid[colX,colZ, 0]].Translation.X) <padding && Math.Abs(offset.Z - instanceTransforms[lGrid[colX, colZ, 0]].Translation.Z) < padding )
            {
                result = true;  //COLLISION WITH SOMETHING
            }

            return result;
        }

        

        public bool CompareGridBullet(Vector3 offset, Matrix[] instanceTransforms, int item2check, float distance)
        {
            bool result = false;
            // Computes the tile directly from the position, so FindGridID is not needed for
            // bullets.
            int colX = (int)((offset.X + 2) / 4); //DIRTY
            int colZ = (int)((offset.Z+ 2) / 4); //DIRTY
            //before we compare verify correct grid, if < 0 make 0, if > maxx make maxx. I don't want things to crash during confustion
            if (colX < 0 || offset.X <= -2)
            {
                colX = 0; result = true;
            }
            if (colZ < 0 || offset.Z <= -2)
            {
                colZ = 0; result = true;
            }
            if (!(colX < maxX + 2)) result = true;
            if (!(colZ < maxZ + 1)) result = true;

            offset.Y = 0; // I do not want to check Y because some point at the end I merge the y axis objects together and crazy things happen.

            // Unlike CompareGrid, no padding test is made, so any tall tile in the cell is a hit.
            if (Math.Abs(offset.Y - instanceTransforms[lGrid[colX, colZ, 0]].Translation.Y * 100) > distance )
            {
                result = true;  //COLLISION WITH SOMETHING
            }

            return result;
        }


        public void RemoveGrid(Matrix pickAxe)
        {
            // Same tile formula as FindGridID, taken from the pickaxe position.
            int colX = (int)((pickAxe.Translation.X + 2) / 4 + 0);
            int colZ = (int)((pickAxe.Translation.Z + 2) / 4 + 0); 

            // Edge tiles 0 and 99 are never removed, so the outer wall stays intact; the index is
            // Z-major with 100 tiles per row.
            if (colX > 0 && colZ > 0 && colX<99 && colZ < 99)// 100x100 grid
            { levelMatCol[colZ*100 + colX] = Matrix.Identity; }
        }


    }
}
