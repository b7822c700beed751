/*
 * Draws a model with a custom lighting effect in one of two roles: as the first-person gun held in
 * front of the camera, or as an enemy placed in the world. The four methods share the same steps
 * and differ in gun placement, ambient colour, textures and light colour; "Bane" variants use the
 * second normal map and third texture, "Menu" variants hold the gun farther out and spin it. Each
 * gun draw decays the shared recoil values in GameManager. The Bane and Menu variants write the
 * rest-pose gun matrix to matTrueFront, which DrawNormEGuns reads for the flash position. Enemy
 * draws store their final matrix in their group's matDrawFinal.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace TheNeverEndingGame
{
    public partial class CustomAvatarAnimationSampleGame : Game
    {
        /// <summary>
        /// Draws the main gun when isGun is true; otherwise draws enemy number count in group
        /// countG. Every effect on every mesh gets its full parameter set before that mesh is
        /// drawn.
        /// </summary>
        void DrawNormEGuns(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            float otherMag = 1.0f;
            // Vertical bob for enemies: one sine wave along world X and one along world Z, both
            // shifted over time by rotate. At the origin with rotate = 0 both sines are sin(0) =
            // 0, so yAdder is 0 and the model sits at yOffset. Gun draws compute it but never use
            // it.
            float yAdder = (float)Math.Sin(world.Translation.X / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * otherMag * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)Math.Sin(world.Translation.Z / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * otherMag * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    if (isGun)
                    {
                        // Recoil decays once per effect per mesh, not once per call, so a model
                        // with three effects decays three times a frame. From recoilCurrentB = 0.3
                        // it takes 150 decrements to reach zero.
                        GameManager.recoilCurrent -= 0.0001f;
                        GameManager.recoilCurrentB -= 0.002f;

                        // Clamping keeps both recoil values from going negative, which would push
                        // the gun forward instead of back.
                        if (GameManager.recoilCurrent < 0.0f)
                            GameManager.recoilCurrent = 0.0f;

                        if (GameManager.recoilCurrentB < 0.0f)
                            GameManager.recoilCurrentB = 0.0f;
                        
                        // world is a struct passed by value, so this only changes the local copy.
                        // The gun keeps the rotation of the world it was given but is anchored at
                        // the camera, and the offsets below use that world's basis vectors.
                        world.Translation = camera.Position;
                        // Matrices multiply as row vectors, so the scale comes before world and
                        // leaves the translation taken from the camera as it is. For
                        // recoilCurrentB = 0.3, the gun moves back 0.6 and right 0.2 on top of its
                        // fixed forward, right and down offset.
                        effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * world * Matrix.CreateTranslation(world.Forward * 2.0f + world.Right * 1.0f + world.Down * 0.6f + world.Backward * GameManager.recoilCurrentB * 2.0f + world.Right * GameManager.recoilCurrentB / 3.0f * 2.0f + gunManager.switchedOffset));

                        // Copies the shared matTrueFront translation, written by the other three
                        // methods here, into the equipped gun's flash position.
                        gunManager.ownedGuns[gunManager.equippedGun].flashTrans = matTrueFront.Translation;
                    }
                    if (!isGun)
                    {
                        // Here scale follows world, so it also scales world's translation: with
                        // scale 2 and world at x = 5, the model sits at x = 10 before the vertical
                        // lift.
                        effect.Parameters["World"].SetValue(world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, yAdder + yOffset, 0)));
                        // Keeps the same matrix the effect received for this enemy. countG and
                        // count must index an existing group and slot.
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, yAdder + yOffset, 0));
                    }
                    effect.Parameters["View"].SetValue(camera.View);
                    effect.Parameters["Projection"].SetValue(camera.Projection);
                    effect.Parameters["LightPosition"].SetValue(lightPosition);
                    if (!isGun)
                    {
                        // Enemy ambient colour depends on level and phase. Outside the title
                        // screen phaseToggle chooses between two palettes; the title screen always
                        // uses the bright one.
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            // Dim palette around (0.5, 0.3, 0.5), each channel swinging by 1/8.
                            // The three channels change at one, two and four times the rate of
                            // rotate, and count shifts the phase so neighbouring enemies shimmer
                            // out of step.
                            if (GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)Math.Sin(count + rotate) / 8.0f, 0.3f + (float)Math.Sin(count + 2.0f * rotate) / 8.0f, 0.5f + (float)Math.Sin(count + 4.0f * rotate) / 8.0f, 1.0f));
                            // Bright palette around 0.75 on every channel, swinging by 1/3, so
                            // each channel stays between about 0.42 and 1.08.
                            if (!GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 2.0f * rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 4.0f * rotate) / 3.0f, 1.0f));
                        }
                        // Same bright palette as the phase-off case, so enemies on the title
                        // screen ignore phaseToggle.
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 2.0f * rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 4.0f * rotate) / 3.0f, 1.0f));
                        }
                    }
                    if (isGun)
                    {
                        float extraToSet = 0.0f;

                        // A gun drawn with isFront false gets 2 extra on the red channel only,
                        // giving (3.25, 1.25, 1.25) instead of an even 1.25.
                        if (!isFront)
                            extraToSet = 2.0f;


                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1.25f + extraToSet, 1.25f, 1.25f, 1.0f));
                    }
                    // count / 2 is integer division, so pairs of enemies share a value. count 0 or
                    // 1 gives 2 + sin(5), about 1.04; count 2 or 3 gives 2 + sin(6), about 1.72.
                    // The result always lies between 1 and 3.
                    effect.Parameters["texCoordScale"].SetValue((float)(2 + Math.Sin(count / 2 + 5)));
                    // The effect's cameraPos is fed the ship's world position, not the camera's.
                    effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
                    effect.Parameters["isBasic"].SetValue(true);
                    // This variant pairs normal map 0 with texture 0. The Bane variants pair
                    // normal map 1 with texture 2.
                    effect.Parameters["NormalMap"].SetValue(weaponTexturesN[0]);
                    effect.Parameters["Texture"].SetValue(weaponTextures[0]);
                    effect.Parameters["SpecularPower"].SetValue(10);
                    effect.Parameters["LightColor"].SetValue(new Vector4(.5f, .25f, .25f, 1));
                }
                // mesh.Draw runs only after every effect of the mesh has been set, so all of its
                // parts are drawn with this call's parameters.
                mesh.Draw();
            }
        }


        /// <summary>
        /// Same as DrawNormEGuns but with a smaller recoil, darker lighting and the second normal
        /// map and third texture. It also writes the rest-pose gun matrix to matTrueFront.
        /// </summary>
        void DrawNormEGunsBane(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            float otherMag = 1.0f;
            float yAdder = (float)Math.Sin(world.Translation.X / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * otherMag * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)Math.Sin(world.Translation.Z / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * otherMag * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    if (isGun)
                    {
                        GameManager.recoilCurrent -= 0.0001f;
                        GameManager.recoilCurrentB -= 0.002f;

                        if (GameManager.recoilCurrent < 0.0f)
                            GameManager.recoilCurrent = 0.0f;

                        if (GameManager.recoilCurrentB < 0.0f)
                            GameManager.recoilCurrentB = 0.0f;

                        world.Translation = camera.Position;
                        // Same fixed offset as DrawNormEGuns, but recoil is not doubled: for
                        // recoilCurrentB = 0.3 the gun moves back 0.3 and right 0.1.
                        effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * world * Matrix.CreateTranslation(world.Forward * 2.0f + world.Right * 1.0f + world.Down * 0.6f + world.Backward * GameManager.recoilCurrentB + world.Right * GameManager.recoilCurrentB / 3.0f + gunManager.switchedOffset));

                        // Rest pose of the gun without recoil or switchedOffset, so the flash
                        // position DrawNormEGuns reads from it does not shake with recoil.
                        matTrueFront = Matrix.CreateScale(scale) * world * Matrix.CreateTranslation(world.Forward * 2.0f + world.Right * 1.0f + world.Down * 0.6f);
                    }
                    if (!isGun)
                    {
                        effect.Parameters["World"].SetValue(world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, yAdder + yOffset, 0)));
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, yAdder + yOffset, 0));
                    }
                    effect.Parameters["View"].SetValue(camera.View);
                    effect.Parameters["Projection"].SetValue(camera.Projection);
                    effect.Parameters["LightPosition"].SetValue(lightPosition);
                    if (!isGun)
                    {
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            if (GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)Math.Sin(count + rotate) / 8.0f, 0.3f + (float)Math.Sin(count + 2.0f * rotate) / 8.0f, 0.5f + (float)Math.Sin(count + 4.0f * rotate) / 8.0f, 1.0f));
                            if (!GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 2.0f * rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 4.0f * rotate) / 3.0f, 1.0f));
                        }
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 2.0f * rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 4.0f * rotate) / 3.0f, 1.0f));
                        }
                    }
                    if (isGun)
                    {
                        float extraToSet = 0.0f;

                        // The later check overrides this, so a back gun gets 2 extra red in
                        // general but only 1.25 when equippedGun is 1.
                        if (!isFront)
                            extraToSet = 2.0f;

                        if (!isFront && GameManager.equippedGun == 1)
                            extraToSet = 1.25f;


                        // Base ambient here is 0.5, so a front gun gets (0.5, 0.5, 0.5), a back
                        // gun (2.5, 0.5, 0.5), and a back gun with equippedGun 1 gets (1.75, 0.5,
                        // 0.5).
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + extraToSet, 0.5f, 0.5f, 1.0f));
                    }
                    // Fixed at 1, unlike DrawNormEGuns, so every Bane model uses the same texture
                    // tiling whatever its count.
                    effect.Parameters["texCoordScale"].SetValue(1.0f);
                    effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
                    effect.Parameters["isBasic"].SetValue(true);
                    effect.Parameters["NormalMap"].SetValue(weaponTexturesN[1]);
                    effect.Parameters["Texture"].SetValue(weaponTextures[2]);
                    effect.Parameters["SpecularPower"].SetValue(10);
                    effect.Parameters["LightColor"].SetValue(new Vector4(.5f, .25f, .25f, 1));
                }
                mesh.Draw();
            }
        }


        /// <summary>
        /// Menu version of the gun draw: the gun is held farther out and to the left, turns with
        /// rotateM, and is lit with a fixed colour and a white light with isBasic off.
        /// </summary>
        void DrawNormEGunsMenu(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            float otherMag = 1.0f;
            float yAdder = (float)Math.Sin(world.Translation.X / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * otherMag * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)Math.Sin(world.Translation.Z / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * otherMag * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    if (isGun)
                    {
                        GameManager.recoilCurrent -= 0.0001f;
                        GameManager.recoilCurrentB -= 0.002f;

                        if (GameManager.recoilCurrent < 0.0f)
                            GameManager.recoilCurrent = 0.0f;

                        if (GameManager.recoilCurrentB < 0.0f)
                            GameManager.recoilCurrentB = 0.0f;


                        world.Translation = camera.Position;
                        // Scale, then a spin about the model's Y axis that advances with rotateM
                        // at a third of its rate, then a fixed Z tilt, then the camera-anchored
                        // world. The gun is placed 8 forward, 2.1 left and 1.2 up, with the same
                        // recoil offset as the Bane variant and no switchedOffset.
                        effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateRotationY(90.0f + rotateM / 3.0f) * Matrix.CreateRotationZ(-45.0f) * world * Matrix.CreateTranslation(world.Forward * 8.0f + world.Left * 2.1f + world.Up * 1.2f + world.Backward * GameManager.recoilCurrentB + world.Right * GameManager.recoilCurrentB / 3.0f));

                        // Writes the same rest pose the Bane variant uses, not the menu position,
                        // so matTrueFront stays at the normal in-play gun spot.
                        matTrueFront = Matrix.CreateScale(scale) * world * Matrix.CreateTranslation(world.Forward * 2.0f + world.Right * 1.0f + world.Down * 0.6f);
                    }
                    if (!isGun)
                    {
                        // In the menu variants the effect applies scale before world, while the
                        // stored matrix below applies it after world. With scale 2 and world at x
                        // = 5, the effect draws at x = 5 but the stored matrix holds x = 10,
                        // before the lift.
                        effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * world * Matrix.CreateTranslation(new Vector3(0, yAdder + yOffset, 0)));
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, yAdder + yOffset, 0));
                    }
                    effect.Parameters["View"].SetValue(camera.View);
                    effect.Parameters["Projection"].SetValue(camera.Projection);
                    effect.Parameters["LightPosition"].SetValue(lightPosition);
                    if (!isGun)
                    {
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            if (GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)Math.Sin(count + rotate) / 8.0f, 0.3f + (float)Math.Sin(count + 2.0f * rotate) / 8.0f, 0.5f + (float)Math.Sin(count + 4.0f * rotate) / 8.0f, 1.0f));
                            if (!GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 2.0f * rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 4.0f * rotate) / 3.0f, 1.0f));
                        }
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 2.0f * rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 4.0f * rotate) / 3.0f, 1.0f));
                        }
                    }
                    if (isGun)
                    {
                        float extraToSet = 0.0f;

                        if (!isFront)
                            extraToSet = 2.0f;


                        // The menu gun's ambient is a fixed warm tint whether or not isFront is
                        // set.
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.82500005f, 0.55f, 0.55f, 1.0f));
                    }
                    effect.Parameters["texCoordScale"].SetValue(1);
                    effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
                    // isBasic is false in both menu variants and true in the in-play ones, so the
                    // shader is switched into its other mode here.
                    effect.Parameters["isBasic"].SetValue(false);
                    effect.Parameters["NormalMap"].SetValue(weaponTexturesN[0]);
                    effect.Parameters["Texture"].SetValue(weaponTextures[0]);
                    effect.Parameters["SpecularPower"].SetValue(10);
                    // A full white light, instead of the dim red (0.5, 0.25, 0.25) used in play.
                    effect.Parameters["LightColor"].SetValue(new Vector4(1, 1, 1, 1));
                }
                mesh.Draw();
            }
        }


        /// <summary>
        /// Menu version of the Bane gun: same placement and spin as DrawNormEGunsMenu, but with a
        /// dark fixed ambient, the second normal map and third texture, and a softer red light.
        /// </summary>
        void DrawNormEGunsMenuBane(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            float otherMag = 1.0f;
            float yAdder = (float)Math.Sin(world.Translation.X / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * otherMag * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)Math.Sin(world.Translation.Z / FormulasForDrawing.curveInc + rotate * FormulasForDrawing.rotateScale) * otherMag * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    if (isGun)
                    {
                        GameManager.recoilCurrent -= 0.0001f;
                        GameManager.recoilCurrentB -= 0.002f;

                        if (GameManager.recoilCurrent < 0.0f)
                            GameManager.recoilCurrent = 0.0f;

                        if (GameManager.recoilCurrentB < 0.0f)
                            GameManager.recoilCurrentB = 0.0f;

                        world.Translation = camera.Position;
                        // Identical transform to DrawNormEGunsMenu, so switching between the two
                        // menu variants changes only lighting and textures, not position.
                        effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateRotationY(90.0f + rotateM / 3.0f) * Matrix.CreateRotationZ(-45.0f) * world * Matrix.CreateTranslation(world.Forward * 8.0f + world.Left * 2.1f + world.Up * 1.2f + world.Backward * GameManager.recoilCurrentB + world.Right * GameManager.recoilCurrentB / 3.0f));
                        // Also records the in-play rest pose, matching the other Bane and Menu
                        // variants.
                        matTrueFront = Matrix.CreateScale(scale) * world * Matrix.CreateTranslation(world.Forward * 2.0f + world.Right * 1.0f + world.Down * 0.6f);
                    }
                    if (!isGun)
                    {
                        effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * world * Matrix.CreateTranslation(new Vector3(0, yAdder + yOffset, 0)));
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, yAdder + yOffset, 0));
                    }
                    effect.Parameters["View"].SetValue(camera.View);
                    effect.Parameters["Projection"].SetValue(camera.Projection);
                    effect.Parameters["LightPosition"].SetValue(lightPosition);
                    if (!isGun)
                    {
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            if (GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)Math.Sin(count + rotate) / 8.0f, 0.3f + (float)Math.Sin(count + 2.0f * rotate) / 8.0f, 0.5f + (float)Math.Sin(count + 4.0f * rotate) / 8.0f, 1.0f));
                            if (!GameManager.phaseToggle)
                                effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 2.0f * rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 4.0f * rotate) / 3.0f, 1.0f));
                        }
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 2.0f * rotate) / 3.0f, 0.75f + (float)Math.Sin(count + 4.0f * rotate) / 3.0f, 1.0f));
                        }
                    }
                    if (isGun)
                    {
                        float extraToSet = 0.0f;

                        if (!isFront && GameManager.equippedGun == 1)
                            extraToSet = 1.25f;


                        // A flat dark grey ambient of 0.25 on every channel, whatever isFront or
                        // the equipped gun.
                        effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.25f, 0.25f, 0.25f, 1.0f));
                    }
                    effect.Parameters["texCoordScale"].SetValue(1);
                    effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
                    effect.Parameters["isBasic"].SetValue(false);
                    effect.Parameters["NormalMap"].SetValue(weaponTexturesN[1]);
                    effect.Parameters["Texture"].SetValue(weaponTextures[2]);
                    effect.Parameters["SpecularPower"].SetValue(10);
                    // A light between the in-play red and the menu white, which lifts the dark
                    // ambient above.
                    effect.Parameters["LightColor"].SetValue(new Vector4(.75f, .5f, .5f, 1));
                }
                // Each mesh is drawn only after its effects receive this variant's textures and
                // colours.
                mesh.Draw();
            }
        }
    }
}
