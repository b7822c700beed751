/*
 * Renders rune-textured models and instanced meshes, and drives the avatar's animation state from
 * gamepad input. The three DrawNormRunes variants set lighting, fog and rune texture parameters on
 * every effect of a model and then draw each mesh. Held guns are anchored near the camera and
 * write the shared matTrueFront field. Other objects bob on a positional sine wave and store their
 * final matrix in the enemy group's matDrawFinal. HandleAvatarInput picks animations through
 * ChangeAnimation, which sets the target and resets the blend clock that BlendAnimations advances
 * while it slerps bone poses into avatarBones.
 */
namespace TheNeverEndingGame
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Storage;

    public partial class CustomAvatarAnimationSampleGame : Game
    {
        /// <summary>
        /// Sets every effect's parameters on every mesh, then draws that mesh. Unlike
        /// DrawNormRunes, the gun keeps the translation of the world matrix passed in rather than
        /// snapping to the camera, and fog distances are set here at three times the shader
        /// defaults.
        /// </summary>
        private void DrawNormRunesLoot(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront, Vector3 offset, Vector4 colorMod, int texID)
        {
            // Calculate the base transforms of each of the skinned model's bones.
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            float yMod = 1;
            float swingM = FormulasForDrawing.rotateScale;
            // Sum of two sine waves, one driven by world X and one by world Z, each divided by
            // curveInc and shifted over time by rotate * swingM. Objects at different X/Z
            // positions therefore sit at different phases and bob like a rolling wave. With X = Z
            // = 0 and rotate = 0 both sines are 0, so the offset is 0. yMod is 1 and leaves the
            // result unchanged.
            float trueYOffset = (float)Math.Sin((world.Translation.X / FormulasForDrawing.curveInc) + (rotate * swingM)) * yMod * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)Math.Sin((world.Translation.Z / FormulasForDrawing.curveInc) + (rotate * swingM)) * yMod * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;

            // Set view & projection for each mesh
            foreach (ModelMesh mesh in model.Meshes)
            {
                // The gun branch runs once per effect, not once per call. A model with two meshes
                // of one effect each lowers recoilCurrent by 0.0002 per draw.
                foreach (Effect currentEffect in mesh.Effects)
                {

                    if (isGun)
                    {
                        // Recoil decays each time this runs and is clamped at zero, so neither
                        // value goes negative.
                        GameManager.recoilCurrent -= .0001f;
                        GameManager.recoilCurrentB -= .002f;
                        if (GameManager.recoilCurrent < 0) { GameManager.recoilCurrent = 0; }
                        if (GameManager.recoilCurrentB < 0) { GameManager.recoilCurrentB = 0; }
                        // Row-vector order: scale, then spin about Y by rotate*10 + rotateM/3 +
                        // count, then the world matrix, then a vertical bob of sin(rotate*50)/25,
                        // which is at most 0.04 units. Adding count gives each item its own
                        // starting angle.
                        currentEffect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateRotationY((rotate * 10) + (rotateM / 3) + count) * world * Matrix.CreateTranslation(Matrix.Identity.Up * (float)Math.Sin((rotate * 50)) / 25));
                        // Stores a point 2 units forward, 1 right and 0.6 down from the world
                        // frame in the shared matTrueFront field.
                        matTrueFront = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(world.Forward * 2 + world.Right * 1 + world.Down * 0.6f);
                    }

                    if (!isGun)
                    {
                        // Scale is applied after world, so the world translation is scaled too. A
                        // world X of 10 with scale 2 ends at X = 20. The bobbing offset plus
                        // yOffset is added afterwards and is not scaled.
                        currentEffect.Parameters["World"].SetValue(world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, trueYOffset + yOffset, 0)));
                        // The same matrix is saved into
                        // enemyManager.enemyGroups[countG].matDrawFinal[count], so countG and
                        // count must be valid indices into those arrays.
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, trueYOffset + yOffset, 0));
                    }

                    currentEffect.Parameters["View"].SetValue(camera.View);
                    currentEffect.Parameters["Projection"].SetValue(camera.Projection);
                    currentEffect.Parameters["LightPosition"].SetValue(lightPosition);

                    if (!isGun)
                    {
                        // Each colour channel oscillates at a different rate (rotate, 2*rotate,
                        // 4*rotate), offset by count so that neighbouring items differ. With
                        // phaseToggle set, the base is (.5, .3, .5) with a swing of ±1/8.
                        // Otherwise the base is .75 with a swing of ±1/3, giving roughly 0.42 to
                        // 1.08 per channel.
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            if (GameManager.phaseToggle) currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.5f + (float)Math.Sin(((count)) + rotate) / 8, .3f + (float)Math.Sin(((count)) + rotate * 2) / 8, .5f + (float)Math.Sin(((count)) + rotate * 4) / 8, 1));

                            if (!GameManager.phaseToggle) currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.75f + (float)Math.Sin(((count)) + rotate) / 3, .75f + (float)Math.Sin(((count)) + rotate * 2) / 3, .75f + (float)Math.Sin(((count)) + rotate * 4) / 3, 1));

                        }
                        // The title screen always uses the brighter .75-based variant, whatever
                        // phaseToggle holds.
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.75f + (float)Math.Sin(((count)) + rotate) / 3, .75f + (float)Math.Sin(((count)) + rotate * 2) / 3, .75f + (float)Math.Sin(((count)) + rotate * 4) / 3, 1));
                        }
                    }
                    if (isGun)
                    {
                        // The gun gets a fixed reddish ambient of (.5, .25, .25, 1) plus colorMod.
                        // colorMod's W component adds to alpha as well.
                        currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.5f - 0, .25f - 0, .25f - 0, 1) + colorMod);
                    }

                    // Fog near and far are tripled here. Effect parameters keep their last value,
                    // so other draws that share these effects see these fog distances until
                    // something resets them.
                    currentEffect.Parameters["fogNear"].SetValue(SHADER_FOGNEAR * 3);
                    currentEffect.Parameters["fogFar"].SetValue(SHADER_FOGFAR * 3);

                    currentEffect.Parameters["texCoordScale"].SetValue(1);
                    // The camera position fed to the shader is the ship's translation, not
                    // camera.Position.
                    currentEffect.Parameters["cameraPos"].SetValue(ship.World.Translation);

                    currentEffect.Parameters["isBasic"].SetValue(false);

                    // texID indexes both texRunesN and texRunes, so it must be in range for both
                    // arrays.
                    currentEffect.Parameters["NormalMap"].SetValue(texRunesN[texID]);
                    currentEffect.Parameters["Texture"].SetValue(texRunes[texID]);

                    currentEffect.Parameters["SpecularPower"].SetValue(100);
                    // The light colour resolves to (1, .25, .25, 1).
                    currentEffect.Parameters["LightColor"].SetValue(new Vector4(1, 1f - .75f, .25f, 1));

                }

                // Draws only after every effect of this mesh has its parameters set.
                mesh.Draw();
            }
        }
        /// <summary>
        /// Same as DrawNormRunesLoot except for the gun path. There, the world translation is
        /// replaced by the camera position and the result is pushed along the ship's forward vector
        /// plus offset. This variant sets no fog parameters, so the effects keep whatever fog
        /// values were last set on them.
        /// </summary>
        private void DrawNormRunes(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront, Vector3 offset, Vector4 colorMod, int texID)
        {
            // Calculate the base transforms of each of the skinned model's bones.
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            float yMod = 1;
            float swingM = FormulasForDrawing.rotateScale;
            float trueYOffset = (float)Math.Sin((world.Translation.X / FormulasForDrawing.curveInc) + (rotate * swingM)) * yMod * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)Math.Sin((world.Translation.Z / FormulasForDrawing.curveInc) + (rotate * swingM)) * yMod * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;

            // Set view & projection for each mesh
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {

                    if (isGun)
                    {
                        GameManager.recoilCurrent -= .0001f;
                        GameManager.recoilCurrentB -= .002f;
                        if (GameManager.recoilCurrent < 0) { GameManager.recoilCurrent = 0; }
                        if (GameManager.recoilCurrentB < 0) { GameManager.recoilCurrentB = 0; }
                        // world is a struct parameter, so this changes only the local copy. It
                        // also stays changed for the remaining effects and meshes in this call.
                        world.Translation = camera.Position;
                        // Spin combines rotate*10, rotateM/3 and count as in the loot variant. The
                        // translation is ship.World.Forward + offset, added after the
                        // camera-anchored world.
                        currentEffect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateRotationY((rotate * 10f) + (rotateM / 3f) + count) * world * Matrix.CreateTranslation(ship.World.Forward + offset));
                        // Scale is applied before world here, so the camera position copied into
                        // world is not scaled when it is stored in matTrueFront.
                        matTrueFront = Matrix.CreateScale(scale) * world * Matrix.CreateTranslation(world.Forward * 2 + world.Right * 1 + world.Down * 0.6f);
                    }

                    if (!isGun)
                    {
                        currentEffect.Parameters["World"].SetValue(world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, trueYOffset + yOffset, 0)));
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, trueYOffset + yOffset, 0));
                    }

                    currentEffect.Parameters["View"].SetValue(camera.View);
                    currentEffect.Parameters["Projection"].SetValue(camera.Projection);
                    currentEffect.Parameters["LightPosition"].SetValue(lightPosition);

                    if (!isGun)
                    {
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            if (GameManager.phaseToggle) currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.5f + (float)Math.Sin(((count)) + rotate) / 8, .3f + (float)Math.Sin(((count)) + rotate * 2) / 8, .5f + (float)Math.Sin(((count)) + rotate * 4) / 8, 1));

                            if (!GameManager.phaseToggle) currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.75f + (float)Math.Sin(((count)) + rotate) / 3, .75f + (float)Math.Sin(((count)) + rotate * 2) / 3, .75f + (float)Math.Sin(((count)) + rotate * 4) / 3, 1));

                        }
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.75f + (float)Math.Sin(((count)) + rotate) / 3, .75f + (float)Math.Sin(((count)) + rotate * 2) / 3, .75f + (float)Math.Sin(((count)) + rotate * 4) / 3, 1));
                        }
                    }
                    if (isGun)
                    {
                        currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.5f - 0, .25f - 0, .25f - 0, 1) + colorMod);
                    }
                    currentEffect.Parameters["texCoordScale"].SetValue(1);
                    currentEffect.Parameters["cameraPos"].SetValue(ship.World.Translation);

                    currentEffect.Parameters["isBasic"].SetValue(false);

                    currentEffect.Parameters["NormalMap"].SetValue(texRunesN[texID]);
                    currentEffect.Parameters["Texture"].SetValue(texRunes[texID]);

                    currentEffect.Parameters["SpecularPower"].SetValue(100);
                    currentEffect.Parameters["LightColor"].SetValue(new Vector4(1, 1f - .75f, .25f, 1));

                }

                mesh.Draw();
            }
        }
        /// <summary>
        /// Identical to DrawNormRunes except that the gun gets no spin, so an equipped item keeps a
        /// fixed orientation relative to the world matrix.
        /// </summary>
        private void DrawNormRunesEquipped(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront, Vector3 offset, Vector4 colorMod, int texID)
        {
            // Calculate the base transforms of each of the skinned model's bones.
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            float yMod = 1;
            float swingM = FormulasForDrawing.rotateScale;
            float trueYOffset = (float)Math.Sin((world.Translation.X / FormulasForDrawing.curveInc) + (rotate * swingM)) * yMod * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + (float)Math.Sin((world.Translation.Z / FormulasForDrawing.curveInc) + (rotate * swingM)) * yMod * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;

            // Set view & projection for each mesh
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {

                    if (isGun)
                    {
                        GameManager.recoilCurrent -= .0001f;
                        GameManager.recoilCurrentB -= .002f;
                        if (GameManager.recoilCurrent < 0) { GameManager.recoilCurrent = 0; }
                        if (GameManager.recoilCurrentB < 0) { GameManager.recoilCurrentB = 0; }
                        world.Translation = camera.Position;
                        // CreateRotationY(0) is the identity, leaving only scale, world and the
                        // forward-plus-offset translation.
                        currentEffect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateRotationY((0)) * world * Matrix.CreateTranslation(ship.World.Forward + offset));
                        matTrueFront = Matrix.CreateScale(scale) * world * Matrix.CreateTranslation(world.Forward * 2 + world.Right * 1 + world.Down * 0.6f);
                    }

                    if (!isGun)
                    {
                        currentEffect.Parameters["World"].SetValue(world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, trueYOffset + yOffset, 0)));
                        enemyManager.enemyGroups[countG].matDrawFinal[count] = world * Matrix.CreateScale(scale) * Matrix.CreateTranslation(new Vector3(0, trueYOffset + yOffset, 0));
                    }

                    currentEffect.Parameters["View"].SetValue(camera.View);
                    currentEffect.Parameters["Projection"].SetValue(camera.Projection);
                    currentEffect.Parameters["LightPosition"].SetValue(lightPosition);

                    if (!isGun)
                    {
                        if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            if (GameManager.phaseToggle) currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.5f + (float)Math.Sin(((count)) + rotate) / 8, .3f + (float)Math.Sin(((count)) + rotate * 2) / 8, .5f + (float)Math.Sin(((count)) + rotate * 4) / 8, 1));

                            if (!GameManager.phaseToggle) currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.75f + (float)Math.Sin(((count)) + rotate) / 3, .75f + (float)Math.Sin(((count)) + rotate * 2) / 3, .75f + (float)Math.Sin(((count)) + rotate * 4) / 3, 1));

                        }
                        if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
                        {
                            currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.75f + (float)Math.Sin(((count)) + rotate) / 3, .75f + (float)Math.Sin(((count)) + rotate * 2) / 3, .75f + (float)Math.Sin(((count)) + rotate * 4) / 3, 1));
                        }
                    }
                    if (isGun)
                    {
                        currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(.5f - 0, .25f - 0, .25f - 0, 1) + colorMod);
                    }

                    currentEffect.Parameters["texCoordScale"].SetValue(1);
                    currentEffect.Parameters["cameraPos"].SetValue(ship.World.Translation);

                    currentEffect.Parameters["isBasic"].SetValue(false);

                    currentEffect.Parameters["NormalMap"].SetValue(texRunesN[texID]);
                    currentEffect.Parameters["Texture"].SetValue(texRunes[texID]);

                    currentEffect.Parameters["SpecularPower"].SetValue(100);
                    currentEffect.Parameters["LightColor"].SetValue(new Vector4(1, 1f - .75f, .25f, 1));

                }

                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws a skinned model that's using Hardware Instancing.
        /// </summary>
        private void DrawModelHardwareInstancing(Model model, Matrix[] modelBones,
                                                 Matrix[] instances,
                                                 Matrix view, Matrix projection, DynamicVertexBuffer instanceVertexBuffer, Vector3 colorMod)
        {
            // Returns before any buffer, vertex binding or effect parameter is touched.
            if (instances.Length == 0)
                return;

            // If we have more instances than room in our vertex buffer,
            // grow the buffer.
            if ((instanceVertexBuffer == null) ||
                 (instances.Length > instanceVertexBuffer.VertexCount))
            {
                // The buffer only grows, never shrinks. After 50 instances and then 30, the
                // 50-slot buffer is kept and only 30 entries are written. The old buffer is
                // disposed before it is replaced.
                if (instanceVertexBuffer != null)
                    instanceVertexBuffer.Dispose();

                // Sized exactly to the current instance count. WriteOnly suits this because the
                // buffer is only filled through SetData.
                instanceVertexBuffer = new DynamicVertexBuffer(GraphicsDevice, instanceVertexDeclaration, instances.Length, BufferUsage.WriteOnly);
                // The parameter is a copy of the field: keep the new buffer for the next calls.
                this.instanceVertexBuffer = instanceVertexBuffer;
            }

            // Transfer the latest instance transform matrices into the instanceVertexBuffer.
            instanceVertexBuffer.SetData(instances, 0, instances.Length, SetDataOptions.Discard);

            // Every part of every mesh is drawn separately, each with its own vertex binding,
            // index buffer and effect.
            foreach (ModelMesh mesh in model.Meshes)
            {
                for (int i = 0; i < mesh.MeshParts.Count; i++)
                {
                    // Stream 0 carries the part's vertices with frequency 0. The instance buffer
                    // is bound with frequency 1, so it advances one matrix per instance rather
                    // than per vertex.
                    ModelMeshPart meshPart = mesh.MeshParts[i];

                    // Tell the GPU to read from both the model vertex buffer plus our instanceVertexBuffer.
                    GraphicsDevice.SetVertexBuffers(new VertexBufferBinding(meshPart.VertexBuffer, meshPart.VertexOffset, 0),
                                                    new VertexBufferBinding(instanceVertexBuffer, 0, 1));
                    // DrawInstancedPrimitives reads from this index buffer starting at
                    // meshPart.StartIndex.
                    GraphicsDevice.Indices = meshPart.IndexBuffer;

                    // Set up the instance rendering effect.
                    Effect effect = meshPart.Effect;

                    // Technique and parameters are looked up by name. In XNA a missing name
                    // returns null, and the following SetValue then throws.
                    effect.CurrentTechnique = effect.Techniques["HardwareInstancing"];
                    // modelBones must be indexed by bone index, as filled by
                    // CopyAbsoluteBoneTransformsTo, so the part's parent bone transform is found
                    // at mesh.ParentBone.Index.
                    effect.Parameters["World"].SetValue(modelBones[mesh.ParentBone.Index]);
                    effect.Parameters["index"].SetValue(0);
                    effect.Parameters["View"].SetValue(camera.View);
                    effect.Parameters["Projection"].SetValue(camera.Projection);
                    // Grey ambient of .65 is tinted by colorMod. Diffuse is set to zero, so
                    // ambient is the only light colour set here.
                    effect.Parameters["AmbientLight"].SetValue(new Vector3(.65f, .65f, .65f) + colorMod);
                    effect.Parameters["DiffuseLight"].SetValue(new Vector3(0, 0, 0));
                    effect.Parameters["LightDirection"].SetValue(Matrix.Identity.Down);

                    if (GameManager.setTex)
                    {
                        GameManager.setTex = false;
                    }

                    effect.Parameters["cameraPos"].SetValue(ship.World.Translation);

                    // Zoomed in, fog distances use a fixed 0.9 multiplier and fogMod is 1.15.
                    // Zoomed out, they use GameManager.shaderFogMod and fogMod is 4. For example,
                    // zoomed in, fogNear becomes SHADER_FOGNEAR * 0.9.
                    float moddy = GameManager.shaderFogMod;
                    if (!GameManager.cameraZoomOut)
                    {
                        effect.Parameters["fogMod"].SetValue(1.15f);
                        moddy = .9f;
                    }
                    if (GameManager.cameraZoomOut)
                    {
                        effect.Parameters["fogMod"].SetValue(4f);
                    }

                    effect.Parameters["fogNear"].SetValue(SHADER_FOGNEAR * moddy);
                    effect.Parameters["fogFar"].SetValue(SHADER_FOGFAR * moddy);

                    // Fog colour is black when zoomed in and dark red when zoomed out, matching
                    // the branches above.
                    if (!GameManager.cameraZoomOut)
                        effect.Parameters["fogColor"].SetValue(new Vector4(0, 0, 0, 1));
                    if (GameManager.cameraZoomOut)
                        effect.Parameters["fogColor"].SetValue(new Vector4(.3f, 0, 0, 1)); //dark red

                    effect.Parameters["changeColor"].SetValue(new Vector4(0, 0, 0, 0));
                    // The shader receives twice the shared rotate value.
                    effect.Parameters["rotate"].SetValue(rotate * 2);

                    // Render the mesh in all the instance locations.
                    foreach (EffectPass effectPass in effect.CurrentTechnique.Passes)
                    {
                        // Each pass is applied, then one call draws the part at every instance
                        // location. The vertex range starts at 0 because the binding already
                        // applies VertexOffset.
                        effectPass.Apply();
                        GraphicsDevice.DrawInstancedPrimitives(PrimitiveType.TriangleList,
                                                               0, 0, meshPart.NumVertices,
                                                               meshPart.StartIndex, meshPart.PrimitiveCount, instances.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the target animation that we want to blend to.
        /// </summary>
        /// <param name="targetAniIndex">Index of the target animation.</param>
        public void ChangeAnimation(int targetAniIndex)
        {
            // Records the request in both lastChangedAni and currentAniUsing before comparing. The
            // comparison is by object reference, so two indices that hold the same animation
            // object count as the same animation.
            lastChangedAni = targetAniIndex;
            currentAniUsing = targetAniIndex;
            // targetAniIndex must be a valid index into animations.
            IAvatarAnimation temp = this.animations[targetAniIndex];
            // Asking for the animation already playing only rewinds it once it has reached its
            // end. Calling this every frame while it plays therefore does not restart it.
            if (this.animations[this.aniCurrent] == temp)
            {
                if (this.animations[this.aniCurrent].CurrentPosition == this.animations[this.aniCurrent].Length)
                {
                    this.animations[this.aniCurrent].CurrentPosition = TimeSpan.Zero;
                }
            }
            else
            {
                // A different animation becomes the blend target. Both its position and the blend
                // clock restart at zero, so BlendAnimations begins the blend from the current
                // pose.
                this.aniTargetAnimation = temp;
                this.aniTarget = targetAniIndex;
                this.aniTargetAnimation.CurrentPosition = TimeSpan.Zero;
                this.blendCurrentTime = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Blends between the current animation and the target animation.
        /// </summary>  
        public void BlendAnimations(TimeSpan elapsedAnimationTime, bool loop, IAvatarAnimation currentAnimation, IAvatarAnimation targetAnimation)
        {
            // With no target, the current pose is copied straight into avatarBones. This method
            // advances only the target animation, never the current one.
            if (targetAnimation == null)
                currentAnimation.BoneTransforms.CopyTo(avatarBones, 0);
            else
            {
                // The caller's loop flag is overridden: the target loops only while the current
                // animation is Walk.
                loop = false;
                if (aniCurrent == (int)eeAnimationType.Walk)
                    loop = true;

                targetAnimation.Update(elapsedAnimationTime, loop);

                ReadOnlyCollection<Matrix> currentBones = currentAnimation.BoneTransforms;
                ReadOnlyCollection<Matrix> targetBones = targetAnimation.BoneTransforms;

                // Update the blend time.
                blendCurrentTime += elapsedAnimationTime;

                // Calculate the current blend percent.
                float normalizedBlendTime = (float)(blendCurrentTime.TotalSeconds / blendTotalTime.TotalSeconds);
                // The blend completes once elapsed blend time reaches blendTotalTime. For example,
                // with 0.25 s total and 0.1 s steps, the weight goes 0.4, 0.8, then 1.2, which is
                // clamped to 1.0. aniCurrent then takes the target's index, and this frame's pose
                // lands exactly on the target.
                if (normalizedBlendTime >= 1.0f)
                {
                    this.aniCurrent = this.aniTarget;
                    targetAnimation = null;

                    normalizedBlendTime = 1.0f;
                }

                // Blend between the current and target, putting the result into
                // our bone array
                Quaternion currentQ;
                Quaternion targetQ;
                Quaternion newBlendQ;
                Vector3 currentV;
                Vector3 targetV;
                Vector3 newBlendV;
                // For each bone, rotation is slerped as a quaternion and translation is linearly
                // interpolated, then the two are recombined. Any scale in the bone matrices is not
                // carried into the result. avatarBones must not be longer than either bone
                // collection.
                for (int i = 0; i < avatarBones.Length; i++)
                {
                    currentQ = Quaternion.CreateFromRotationMatrix(currentBones[i]);
                    targetQ = Quaternion.CreateFromRotationMatrix(targetBones[i]);
                    Quaternion.Slerp(ref currentQ, ref targetQ, normalizedBlendTime, out newBlendQ);

                    currentV = currentBones[i].Translation;
                    targetV = targetBones[i].Translation;
                    Vector3.Lerp(ref currentV, ref targetV, normalizedBlendTime, out newBlendV);

                    avatarBones[i] = Matrix.CreateFromQuaternion(newBlendQ) *
                    Matrix.CreateTranslation(newBlendV);
                }
            }
        }

        /// <summary>
        /// Handles input and changes the current animation for the avatar.
        /// </summary>
        /// <param name="gameTime"></param>
        private void HandleAvatarInput(GameTime gameTime)
        {
            // Movement branch: the left stick's X magnitude is at least .05 and the ship is in its
            // default state. Walk starts once per movement spell, guarded by walkAniPlayed. It is
            // requested once more after framesLimit moving frames, guarded by runOnceU. The idle
            // counters are cleared.
            if (Math.Abs(currentGamePadState.ThumbSticks.Left.X) >= .05f && ship.aniState == (int)eeAniState.Default)
            {
                if (!walkAniPlayed)
                {
                    ChangeAnimation((int)eeAnimationType.Walk);
                    walkAniPlayed = true;
                }

                if (framesAMoving > framesLimit && runOnceU < 1)
                {
                    walkAniPlayed = false;
                    idleAniNow = false;
                    ChangeAnimation((int)eeAnimationType.Walk);
                    runOnceU++;
                }
                idleAniNow = false;
                framesAMoving++;

                framesAIdle = 0;
                runOnceD = 0;
            }

            // Idle branch: both stick axes are within .005 and the ship is not swinging, or the
            // ship is in free fall regardless of the stick. An X magnitude between .005 and .05
            // triggers neither branch, so the current animation simply continues.
            if ((Math.Abs(currentGamePadState.ThumbSticks.Left.X) <= .005f && Math.Abs(currentGamePadState.ThumbSticks.Left.Y) <= .005f && ship.aniState != (int)eeAniState.Swing) || ship.aniState == (int)eeAniState.FreeFall)
            {
                if (!idleAniNow)
                {
                    idleAniNow = true;
                    ChangeAnimation((int)eeAnimationType.Idle2);
                }

                // After framesLimit idle frames, Idle2 is requested once more, with runOnceD
                // preventing repeats until movement resets it.
                if (framesAIdle > framesLimit && runOnceD < 1)
                {
                    walkAniPlayed = false;
                    idleAniNow = false;
                    runOnceD++;
                    ChangeAnimation((int)eeAnimationType.Idle2);
                }

                walkAniPlayed = false;
                framesAIdle++;
                framesAMoving = 0;
                runOnceU = 0;
            }

            // Pressing A outside free fall clears every flag and counter, so the next movement or
            // idle branch restarts its animation.
            if (inputManager.APressed && ship.aniState != (int)eeAniState.FreeFall)
            {
                walkAniPlayed = false;
                framesAMoving = 0;
                runOnceU = 0;
                idleAniNow = false;
                framesAIdle = 0;
                runOnceD = 0;
            }

            if (ship.aniState != (int)eeAniState.FreeFall)
            {
                ship.fallAniRunOnce = false;
            }

            // Requests animation index 7 on every free-fall frame. Because ChangeAnimation only
            // rewinds a playing animation at its end, these repeated calls do not restart it.
            if (ship.aniState == (int)eeAniState.FreeFall)
            {
                ChangeAnimation(7);
                ship.fallAniRunOnce = true;
            }

            // Swing time is counted in frames. With a swingLimit of 30, the 31st frame resets the
            // counter, returns to Default and calls RemoveBlock.
            if (ship.aniState == (int)eeAniState.Swing)
            {
                ship.swingTime++;
                if(ship.swingTime > ship.swingLimit)
                {
                        ship.swingTime= 0;
                        ship.aniState = (int)eeAniState.Default;
                        RemoveBlock();
                }
            }

            // The Jump check runs before the Default check. An X press during a jump sets Default
            // and calls RemoveBlock, and the next block then sees Default and starts a swing in
            // the same frame.
            if (inputManager.XPressed && ship.aniState == (int)eeAniState.Jump)
            {
                ship.aniState = (int)eeAniState.Default;
                RemoveBlock();
            }
            // Starting a swing clears the walk and idle bookkeeping, so the correct animation
            // restarts once the swing ends.
            if (inputManager.XPressed && ship.aniState == (int)eeAniState.Default)
            {
                ChangeAnimation((int)eeAnimationType.Swing);
                walkAniPlayed = false;
                framesAMoving = 0;
                runOnceU = 0;
                idleAniNow = false;
                framesAIdle = 0;
                runOnceD = 0;
                ship.aniState = (int)eeAniState.Swing;
            }

            // update the avatar's movement
            UpdateAvatarMovement(gameTime);
        }
    }
}
