/*
 * Draws models of several kinds by giving every effect of every mesh a full set of shader
 * parameters and then drawing that mesh. All five methods follow the same path. Each computes a
 * vertical bob from the object's X and Z position and the shared rotate value, and picks a world
 * matrix by isGun. It then fills view, projection, light, fog, texture and color parameters and
 * calls mesh.Draw. When isGun is false, the final world matrix is also written to
 * enemyManager.enemyGroups[countG].matDrawFinal[count], so those indices must point at an existing
 * group and slot. Camera, ship, rotate, the texture arrays and the fog constants are shared class
 * state, and level choices come from LevelManager, GameManager and LMBeta.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using TheNeverEndingGame;

namespace TheNeverEndingGame
{
    public partial class CustomAvatarAnimationSampleGame : Game
    {
        /// <summary>
        /// isGun picks between two world matrices and two ambient colors; isFront only matters
        /// inside the isGun branch. Some LMBeta.currentLevel values override texture, normal map,
        /// ambient and light color afterwards, whichever branch ran.
        /// </summary>
        private void DrawNormEEnemy(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront)
        {
            // Look up the absolute bone transforms.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            float factor = 1.0f;
            // The bob is two sine waves, one along world X and one along world Z, both advanced by
            // rotate * rotateScale. Their amplitudes are scaleYUni * scaleYUniX and scaleYUni *
            // scaleYUniZ, and factor 1 leaves them unchanged. So |locationY| never exceeds the sum
            // of the two amplitudes. When both sine arguments are 0, locationY is 0 and only
            // yOffset lifts the model.
            float locationY = (float)System.Math.Sin(world.Translation.X / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * factor * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)System.Math.Sin(world.Translation.Z / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * factor * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;


            foreach (ModelMesh mesh in model.Meshes)
            {
                // Parameters are set per effect because a mesh can carry several effects, and each
                // one needs the whole set before mesh.Draw at the end of the outer loop.
                foreach (Effect effect in mesh.Effects)
                {
                    // Set the individual shader parameters
                    if (isGun == true)
                    {
                        // XNA multiplies row vectors, so the leftmost matrix acts first: turn -90
                        // degrees about Z, then scale, then apply world. This branch ignores
                        // locationY and yOffset and writes nothing to matDrawFinal.
                        effect.Parameters["World"].SetValue(Matrix.CreateRotationZ(-MathHelper.PiOver2) * Matrix.CreateScale(scale) * world);
                    }
                    if (isGun == false)
                    {
                        // Here world acts before the scale, so the world translation is scaled
                        // too. A world position of (10, 0, 0) with scale 2 lands at (20, 0, 0),
                        // and the bob then adds (0, locationY + yOffset, 0).
                        effect.Parameters["World"].SetValue(world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, locationY + yOffset, 0)));
                        // The same matrix is stored for other code to read. It is rewritten once
                        // per effect with an identical value, and an index outside the group or
                        // slot arrays throws.
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, locationY + yOffset, 0));
                    }
                    effect.Parameters["View"].SetValue(camera.View);

                    effect.Parameters["Projection"].SetValue(camera.Projection);


                    effect.Parameters["LightPosition"].SetValue(lightPosition);
                    if (isGun == false)
                    {
                        // The title screen uses the bright ambient. Other levels pick by
                        // GameManager.phaseToggle: when true, the channels are near 0.5, 0.3 and
                        // 0.5 and move by at most 1/8. When false, they use the bright form, where
                        // each channel runs from about 0.417 to 1.083.
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            // The channels follow sin(count + rotate), sin(count + 2·rotate) and
                            // sin(count + 4·rotate). Objects with different count values are
                            // therefore out of phase, and blue cycles four times as fast as red.
                            if (GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)System.Math.Sin(count + rotate) / 8, 0.3f + (float)System.Math.Sin(count + 2 * rotate) / 8, 0.5f + (float)System.Math.Sin(count + 4 * rotate) / 8, 1));
                            if (!GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)System.Math.Sin(count + rotate) / 3, 0.75f + (float)System.Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)System.Math.Sin(count + 4 * rotate) / 3, 1));
                        }
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)System.Math.Sin(count + rotate) / 3, 0.75f + (float)System.Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)System.Math.Sin(count + 4 * rotate) / 3, 1));
                        }
                    }
                    if (isGun == true)
                    {
                        // Gun ambient is 1.25 on every channel. Red becomes 3.25 when isFront is
                        // false, because offsetX adds 2.
                        float offsetX = 0;
                        if (isFront == false)
                            offsetX = 2;
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1f + 0.25f + offsetX, 1f + 0.25f, 1f + 0.25f, 1f));
                    }
                    // Fog distances are the base constants here; the other methods scale them by
                    // 20, 100, 3 and 30.
                    effect.Parameters["fogNear"].SetValue(SHADER_FOGNEAR);
                    effect.Parameters["fogFar"].SetValue(SHADER_FOGFAR);
                    effect.Parameters["texCoordScale"].SetValue(1);

                    // The shader's camera position comes from the ship's world translation, not
                    // from camera.
                    effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
                    effect.Parameters["isBasic"].SetValue(true);
                    // The default normal map is replaced on LMBeta levels 5 and 9.
                    effect.Parameters["NormalMap"].SetValue(weaponTexturesN[0]);
                    if (LMBeta.currentLevel == 9 || LMBeta.currentLevel == 5)
                        effect.Parameters["NormalMap"].SetValue(weaponTexturesN[1]);
                    effect.Parameters["Texture"].SetValue(weaponTextures[0]);
                    // LMBeta levels 1 to 8 each set their own texture and ambient. These checks
                    // run after the ambient chosen above, so on these levels they replace it even
                    // for gun draws. Each value matches at most one check. Level 9 changes only
                    // the texture, and any other level keeps weaponTextures[0] and the earlier
                    // ambient.
                    if (LMBeta.currentLevel == 1)
                    {
                        effect.Parameters["Texture"].SetValue(texLevels[1]);
                        // Ambient works out to (1.75, 0, 0, 1).
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1f + 0.75f, 1f + -1f, 1f + -1f, 1f));
                    }
                    if (LMBeta.currentLevel == 2)
                    {
                        effect.Parameters["Texture"].SetValue(texUIRed);
                        // Ambient works out to 0.05 on each color channel.
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1f + -0.95f, 1f + -0.95f, 1f + -0.95f, 1f));
                    }
                    if (LMBeta.currentLevel == 3)
                    {
                        effect.Parameters["Texture"].SetValue(texRunes[13]);
                        // Ambient works out to (-0.025, -0.025, 5.5, 1).
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1f + -1.025f, 1f + -1.025f, 1f + 4.5f, 1f));
                    }
                    if (LMBeta.currentLevel == 4)
                    {
                        effect.Parameters["Texture"].SetValue(texRunes[12]);
                        // Ambient works out to (0.15, 0.1, 0.1, 1).
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1f + -0.85f, 1f + -0.9f, 1f + -0.9f, 1f));
                    }
                    if (LMBeta.currentLevel == 5)
                    {
                        effect.Parameters["Texture"].SetValue(weaponTextures[2]);
                        // Ambient works out to (0.5, -0.25, -0.5, 1).
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1f + -0.5f, 1f + -1.25f, 1f + -1.5f, 1f));
                    }
                    if (LMBeta.currentLevel == 6)
                    {
                        effect.Parameters["Texture"].SetValue(texRunes[7]);
                        // Red is 0.4 plus |sin(10·rotate + count)| / 4, so it pulses between 0.4
                        // and 0.65; green and blue are 0.
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1f + -0.6f + (float)System.Math.Abs(System.Math.Sin(rotate * 10 + count)) / (2*2), 1f + -1f, 1f + -1f, 1f));
                    }
                    if (LMBeta.currentLevel == 7)
                    {
                        effect.Parameters["Texture"].SetValue(texRunes[2]);
                        // Red pulses between 1 and 1.25 at 100 times rotate, which is ten times
                        // the rate used on levels 6 and 8.
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1f + 0 + (float)System.Math.Abs(System.Math.Sin(rotate * 100 + count)) / (4), 1f + -1f, 1f + -1f, 1f));
                    }
                    if (LMBeta.currentLevel == 8)
                    {
                        effect.Parameters["Texture"].SetValue(texRunes[0]);
                        // Red pulses between 1 and 1.5, and green and blue stay at 0.
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1f + 0 + (float)System.Math.Abs(System.Math.Sin(rotate * 10 + count)) / 2, 1f + -1f, 1f + -1f, 1f));
                    }
                    if (LMBeta.currentLevel == 9)
                        effect.Parameters["Texture"].SetValue(weaponTextures[2]);
                    effect.Parameters["SpecularPower"].SetValue(10);
                    // The default light color works out to (0.5, 0.25, 0.25, 1). On level 9 the
                    // next line sets every component to -1, alpha included.
                    effect.Parameters["LightColor"].SetValue(new Vector4(1f + -0.5f, 1f + -0.75f, 1f + -0.75f, 1f));
                    if (LMBeta.currentLevel == 9)
                        effect.Parameters["LightColor"].SetValue(new Vector4(1f + -1f - 1f, 1f + -1f - 1f, 1f + -1f - 1f, 1f + -1f - 1f));
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Uses the same bob, non-gun matrix, stored copy and non-gun ambient as the enemy method,
        /// with its own choices elsewhere. The gun form spins, fog reaches 20 times farther,
        /// textures are fixed whatever the level, and the light color pulses.
        /// </summary>
        private void DrawNormSoulBecon(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront)
        {
            // Look up the absolute bone transforms.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            float factor = 1.0f;
            float locationY = (float)System.Math.Sin(world.Translation.X / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * factor * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)System.Math.Sin(world.Translation.Z / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * factor * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Set the individual shader parameters
                    if (isGun == true)
                    {
                        // The model is scaled, spun about its own Y axis at -75 times rotate, and
                        // tipped 90 degrees about X before world places it. Because of that order,
                        // the spin axis ends up lying along the world Z direction of the world
                        // matrix's frame.
                        effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateRotationY(-rotate * 75) * Matrix.CreateRotationX(MathHelper.PiOver2) * world);
                    }
                    if (isGun == false)
                    {
                        effect.Parameters["World"].SetValue(world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, locationY + yOffset, 0)));
                        // Both this write and the one in the enemy method need countG and count to
                        // be valid indices into enemyManager.
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, locationY + yOffset, 0));
                    }
                    effect.Parameters["View"].SetValue(camera.View);
                    effect.Parameters["Projection"].SetValue(camera.Projection);
                    effect.Parameters["LightPosition"].SetValue(lightPosition);
                    if (isGun == false)
                    {
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            if (GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)System.Math.Sin(count + rotate) / 8, 0.3f + (float)System.Math.Sin(count + 2 * rotate) / 8, 0.5f + (float)System.Math.Sin(count + 4 * rotate) / 8, 1));
                            if (!GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)System.Math.Sin(count + rotate) / 3, 0.75f + (float)System.Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)System.Math.Sin(count + 4 * rotate) / 3, 1));
                        }
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)System.Math.Sin(count + rotate) / 3, 0.75f + (float)System.Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)System.Math.Sin(count + 4 * rotate) / 3, 1));
                        }
                    }
                    if (isGun == true)
                    {
                        float offsetX = 0;
                        if (isFront == false)
                            offsetX = 2;
                        // Gun ambient is 1.5625 per channel, and red rises to 3.5625 when isFront
                        // is false.
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1.5625f + offsetX, 1.5625f, 1.5625f, 1f));
                    }
                    // Scaling both fog distances by 20 keeps the beacon unfogged at distances
                    // where the base values would already fade it.
                    effect.Parameters["fogNear"].SetValue(SHADER_FOGNEAR * 20);
                    effect.Parameters["fogFar"].SetValue(SHADER_FOGFAR * 20);
                    effect.Parameters["texCoordScale"].SetValue(1);

                    effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
                    effect.Parameters["isBasic"].SetValue(true);
                    effect.Parameters["NormalMap"].SetValue(weaponTexturesN[0]);
                    // Texture and normal map are fixed here. No LMBeta level check runs in this
                    // method.
                    effect.Parameters["Texture"].SetValue(weaponTextures[1]);
                    effect.Parameters["SpecularPower"].SetValue(10);
                    // Each channel pulses at its own rate. Red runs 0.5 to 1.5, and green and blue
                    // run 0 to 1, at 25, 20 and 15 times rotate.
                    effect.Parameters["LightColor"].SetValue(new Vector4(1f + (float)System.Math.Sin(rotate * 25) / 2, 0.5f + (float)System.Math.Sin(rotate * 20) / 2, 0.5f + (float)System.Math.Sin(rotate * 15) / 2, 1f));
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws the same way as the smaller beacon, with three differences: the gun form is not
        /// tipped, fog distances are 100 times the base, and the light color is a constant rather
        /// than a pulse.
        /// </summary>
        private void DrawNormSoulBeconLarge(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront)
        {
            // Look up the absolute bone transforms.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            float factor = 1.0f;

            float locationY = (float)System.Math.Sin(world.Translation.X / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * factor * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)System.Math.Sin(world.Translation.Z / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * factor * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;


            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Set the individual shader parameters
                    if (isGun == true)
                    {
                        // CreateRotationX(0) is the identity, so the model spins upright about its
                        // own Y axis at -75 times rotate before world places it.
                        effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateRotationY(-rotate * 75) * Matrix.CreateRotationX(0) * world);
                    }
                    if (isGun == false)
                    {
                        effect.Parameters["World"].SetValue(world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, locationY + yOffset, 0)));
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, locationY + yOffset, 0));
                    }
                    effect.Parameters["View"].SetValue(camera.View);
                    effect.Parameters["Projection"].SetValue(camera.Projection);
                    effect.Parameters["LightPosition"].SetValue(lightPosition);
                    if (isGun == false)
                    {
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            if (GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)System.Math.Sin(count + rotate) / 8, 0.3f + (float)System.Math.Sin(count + 2 * rotate) / 8, 0.5f + (float)System.Math.Sin(count + 4 * rotate) / 8, 1));
                            if (!GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)System.Math.Sin(count + rotate) / 3, 0.75f + (float)System.Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)System.Math.Sin(count + 4 * rotate) / 3, 1));
                        }
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)System.Math.Sin(count + rotate) / 3, 0.75f + (float)System.Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)System.Math.Sin(count + 4 * rotate) / 3, 1));
                        }
                    }
                    if (isGun == true)
                    {
                        float offsetX = 0;
                        if (isFront == false)
                            offsetX = 2;
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1.5625f + offsetX, 1.5625f, 1.5625f, 1f));
                    }
                    // The factor of 100 pushes fog far beyond the base distances, so this object
                    // stays visible from much farther away than the enemy draw.
                    effect.Parameters["fogNear"].SetValue(SHADER_FOGNEAR * 100);
                    effect.Parameters["fogFar"].SetValue(SHADER_FOGFAR * 100);
                    effect.Parameters["texCoordScale"].SetValue(1);

                    effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
                    effect.Parameters["isBasic"].SetValue(true);
                    effect.Parameters["NormalMap"].SetValue(weaponTexturesN[0]);
                    effect.Parameters["Texture"].SetValue(weaponTextures[1]);
                    effect.Parameters["SpecularPower"].SetValue(10);
                    // This constant equals the enemy method's default light color of (0.5, 0.25,
                    // 0.25, 1).
                    effect.Parameters["LightColor"].SetValue(new Vector4(0.5f, 0.25f, 0.25f, 1f));
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws with the shared bob and non-gun path. The gun form tumbles on three axes, ambient
        /// pulses in red only, fog distances are 3 times the base, and isBasic is false where the
        /// enemy and beacon methods pass true.
        /// </summary>
        private void DrawNormLoot(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront)
        {
            // Look up the absolute bone transforms.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            float factor = 1.0f;
            float locationY = (float)System.Math.Sin(world.Translation.X / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * factor * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)System.Math.Sin(world.Translation.Z / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * factor * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;


            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Set the individual shader parameters
                    if (isGun == true)
                    {
                        // The rotations run at 8, 12 and 10 times rotate about X, Z and Y, each
                        // offset by count. Two items with different count values therefore never
                        // tumble in step.
                        effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotate * 8 + count) * Matrix.CreateRotationZ(rotate * 12 + count) * Matrix.CreateRotationY(rotate * 10 + count) * world);
                    }
                    if (isGun == false)
                    {
                        effect.Parameters["World"].SetValue(world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, locationY + yOffset, 0)));
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, locationY + yOffset, 0));

                    }
                    effect.Parameters["View"].SetValue(camera.View);
                    effect.Parameters["Projection"].SetValue(camera.Projection);
                    effect.Parameters["LightPosition"].SetValue(lightPosition);
                    if (isGun == false)
                    {
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            if (GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)System.Math.Sin(count + rotate) / 8, 0.3f + (float)System.Math.Sin(count + 2 * rotate) / 8, 0.5f + (float)System.Math.Sin(count + 4 * rotate) / 8, 1));
                            if (!GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)System.Math.Sin(count + rotate) / 3, 0.75f + (float)System.Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)System.Math.Sin(count + 4 * rotate) / 3, 1));
                        }
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)System.Math.Sin(count + rotate) / 3, 0.75f + (float)System.Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)System.Math.Sin(count + 4 * rotate) / 3, 1));
                        }
                    }
                    if (isGun == true)
                    {
                        float offsetX = 0;
                        if (isFront == false)
                            offsetX = 2;
                        // Red swings between 0.5 and 1.5 with |sin(12·rotate + count)|, at the
                        // same 12 rate as the Z tumble; green and blue are 0.
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)System.Math.Abs(1*System.Math.Sin(rotate * 12 + count)), 0f, 0f, 1f));
                    }
                    effect.Parameters["fogNear"].SetValue(SHADER_FOGNEAR * 3);
                    effect.Parameters["fogFar"].SetValue(SHADER_FOGFAR * 3);
                    effect.Parameters["texCoordScale"].SetValue(1);

                    effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
                    effect.Parameters["isBasic"].SetValue(false);
                    effect.Parameters["NormalMap"].SetValue(weaponTexturesN[0]);
                    effect.Parameters["Texture"].SetValue(weaponTextures[0]);
                    effect.Parameters["SpecularPower"].SetValue(10);
                    effect.Parameters["texCoordScale"].SetValue(1.0f);
                    // Light color works out to (0.25, 0, 0, 1), so only red light reaches this
                    // model.
                    effect.Parameters["LightColor"].SetValue(new Vector4(1f + -0.75f, 1f + -1f, 1f + -1f, 1f));
                }
                mesh.Draw();
            }
        }
        /// <summary>
        /// Draws with the shared bob and non-gun path. The gun form is lifted and turned about Y,
        /// ambient is a fixed dark grey, texture and normal map come from the rune arrays, and fog
        /// distances are 30 times the base.
        /// </summary>
        private void DrawNormKeys(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront)
        {
            // Look up the absolute bone transforms.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            float factor = 1.0f;
            float locationY = (float)System.Math.Sin(world.Translation.X / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * factor * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)System.Math.Sin(world.Translation.Z / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * factor * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;


            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Set the individual shader parameters
                    if (isGun == true)
                    {
                        // The 1.4 lift comes after the scale, so it stays 1.4 units whatever scale
                        // is. The lift is along Y, so the Y spin at 10·rotate + count keeps the
                        // model on its axis. The X and Z rotations by 0 are identities.
                        effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, 1.4f, 0)) * Matrix.CreateRotationX(0.0f) * Matrix.CreateRotationZ(0.0f) * Matrix.CreateRotationY((rotate * 10f + count)) * world);
                    }
                    if (isGun == false)
                    {
                        effect.Parameters["World"].SetValue(world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, locationY + yOffset, 0)));
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, locationY + yOffset, 0));
                    }
                    effect.Parameters["View"].SetValue(camera.View);
                    effect.Parameters["Projection"].SetValue(camera.Projection);
                    effect.Parameters["LightPosition"].SetValue(lightPosition);
                    if (isGun == false)
                    {
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            if (GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)System.Math.Sin(count + rotate) / 8, 0.3f + (float)System.Math.Sin(count + 2 * rotate) / 8, 0.5f + (float)System.Math.Sin(count + 4 * rotate) / 8, 1));
                            if (!GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)System.Math.Sin(count + rotate) / 3, 0.75f + (float)System.Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)System.Math.Sin(count + 4 * rotate) / 3, 1));
                        }
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)System.Math.Sin(count + rotate) / 3, 0.75f + (float)System.Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)System.Math.Sin(count + 4 * rotate) / 3, 1));
                        }
                    }
                    if (isGun == true)
                    {
                        float offsetX = 0;
                        if (isFront == false)
                            offsetX = 2;
                        // Gun ambient is 0.25 on every color channel.
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.25f, 0.25f, 0.25f, 1f));
                    }
                    effect.Parameters["fogNear"].SetValue(SHADER_FOGNEAR * 30);
                    effect.Parameters["fogFar"].SetValue(SHADER_FOGFAR * 30);
                    effect.Parameters["texCoordScale"].SetValue(1);

                    effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
                    effect.Parameters["isBasic"].SetValue(false);
                    // Normal map and texture both use index 7, so the two rune arrays must have at
                    // least eight entries.
                    effect.Parameters["NormalMap"].SetValue(texRunesN[7]);
                    effect.Parameters["Texture"].SetValue(texRunes[7]);
                    effect.Parameters["SpecularPower"].SetValue(10);
                    
                    effect.Parameters["texCoordScale"].SetValue(1.0f);
                    // Light color works out to (0.25, 0.25, 0.75, 1), a blue-weighted light.
                    effect.Parameters["LightColor"].SetValue(new Vector4(1f + -0.75f, 1f + -0.75f, 1f + -0.25f, 1f));
                }
                mesh.Draw();
            }
        }
    }
}
