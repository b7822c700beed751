/*
 * Puts the game back at its starting point for a level transport. GameManager flags return to the
 * Begin state with pause and menus off, and the camera, bloom preset and projection are rebuilt
 * from default values. The ship's free-fall timer is also cleared.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace TheNeverEndingGame
{
    public partial class CustomAvatarAnimationSampleGame : Microsoft.Xna.Framework.Game
    {
        private void TransportLevelNow()
        {
            GameManager.showMSGActivateSoulBeacon = true;
            GameManager.currentGameState = GameManager.GameState.Begin;
            GameManager.isPaused = false;
            GameManager.menuVisible = false;
            // reset camera
            world = Matrix.Identity;
            cameraArc = CustomAvatarAnimationSampleGame.CameraDefaultArc;
            cameraRotation = CustomAvatarAnimationSampleGame.CameraDefaultRotation;
            cameraDistance = CustomAvatarAnimationSampleGame.CameraDefaultDistance;
            // Called only after arc, rotation and distance hold their defaults, so the camera
            // update starts from the reset values rather than the old ones.
            HandleCameraInput();
            runOnceCam = 0;
            rotate = 0f;
            bloom.Settings = BloomSettings.PresetSettings[1];
            LevelManager.currentLevel = 0;
            // The projection is rebuilt from FOVBASE and the current viewport aspect ratio, with a
            // near plane of CAMERA_ZNEAR and a far plane fixed at 2500.
            projection = Matrix.CreatePerspectiveFieldOfView(
            MathHelper.ToRadians(FOVBASE),
            GraphicsDevice.Viewport.AspectRatio,
            CAMERA_ZNEAR, 2500);
            FOVMOD = 179f;
            GameManager.showHitNow = false;
            GameManager.gamePlus = false;
            inputManager.BPressed = false;

            GameManager.menuVisible = false;
            menuManager.menuActive = false;
            menuManager.currentSubMenu = -1;


            GameManager.soulBeaconActive = false;
            GameManager.showMSGActivateSoulBeacon = true;
            ship.freeFallTime = 0;
        }

        public void SetOffFromTex(Color[] colorData)
        {
        }
    }
}
