/*
 * Loads textures, models, songs, sound effects, a sprite font and avatar animations through the
 * ContentManager into the game's fields, then sets up rendering state that is set once.
 * LoadContent runs after the graphics device exists, and the SpriteBatch, the projection and the
 * camera's aspect ratio all depend on it. Arrays are filled by explicit index, so the load order
 * inside each group doesn't matter, but each array must already have enough slots. Lighting
 * parameters go into the effects of two sphere models right after those models load, and bone
 * arrays are sized only after their models have loaded.
 */
#region Using Statements
using System.Collections.Generic;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace TheNeverEndingGame
{
    public partial class CustomAvatarAnimationSampleGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// XNA calls this once the graphics device has been created; assets loaded here stay cached
        /// in Content until that content manager unloads them.
        /// </summary>
        protected override void LoadContent()
        {
            // LMBeta is reset before any asset is loaded.
            LMBeta.Reset();
            texDiagBack = Content.Load<Texture2D>("diagBack");
            // Slot n holds level file L_(n+1), so index 0 is L_01 and index 9 is L_10, and the
            // array needs at least ten slots.
            texLevels[0] = Content.Load<Texture2D>("levels/L_01");
            texLevels[1] = Content.Load<Texture2D>("levels/L_02");
            texLevels[2] = Content.Load<Texture2D>("levels/L_03");
            texLevels[3] = Content.Load<Texture2D>("levels/L_04");
            texLevels[4] = Content.Load<Texture2D>("levels/L_05");
            texLevels[5] = Content.Load<Texture2D>("levels/L_06");
            texLevels[6] = Content.Load<Texture2D>("levels/L_07");
            texLevels[7] = Content.Load<Texture2D>("levels/L_08");
            texLevels[8] = Content.Load<Texture2D>("levels/L_09");
            texLevels[9] = Content.Load<Texture2D>("levels/L_10");

            // Only slot 0 of modRunes is set here.
            modRunes[0] = Content.Load<Model>("rune");
            // Texture slots don't follow the file numbering: index 8 loads rune14 and index 15
            // loads rune20, so code that picks a rune by index gets the texture listed here, not
            // the file with that number.
            texRunes[0] = Content.Load<Texture2D>("rune1t");
            texRunes[1] = Content.Load<Texture2D>("rune2");
            texRunes[2] = Content.Load<Texture2D>("rune3");
            texRunes[3] = Content.Load<Texture2D>("rune4");
            texRunes[4] = Content.Load<Texture2D>("rune5");
            texRunes[5] = Content.Load<Texture2D>("rune6");
            texRunes[6] = Content.Load<Texture2D>("rune7");
            texRunes[7] = Content.Load<Texture2D>("rune8");
            texRunes[8] = Content.Load<Texture2D>("rune14");
            texRunes[9] = Content.Load<Texture2D>("rune15");
            texRunes[10] = Content.Load<Texture2D>("rune12");
            texRunes[11] = Content.Load<Texture2D>("rune11");
            texRunes[12] = Content.Load<Texture2D>("rune9");
            texRunes[13] = Content.Load<Texture2D>("rune10");
            texRunes[14] = Content.Load<Texture2D>("rune13");
            texRunes[15] = Content.Load<Texture2D>("rune20");
            texRunes[16] = Content.Load<Texture2D>("rune16");
            texRunes[17] = Content.Load<Texture2D>("rune17");
            texRunes[18] = Content.Load<Texture2D>("rune18");
            texRunes[19] = Content.Load<Texture2D>("rune19");

            // texRunesN mirrors texRunes slot for slot, each file having the same name plus an n
            // suffix; changing the mapping in one array without the other pairs a texture with the
            // wrong companion.
            texRunesN[0] = Content.Load<Texture2D>("rune1tn");
            texRunesN[1] = Content.Load<Texture2D>("rune2n");
            texRunesN[2] = Content.Load<Texture2D>("rune3n");
            texRunesN[3] = Content.Load<Texture2D>("rune4n");
            texRunesN[4] = Content.Load<Texture2D>("rune5n");
            texRunesN[5] = Content.Load<Texture2D>("rune6n");
            texRunesN[6] = Content.Load<Texture2D>("rune7n");
            texRunesN[7] = Content.Load<Texture2D>("rune8n");
            texRunesN[8] = Content.Load<Texture2D>("rune14n");
            texRunesN[9] = Content.Load<Texture2D>("rune15n");
            texRunesN[10] = Content.Load<Texture2D>("rune12n");
            texRunesN[11] = Content.Load<Texture2D>("rune11n");
            texRunesN[12] = Content.Load<Texture2D>("rune9n");
            texRunesN[13] = Content.Load<Texture2D>("rune10n");
            texRunesN[14] = Content.Load<Texture2D>("rune13n");
            texRunesN[15] = Content.Load<Texture2D>("rune20n");
            texRunesN[16] = Content.Load<Texture2D>("rune16n");
            texRunesN[17] = Content.Load<Texture2D>("rune17n");
            texRunesN[18] = Content.Load<Texture2D>("rune18n");
            texRunesN[19] = Content.Load<Texture2D>("rune19n");

            // These load out of order, but each one goes to its own named slot, so index 0 is
            // shotVamp and index 3 is shotWouding.
            texShots[2] = Content.Load<Texture2D>("shotSavage");
            texShots[1] = Content.Load<Texture2D>("shotStasis");
            texShots[0] = Content.Load<Texture2D>("shotVamp");
            texShots[3] = Content.Load<Texture2D>("shotWouding");

            modKey = Content.Load<Model>("treasure");
            modSoulBecon = Content.Load<Model>("soulBecon");

            texUIBlue = Content.Load<Texture2D>("uiBlue");
            texUIRed = Content.Load<Texture2D>("uiRed");

            //arrow
            modArrow = Content.Load<Model>("arrow");
            modBullet = Content.Load<Model>("bullet");

            modCrossHair = Content.Load<Model>("crossHair");

            weaponTextures[0] = Content.Load<Texture2D>("weapons/wep_cammo");
            weaponTextures[1] = Content.Load<Texture2D>("clouds2");
            weaponTextures[2] = Content.Load<Texture2D>("scatter");

            // The N array pairs by name differently: its slot 1 is scatterN, which matches scatter
            // in slot 2 of weaponTextures.
            weaponTexturesN[0] = Content.Load<Texture2D>("weapons/wep_cammo_n");
            weaponTexturesN[1] = Content.Load<Texture2D>("scatterN");

            cameraFPS = new FirstPersonCamera(this);
            // Random.Next(1, 1000) returns an integer from 1 to 999, because the upper bound is
            // exclusive.
            ranCoordFloat = ranCoord.Next(1, 1000);

            texHow2Play = Content.Load<Texture2D>("how2play");
            texHow2Play2 = Content.Load<Texture2D>("how2play2");
            texOuch =  Content.Load<Texture2D>("ouch");

            //bloom effect :|
            bloom.Settings = BloomSettings.PresetSettings[1];

            // Songs are addressed by casting eeSongs members to int. game1 and game2 name the same
            // asset, and ContentManager caches by asset name, so both slots get the same Song
            // object.
            songs[(int)eeSongs.menu] = Content.Load<Song>(@"audio/zM");//intro
            songs[(int)eeSongs.game1] = Content.Load<Song>(@"audio/MS");
            songs[(int)eeSongs.game2] = Content.Load<Song>(@"audio/MS");

            // Each sound goes to an explicit index, so the load order here (17 before 15, for
            // example) has no effect.
            sounds[5] = Content.Load<SoundEffect>(@"audio/gem");
            sounds[1] = Content.Load<SoundEffect>(@"audio/enemyBite");
            sounds[2] = Content.Load<SoundEffect>(@"audio/enemyHit");
            sounds[3] = Content.Load<SoundEffect>(@"audio/enemyHit2");
            sounds[4] = Content.Load<SoundEffect>(@"audio/enemyHit3");
            sounds[6] = Content.Load<SoundEffect>(@"audio/shot");
            sounds[7] = Content.Load<SoundEffect>(@"audio/shot2");
            sounds[8] = Content.Load<SoundEffect>(@"audio/pick");
            sounds[9] = Content.Load<SoundEffect>(@"audio/footStep");
            sounds[10] = Content.Load<SoundEffect>(@"audio/footStep2");
            sounds[11] = Content.Load<SoundEffect>(@"audio/hit");
            sounds[12] = Content.Load<SoundEffect>(@"audio/enemyDied");
            sounds[13] = Content.Load<SoundEffect>(@"audio/xx3");
            sounds[14] = Content.Load<SoundEffect>(@"audio/Menu_UD");
            sounds[17] = Content.Load<SoundEffect>(@"audio/sfx_land2");
            sounds[15] = Content.Load<SoundEffect>(@"audio/reload");
            sounds[16] = Content.Load<SoundEffect>(@"audio/swapguns");

            //AMBIENT OCCLUSION
           sinCover = Content.Load<Texture2D>("srcover");

            cloudTex = Content.Load<Texture2D>("clouds");
            normModel = Content.Load<Model>("sphn");
            spheres = Content.Load<Model>("sphnE2n");
            modPlane = Content.Load<Model>("plane");

            enemyModels[0] = Content.Load<Model>("e_skull");

            gemModel = Content.Load<Model>("pick");
            // Sized to the gem model's bone count once that model has loaded; it is only allocated
            // here, not filled.
            gemBones = new Matrix[gemModel.Bones.Count];

            gunModels[0] = Content.Load<Model>("pick");
            gunModels[1] = Content.Load<Model>("scatterGun");

            texDim = Content.Load<Texture2D>("dim");
            // Set the lighting on all loaded effects
            //Here I set the effects for the loaded models
            foreach (ModelMesh mesh in normModel.Meshes)
            {
                // Every effect on every mesh of normModel gets the same lighting, and the lookups
                // by name assume that each effect declares these parameters.
                foreach (Effect currentEffect in mesh.Effects)
                {
                    currentEffect.Parameters["LightColor"].SetValue(lightColor);
                    // The ambient value is ambientLightColor with 1.5 taken off red, green and
                    // blue while alpha is kept, so (2, 2, 2, 1) would become (0.5, 0.5, 0.5, 1).
                    currentEffect.Parameters["AmbientLightColor"].SetValue(ambientLightColor - new Vector4(1.5f, 1.5f, 1.5f, 0f));
                    currentEffect.Parameters["Shininess"].SetValue(shininess);
                    currentEffect.Parameters["SpecularPower"].SetValue(100000000);
                    // Loading cubemapg2 inside the loop returns the cached TextureCube after the
                    // first call, so every effect shares one cube map.
                    currentEffect.Parameters["EnvMap"].SetValue(Content.Load<TextureCube>("cubemapg2"));
                }
                
            }

            // spheres gets exactly the same settings as normModel above, so the two blocks have to
            // be edited together to keep them alike.
            foreach (ModelMesh mesh in spheres.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    currentEffect.Parameters["LightColor"].SetValue(lightColor);
                    currentEffect.Parameters["AmbientLightColor"].SetValue(ambientLightColor - new Vector4(1.5f, 1.5f, 1.5f, 0f));
                    currentEffect.Parameters["Shininess"].SetValue(shininess);
                    currentEffect.Parameters["SpecularPower"].SetValue(100000000);
                    currentEffect.Parameters["EnvMap"].SetValue(Content.Load<TextureCube>("cubemapg2"));
                }
            }

            instancedModel[0] = Content.Load<Model>("aaa_00");
            instancedModel[1] = Content.Load<Model>("aaa_01");
            instancedModel[2] = Content.Load<Model>("aaa_02");
            instancedModel[3] = Content.Load<Model>("aaa_03");
            instancedModel[4] = Content.Load<Model>("aaa_04");
            // The bone array is sized from aaa_00 and filled with that model's absolute transforms
            // only; the other four instanced models are not read for bones here.
            instancedModelBones = new Matrix[instancedModel[0].Bones.Count];

            //Give the array values
            instancedModel[0].CopyAbsoluteBoneTransformsTo(instancedModelBones);

            // This needs the graphics device, which exists by the time LoadContent runs.
            spriteBatch = new SpriteBatch(base.GraphicsDevice);
            spriteFountN = Content.Load<SpriteFont>("spriteFont1");

            //Load the Animations
            animations = new IAvatarAnimation[9];
            // Slots 0 to 3 hold built-in presets made by casting i to AvatarAnimationPreset, so
            // they are that enum's first four values.
            for (int i = 0; i < 4; i++)
            {
                animations[i] = new AvatarAnimation((AvatarAnimationPreset)i);
            }

            //This is to load the CustomAvatarAnimation bit 
            CustomAvatarAnimationData gestureAnimationData;
            // Each custom animation becomes a CustomAvatarAnimationPlayer built from its name,
            // length, keyframes and expression keyframes; gestureAnimationData only holds each
            // loaded asset until its player is constructed.
            gestureAnimationData = Content.Load<CustomAvatarAnimationData>("run");
            animations[4] = new CustomAvatarAnimationPlayer(gestureAnimationData.Name, gestureAnimationData.Length, gestureAnimationData.Keyframes, gestureAnimationData.ExpressionKeyframes);
            gestureAnimationData = Content.Load<CustomAvatarAnimationData>("Jump");
            animations[5] = new CustomAvatarAnimationPlayer(gestureAnimationData.Name, gestureAnimationData.Length, gestureAnimationData.Keyframes, gestureAnimationData.ExpressionKeyframes);
            gestureAnimationData = Content.Load<CustomAvatarAnimationData>("swingHammer");
            animations[6] = new CustomAvatarAnimationPlayer(gestureAnimationData.Name, gestureAnimationData.Length, gestureAnimationData.Keyframes, gestureAnimationData.ExpressionKeyframes);
            gestureAnimationData = Content.Load<CustomAvatarAnimationData>("Faint");
            animations[7] = new CustomAvatarAnimationPlayer(gestureAnimationData.Name, gestureAnimationData.Length, gestureAnimationData.Keyframes, gestureAnimationData.ExpressionKeyframes);
            // Slots 7 and 8 both come from Faint, so the cache hands back the same data object,
            // yet each slot still gets its own new player.
            gestureAnimationData = Content.Load<CustomAvatarAnimationData>("Faint");
            animations[8] = new CustomAvatarAnimationPlayer(gestureAnimationData.Name, gestureAnimationData.Length, gestureAnimationData.Keyframes, gestureAnimationData.ExpressionKeyframes);


            groundModel = Content.Load<Model>("sph");

            aniCurrent = 0;
            // The vertical field of view is FOVBASE degrees converted to radians, and anything
            // nearer than CAMERA_ZNEAR or beyond 2500 units is clipped.
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(FOVBASE), GraphicsDevice.Viewport.AspectRatio, CAMERA_ZNEAR, 2500f);

            world = Matrix.Identity;

            // The cast to float avoids integer division: a 1280 by 720 viewport gives 1.777...,
            // where int division would give 1.
            camera.AspectRatio = (float)graphics.GraphicsDevice.Viewport.Width / (float)graphics.GraphicsDevice.Viewport.Height;

           
            modBoss = Content.Load<Model>("skullB");

            // The capacity argument leaves Count at 0, so the loop adds BoneCount identity
            // matrices to make every bone index valid for reading or replacing.
            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                bonesWorldSpace.Add(Matrix.Identity);

            // All three slots hold the same cached sphnE2 model, so effect settings changed
            // through one slot apply to all three.
            treasureModels[0] = Content.Load<Model>("sphnE2");
            treasureModels[1] = Content.Load<Model>("sphnE2");
            treasureModels[2] = Content.Load<Model>("sphnE2");
            
        }
    }
}
