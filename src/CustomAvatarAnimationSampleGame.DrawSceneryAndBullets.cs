/*
 * For each mesh of a model, these routines set up every effect with matrices, lighting, texture
 * and fog parameters, then draw the mesh. Placement and shading branch on shared static state
 * (GameManager.currentGameState, cameraZoomOut, phaseToggle and LevelManager.currentLevel) and on
 * instance fields such as rotate, camera, ship and the texture arrays. Every effect must expose
 * the parameter names used here, because the XNA parameter indexer returns null for an unknown
 * name. The enemy-gun routine also writes the matrix it draws with into enemyManager, and its gun
 * path fills matTrueFront, so other code can read them after drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using CustomAvatarAnimation;
namespace TheNeverEndingGame
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class CustomAvatarAnimationSampleGame : Microsoft.Xna.Framework.Game
    {
		/// <summary>
		/// Draws a scenery layer. isTop chooses between two versions. In battle the top one is
		/// flipped half a turn about X and raised to y 4.0 instead of 0.5. The translation is
		/// applied before the scale, so it is scaled as well: with scale 2, (99, 4, 99) ends at
		/// (198, 8, 198).
		/// </summary>
		private void DrawNormTop(Model model, Vector3 lightPosition, float scale, Vector4 lightMod, bool isTop)
		{
			// Absolute bone transforms are rebuilt on every call and indexed by each mesh's parent
			// bone, so the array length must match the model's bone count.
			Matrix[] bones = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(bones);

			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (Effect effect in mesh.Effects)
				{
					Matrix modelWorld = bones[mesh.ParentBone.Index];

					float rotCam = 0.0f;
					float yHeight = 0.5f;
					if (isTop)
					{
						rotCam = MathHelper.Pi;
						yHeight = 4.0f;
					}

					// This test and the next are exclusive, so World is set exactly once per
					// effect.
					if (GameManager.currentGameState != GameManager.GameState.BATTLE_MODE)
						effect.Parameters["World"].SetValue(modelWorld * Matrix.CreateRotationX((0)) * Matrix.CreateRotationY(0.0f) * Matrix.CreateScale(scale));
					if (GameManager.currentGameState == GameManager.GameState.BATTLE_MODE)
					{
						effect.Parameters["World"].SetValue(modelWorld * Matrix.CreateRotationX(rotCam) * Matrix.CreateTranslation(new Vector3(99, yHeight, 99)) * Matrix.CreateRotationY(0.0f) * Matrix.CreateScale(scale));
					}


					effect.Parameters["View"].SetValue(camera.View);
					effect.Parameters["Projection"].SetValue(camera.Projection);

		
					// Outside battle the light is mirrored, the same for every effect.
					float lightSign = 1.0f;
					if (GameManager.currentGameState != GameManager.GameState.BATTLE_MODE)
						lightSign = -1.0f;
			
					effect.Parameters["LightPosition"].SetValue(lightPosition * lightSign);

					float cliffMOD = 1.0f;
					if (GameManager.currentGameState == GameManager.GameState.BATTLE_MODE)
						cliffMOD = 40f;
					// Later writes in this method replace texCoordScale. The value left at draw
					// time is cliffMOD / 2, which is 20 in battle and 0.5 otherwise.
					effect.Parameters["texCoordScale"].SetValue(cliffMOD);
					effect.Parameters["rotate"].SetValue(rotate * 5.0f);
					effect.Parameters["cameraPos"].SetValue(ship.World.Translation);


					if (isTop || !isTop)
					{
						effect.Parameters["texCoordOff"].SetValue(100);

						int zoomFactor = 1;
						if (!GameManager.cameraZoomOut)
							zoomFactor = 100;

						effect.Parameters["texCoordScale"].SetValue(5 * zoomFactor);
						effect.Parameters["isBasic"].SetValue(false);

						effect.Parameters["AmbientLightColor"].SetValue(new Vector4(-0.1f, -0.5f, -0.2f, 1.0f));
						effect.Parameters["LightColor"].SetValue(new Vector4(0.15f, 0.0f, 0.0f, 1.0f));

						// The lower layer gets no direct light and a darker ambient than the top
						// one.
						if (!isTop)
						{
							effect.Parameters["LightColor"].SetValue(new Vector4(0.0f, 0.0f, 0.0f, 1.0f));
							effect.Parameters["AmbientLightColor"].SetValue(new Vector4(-1, -0.75f, -0.75f, 1.0f));
						}

						effect.Parameters["Texture"].SetValue(cloudTex);
						effect.Parameters["NormalMap"].SetValue(texRunesN[7]);
						effect.Parameters["texCoordScale"].SetValue(cliffMOD / 2);
					
						// When zoomed out, both fog distances become 0. Otherwise they are 80% of
						// the shader constants (divided by 1.25).
						float fogToggle = 1f;
						if (GameManager.cameraZoomOut)
							fogToggle = 0.0f;

						effect.Parameters["fogNear"].SetValue((SHADER_FOGNEAR / 1.25f) * (fogToggle));
						effect.Parameters["fogFar"].SetValue(SHADER_FOGFAR / 1.25f * (fogToggle));
					}
				}
	
				// Each effect of this mesh must be fully set up before the draw, because Draw
				// renders with the values they hold at that moment.
				mesh.Draw();
			}
		}




		/// <summary>
		/// Draws a menu model stood up a quarter turn about X. Outside battle it spins about Y at 5
		/// times rotate, and isBack reverses the direction. In battle it does not spin.
		/// </summary>
		private void DrawNormMenu(Model model, Vector3 lightPosition, float scale, Vector4 lightMod, bool isBack)
		{
			Matrix[] bones = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(bones);

			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (Effect effect in mesh.Effects)
				{
					Matrix modelWorld = bones[mesh.ParentBone.Index];

					float scaleRot = 1.0f;
					if (isBack)
						scaleRot = -1.0f;

					float scaleGunRotWorld = 5.0f;
					if (GameManager.currentGameState == GameManager.GameState.BATTLE_MODE)
						scaleGunRotWorld = 1.0f;

					if (GameManager.currentGameState != GameManager.GameState.BATTLE_MODE)
						effect.Parameters["World"].SetValue(modelWorld * Matrix.CreateRotationX((MathHelper.Pi / 2)) * Matrix.CreateRotationY(rotate * scaleRot * scaleGunRotWorld) * Matrix.CreateScale(scale));
					if (GameManager.currentGameState == GameManager.GameState.BATTLE_MODE)
					{
						// The translation comes before the X rotation, so it is rotated too. Under
						// XNA's row-vector convention, (50, 0, 50) becomes (50, -50, 0) before
						// scaling.
						effect.Parameters["World"].SetValue(modelWorld * Matrix.CreateTranslation(new Vector3(50, 0, 50)) * Matrix.CreateRotationX((MathHelper.Pi / 2)) * Matrix.CreateRotationY(0.0f) * Matrix.CreateScale(scale));
					}


					effect.Parameters["View"].SetValue(camera.View);
					effect.Parameters["Projection"].SetValue(camera.Projection);


					// Outside battle the light is mirrored, the same for every effect.
					float lightSign = 1.0f;
					if (GameManager.currentGameState != GameManager.GameState.BATTLE_MODE)
						lightSign = -1.0f;
					
					effect.Parameters["LightPosition"].SetValue(lightPosition * lightSign);
					// The ambient is black, so lighting comes from the light position and the
					// shader.
					effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.0f, 0.0f, 0.0f, 1.0f));
					
					float cliffMOD = 1.0f;
					if (GameManager.currentGameState == GameManager.GameState.BATTLE_MODE)
						cliffMOD = 20f;
					// Texture coordinates repeat 20 times in battle and once otherwise.
					effect.Parameters["texCoordScale"].SetValue(cliffMOD);
					effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
					effect.Parameters["fogFar"].SetValue(1000);
					effect.Parameters["rotate"].SetValue(rotate);
					effect.Parameters["isBasic"].SetValue(false);
					effect.Parameters["Texture"].SetValue(texRunes[5]);
	
				}

				mesh.Draw();

			}


		}
		
		/// <summary>
		/// Places the model with the caller's world matrix instead of the bone transforms, and
		/// tints its ambient by colorMod. The order of the matrices decides how the model moves.
		/// Outside battle, world comes first and the spin after it, so the model circles the
		/// origin. In battle, scale and rotation come before world, so it turns in place.
		/// </summary>
		private void DrawNormTreasure(Model model, Matrix world, Vector3 lightPosition, float scale, Vector4 colorMod, bool isBack, int count)
		{
			Matrix[] bones = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(bones);

			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (Effect effect in mesh.Effects)
				{
					float scaleRot = 1.0f;
					if (isBack)
						scaleRot = -1.0f;

					float scaleGunRotWorld = 5.0f;
					if (GameManager.currentGameState == GameManager.GameState.BATTLE_MODE)
						scaleGunRotWorld = 1.0f;

					if (GameManager.currentGameState != GameManager.GameState.BATTLE_MODE)
						effect.Parameters["World"].SetValue(world * Matrix.CreateRotationX((MathHelper.Pi / 2)) * Matrix.CreateRotationY(rotate * scaleRot * scaleGunRotWorld) * Matrix.CreateScale(scale));
					if (GameManager.currentGameState == GameManager.GameState.BATTLE_MODE)
					{
						
						// count is an int used as radians for a fixed tumble, so each count gives
						// its own orientation. Count 1 is about 57.3° about both X and Y.
						effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateRotationX(count)  * Matrix.CreateRotationY(count) * world);
					}


					effect.Parameters["View"].SetValue(camera.View);
					effect.Parameters["Projection"].SetValue(camera.Projection);


					// Outside battle the light is mirrored, the same for every effect.
					float lightSign = 1.0f;
					if (GameManager.currentGameState != GameManager.GameState.BATTLE_MODE)
						lightSign = -1.0f;

					effect.Parameters["LightPosition"].SetValue(lightPosition * lightSign);
					effect.Parameters["LightColor"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
					// colorMod is added to a dark base. A colorMod of (0.75, 0.5, 0.5, 0) gives an
					// ambient of (0, 0, 0, 1).
					effect.Parameters["AmbientLightColor"].SetValue(new Vector4(-0.75f, -0.5f, -0.5f, 1.0f) + colorMod);
					
					float cliffMOD = 1.0f;
					if (GameManager.currentGameState == GameManager.GameState.BATTLE_MODE)
						cliffMOD = 0.1f;
					effect.Parameters["texCoordScale"].SetValue(cliffMOD);
					effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
					effect.Parameters["fogFar"].SetValue(1000);
					effect.Parameters["rotate"].SetValue(rotate);
					effect.Parameters["isBasic"].SetValue(false);
					effect.Parameters["Texture"].SetValue(texRunes[5]);
					effect.Parameters["fogMod"].SetValue(1.2f);

					// Zooming out moves both fog distances ten times farther. These writes replace
					// the fogFar of 1000 set above.
					float fogToggle = 1f;
					if (GameManager.cameraZoomOut)
						fogToggle = 10.0f;

					effect.Parameters["fogNear"].SetValue(SHADER_FOGNEAR * fogToggle);
					effect.Parameters["fogFar"].SetValue(SHADER_FOGFAR * fogToggle);


				}

				mesh.Draw();

			}

		}

		/// <summary>
		/// The simplest variant. It does not depend on game state. The model is laid a quarter turn
		/// back about X and spins about Y with rotate, and isBack2 doubles the spin rate.
		/// </summary>
		private void DrawNorm(Model model, Vector3 lightPosition, float scale, Vector4 lightMod, bool isBack2)
		{
			Matrix[] bones = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(bones);

			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (Effect effect in mesh.Effects)
				{
					Matrix modelWorld = bones[mesh.ParentBone.Index];

					float scaleRot = 1.0f;
					if (isBack2)
						scaleRot = 2;

					effect.Parameters["World"].SetValue(modelWorld * Matrix.CreateRotationX((-MathHelper.Pi / 2)) * Matrix.CreateRotationY(rotate * scaleRot) * Matrix.CreateScale(scale));
					effect.Parameters["View"].SetValue(camera.View);
					effect.Parameters["Projection"].SetValue(camera.Projection);
					effect.Parameters["LightPosition"].SetValue(lightPosition);
					// Ambient is the shared ambient colour darkened by
					// 1.5 on the RGB channels only, with lightMod
					// added. The alpha channel is changed only by lightMod.
					effect.Parameters["AmbientLightColor"].SetValue(ambientLightColor - new Vector4(1.5f, 1.5f, 1.5f, 0.0f) + lightMod);
					// The texture repeat is fixed at 20 for every state.
					effect.Parameters["texCoordScale"].SetValue(20);


				}

				mesh.Draw();

			}
		}

		/// <summary>
		/// Draws either an enemy or the player's gun. Enemies bob vertically with yScale plus
		/// yOffset, and their final matrix is stored for other code to use. The gun follows the
		/// camera.
		/// </summary>
		private void DrawNormEGunsCross(Model model, Vector3 lightPosition, float scale, Matrix world, float yOffset, int countG, int count, bool isGun, bool isFront)
		{
			Matrix[] bones = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(bones);

			float height = 1.0f;
			// yScale adds two sine waves, one along the world X position and one along the world Z
			// position. Both scroll with rotate. Each term is bounded by height × scaleYUni × its
			// own axis factor. It is computed once, before the loop, and before the gun path
			// overwrites world.Translation.
			float yScale = ((float)Math.Sin((world.Translation.X / FormulasForDrawing.curveInc) + (rotate * FormulasForDrawing.rotateScale))) * height * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniX + ((float)Math.Sin((world.Translation.Z / FormulasForDrawing.curveInc) + (rotate * FormulasForDrawing.rotateScale))) * height * FormulasForDrawing.scaleYUni * FormulasForDrawing.scaleYUniZ;

			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (Effect effect in mesh.Effects)
				{

					if (isGun)
					{
						
						// For the gun, the caller's translation is replaced by the camera
						// position, so only the rotation part of world matters. The scale comes
						// first, so it leaves that position as it is, and the offset below then
						// places the gun relative to the viewer.
						world.Translation = camera.Position;
						// world is a copy passed by value, and every effect sets its translation
						// to camera.Position again, so repeated passes give the same matrix. The
						// gun is drawn 16 units forward of the camera, but matTrueFront uses 2
						// units forward, so it lies 14 units behind along the view direction.
						effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * world
							* Matrix.CreateTranslation((world.Forward * 16) + (world.Right * 1) + (world.Down * 0.6f)));
						matTrueFront = (Matrix.CreateScale(scale) * world
							* Matrix.CreateTranslation((world.Forward * 2) + (world.Right * 1) + (world.Down * 0.6f)));
					}

					if (!isGun)
					{
						effect.Parameters["World"].SetValue(world * (Matrix.CreateScale(scale)) * Matrix.CreateTranslation(new Vector3(0, (yScale + yOffset ), 0)));
						// countG and count must be valid indices into enemyGroups and
						// matDrawFinal. The stored matrix is the same one the enemy was drawn
						// with.
						enemyManager.enemyGroups[countG].matDrawFinal[count] = world * (Matrix.CreateScale(scale)) * Matrix.CreateTranslation(new Vector3(0, (yScale + yOffset), 0));
					}

					effect.Parameters["View"].SetValue(camera.View);
					effect.Parameters["Projection"].SetValue(camera.Projection);

					effect.Parameters["LightPosition"].SetValue(lightPosition);

					if (!isGun)
					{
						if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
						{
							// phaseToggle chooses the palette. One is dim, with each channel
							// swinging ±0.125 around (0.5, 0.3, 0.5). The other is bright,
							// swinging about ±0.33 around 0.75. The channels cycle at 1, 2 and 4
							// times rotate, and count offsets the phase so neighbouring enemies
							// differ.
							if (GameManager.phaseToggle)
								effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)Math.Sin(count + rotate) / 8, 0.3f + (float)Math.Sin(count + 2 * rotate) / 8, 0.5f + (float)Math.Sin(count + 4 * rotate) / 8, 1.0f));
							if (!GameManager.phaseToggle)
								effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3, 0.75f + (float)Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)Math.Sin(count + 4 * rotate) / 3, 1.0f));

						}

						// The title screen always uses the bright palette, whatever phaseToggle
						// says.
						if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
							effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3, 0.75f + (float)Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)Math.Sin(count + 4 * rotate) / 3, 1.0f));
					}
					if (isGun)
					{
						float zFactor = 0.0f;
						if(!isFront)
							zFactor = 2.0f;
						// The gun gets a red-heavy ambient with a negative alpha. A back gun
						// (isFront false) adds 2 to the red channel.
						effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1.25f + zFactor, -1.25f, -1.25f, -10f));
					}
					effect.Parameters["texCoordScale"].SetValue(1);
					effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
					effect.Parameters["isBasic"].SetValue(true);


					effect.Parameters["NormalMap"].SetValue(weaponTexturesN[0]);
					effect.Parameters["Texture"].SetValue(cloudTex);
					effect.Parameters["SpecularPower"].SetValue(10);
					effect.Parameters["LightColor"].SetValue(new Vector4(1.5f, -0.25f, -0.25f, -10f));
				}


				mesh.Draw();

			}


		}

		/// <summary>
		/// Draws a bullet in front of the player's gun. World is set only when isGun is true.
		/// Otherwise the effect keeps whatever World it already holds, and only the colour and fog
		/// parameters change.
		/// </summary>
		private void DrawNormEGunsBullet(Model model, Vector3 lightPosition, float scale, Matrix world, Matrix worldCompare, float yOffset, int countB, int count, bool isGun, bool isFront, float forwardFactor)
		{
			Matrix[] bones = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(bones);

			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (Effect effect in mesh.Effects)
				{

					if (isGun)
					{
						float zRot = 0.0f;

						zRot = rotate * 20;

						// Reading left to right: scale, a half-turn flip about X, a spin about Z
						// at 20 times rotate, then world, then an offset along world's own axes.
						// The offset is forwardFactor ahead, 1 to the right and 0.6 down.
						effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateRotationX((MathHelper.Pi)) * Matrix.CreateRotationZ(zRot) * world * Matrix.CreateTranslation((world.Forward * forwardFactor) + (world.Right * 1) + (world.Down * 0.6f)));
						worldCompare = (world
							* Matrix.CreateScale(scale) * Matrix.CreateTranslation((world.Forward * forwardFactor) + (world.Right * 1) + (world.Down * 0.6f)));
					}

					effect.Parameters["View"].SetValue(camera.View);
					effect.Parameters["Projection"].SetValue(camera.Projection);

					effect.Parameters["LightPosition"].SetValue(lightPosition);
					// The non-gun colour choice matches DrawNormEGunsCross: a palette picked by
					// phaseToggle, or the bright one on the title screen.
					if (!isGun)
					{
						if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
						{
							if (GameManager.phaseToggle)
								effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)Math.Sin(count + rotate) / 8, 0.3f + (float)Math.Sin(count + 2 * rotate) / 8, 0.5f + (float)Math.Sin(count + 4 * rotate) / 8, 1.0f));
							if (!GameManager.phaseToggle)
								effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3, 0.75f + (float)Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)Math.Sin(count + 4 * rotate) / 3, 1.0f));
						}
					if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
							effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3, 0.75f + (float)Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)Math.Sin(count + 4 * rotate) / 3, 1.0f));

					}
					if (isGun)
					{
						float zFactor = 0.0f;
						if (!isFront)
							zFactor = 2.0f;
						effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1.25f + zFactor, -1.25f, -1.25f, -10f));
					}
					effect.Parameters["texCoordScale"].SetValue(1);
					effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
					effect.Parameters["isBasic"].SetValue(true);


					effect.Parameters["NormalMap"].SetValue(weaponTexturesN[0]);
					effect.Parameters["Texture"].SetValue(cloudTex);
					effect.Parameters["SpecularPower"].SetValue(10);
					effect.Parameters["LightColor"].SetValue(new Vector4(1.5f, -0.25f, -0.25f, -10f));
					// Fog starts and ends 200 times farther than the shader constants, so bullets
					// stay nearly unfogged at range.
					effect.Parameters["fogNear"].SetValue(SHADER_FOGNEAR * 200f);
					effect.Parameters["fogFar"].SetValue(SHADER_FOGFAR * 200f);
				}

				mesh.Draw();
			}
			

		}

		/// <summary>
		/// A variant of DrawNormEGunsBullet. There is no half-turn flip and no downward offset. The
		/// spin is 50 times rotate and stops when the camera is zoomed out.
		/// </summary>
		private void DrawNormEGunsBulletPick(Model model, Vector3 lightPosition, float scale, Matrix world, Matrix worldCompare, float yOffset, int countB, int count, bool isGun, bool isFront, float forwardFactor)
		{
			Matrix[] bones = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(bones);

			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (Effect effect in mesh.Effects)
				{

					if (isGun)
					{
						float zRot = 0.0f;
						zRot = rotate * 50;
						if (GameManager.cameraZoomOut)
							zRot = 0;

						// With zRot 0 when zoomed out, the model keeps world's orientation, offset
						// forwardFactor ahead and 1 to the right.
						effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * Matrix.CreateRotationZ(zRot) * world * Matrix.CreateTranslation((world.Forward * forwardFactor) + (world.Right * 1) + (world.Down * 0.0f)));
						worldCompare = (world
							* Matrix.CreateScale(scale) * Matrix.CreateTranslation((world.Forward * forwardFactor) + (world.Right * 1) + (world.Down * 0.6f)));
					}

					effect.Parameters["View"].SetValue(camera.View);
					effect.Parameters["Projection"].SetValue(camera.Projection);

					effect.Parameters["LightPosition"].SetValue(lightPosition);
					if (!isGun)
					{
						if (LevelManager.currentLevel != (int)LevelManager.enumLevelNames.TITLE_SCREEN)
						{
								if (GameManager.phaseToggle)
									effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f + (float)Math.Sin(count + rotate) / 8, 0.3f + (float)Math.Sin(count + 2 * rotate) / 8, 0.5f + (float)Math.Sin(count + 4 * rotate) / 8, 1.0f));
								if (!GameManager.phaseToggle)
									effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3, 0.75f + (float)Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)Math.Sin(count + 4 * rotate) / 3, 1.0f));
						}
						if (LevelManager.currentLevel == (int)LevelManager.enumLevelNames.TITLE_SCREEN)
								effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.75f + (float)Math.Sin(count + rotate) / 3, 0.75f + (float)Math.Sin(count + 2 * rotate) / 3, 0.75f + (float)Math.Sin(count + 4 * rotate) / 3, 1.0f));
			
					}
					if (isGun)
					{
						float zFactor = 0.0f;
						if (!isFront)
							zFactor = 2.0f;
						effect.Parameters["AmbientLightColor"].SetValue(new Vector4(1.25f + zFactor, -1.25f, -1.25f, -10f));
					}
					effect.Parameters["texCoordScale"].SetValue(1);
					effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
					effect.Parameters["isBasic"].SetValue(true);


					effect.Parameters["NormalMap"].SetValue(weaponTexturesN[0]);
					effect.Parameters["Texture"].SetValue(cloudTex);
					effect.Parameters["SpecularPower"].SetValue(10);
					effect.Parameters["LightColor"].SetValue(new Vector4(1.5f, -0.25f, -0.25f, -10f));
					// Fog distances are only doubled here, compared with 200 times in the plain
					// bullet routine, so this model fades much sooner.
					effect.Parameters["fogNear"].SetValue(SHADER_FOGNEAR * 2f );
					effect.Parameters["fogFar"].SetValue(SHADER_FOGFAR *2f );
				}

				mesh.Draw();
			}


		}
	}

}
