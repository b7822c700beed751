using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheNeverEndingGame
{
    /// <summary>
    /// The block map of the current cavern (one colour per cell of the 100x100 map, black for open
    /// space) and the world matrix of every block of its five layers, drawn by hardware
    /// instancing. The game's Draw rebuilds the layers in place when drawOnce or reCalcLevel is
    /// set, so each layer array is kept exactly as long as its number of blocks.
    /// </summary>
    public class InstancedModelManager
    {
        public Color[] colorArray = new Color[GameManager.maxLevelSize];

        public Matrix[] instancedLayer0 = new Matrix[0];
        public Matrix[] instancedLayer1 = new Matrix[0];
        public Matrix[] instancedLayer2 = new Matrix[0];
        public Matrix[] instancedLayer3 = new Matrix[0];
        public Matrix[] instancedLayer4 = new Matrix[0];

        public bool drawOnce = false;
        public bool reCalcLevel = false;

        /// <summary>
        /// After a block is removed, the game emits a red particle at removedTrans for showPartL
        /// frames.
        /// </summary>
        public bool wasRemoved = false;
        public Vector3 removedTrans = Vector3.Zero;
        public int showPartC = 0;
        public int showPartL = 15;

        public int treasureCount = 0;

        public void InitilizeLayers(Texture2D levelMap)
        {
            colorArray = new Color[GameManager.maxLevelSize];
            levelMap.GetData<Color>(colorArray);
            wasRemoved = false;
            showPartC = 0;
            SizeLayers();
        }

        /// <summary>
        /// True when the pick is on an inner cell that holds a block.
        /// </summary>
        public bool TestShouldRemoveBlock(Matrix pickAxe)
        {
            int cell = FindCell(pickAxe);
            return cell >= 0 && (colorArray[cell].R > 0 || colorArray[cell].G > 0 || colorArray[cell].B > 0);
        }

        /// <summary>
        /// Clears the pick's cell to black, which also lets Treasure.CollectTreasureColor pay out
        /// the treasure hidden there, drops the block from its layers and asks for the rebuild.
        /// </summary>
        public void RemoveBlock(Matrix pickAxe)
        {
            int cell = FindCell(pickAxe);
            if (cell < 0)
                return;
            colorArray[cell] = new Color(0, 0, 0, 255);
            SizeLayers();
            removedTrans = new Vector3(cell % 100 * 4, 4, cell / 100 * 4);
            wasRemoved = true;
            showPartC = 0;
            reCalcLevel = true;
        }

        /// <summary>
        /// The same cell formula and bounds as LevelGrid.RemoveGrid, so the outer wall stays; -1
        /// outside them.
        /// </summary>
        private int FindCell(Matrix pickAxe)
        {
            int colX = (int)((pickAxe.Translation.X + 2) / 4);
            int colZ = (int)((pickAxe.Translation.Z + 2) / 4);
            if (colX > 0 && colZ > 0 && colX < 99 && colZ < 99)
                return colZ * 100 + colX;
            return -1;
        }

        /// <summary>
        /// Sizes each layer to its blocks and places them as the game's rebuild does, so they are
        /// right even on frames that skip the rebuild.
        /// </summary>
        private void SizeLayers()
        {
            List<Matrix>[] layers = { new List<Matrix>(), new List<Matrix>(), new List<Matrix>(), new List<Matrix>(), new List<Matrix>() };
            for (int i = 0; i < colorArray.Length; i++)
            {
                Color c = colorArray[i];
                Matrix block = Matrix.CreateTranslation(i % 100 * 2, 2, i / 100 * 2) * Matrix.CreateScale(2);
                if (c.R == 100) layers[0].Add(block);
                if (c.G == 100) layers[1].Add(block);
                if (c.B == 100) layers[2].Add(block);
                if (c.R == 255) layers[3].Add(block);
                if (c.G == 255) layers[4].Add(block);
            }
            instancedLayer0 = layers[0].ToArray();
            instancedLayer1 = layers[1].ToArray();
            instancedLayer2 = layers[2].ToArray();
            instancedLayer3 = layers[3].ToArray();
            instancedLayer4 = layers[4].ToArray();
        }
    }
}
