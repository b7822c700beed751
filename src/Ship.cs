/*
 * Moves the player each frame from gamepad, keyboard and mouse input against the collision flags
 * of a LevelGrid. Update keeps two frames: a view frame (Direction, Up, Right), which may pitch
 * and yaw, and a movement frame (moveDirection, moveUp, moveRight), which only yaws. Sideways
 * input and a per-frame vertical speed, vertFactor, are built along the movement frame, then
 * clipped by the grid's side flags. Touching the floor side ends a fall, can start a jump and may
 * apply fall damage through GameManager. Finally the position is committed and the rendered world
 * matrix is built from the view frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TheNeverEndingGame
{
    public class Ship
    {



        // Ship constants:
        const float MinimumAltitude = 0.0f;
        const float RotationRate = 2.0f;
        const float Mass = 1.0f;
        /// <summary>
        /// Thrust, mass and drag feed only the Velocity field. Each Update applies 0.97 drag once
        /// per frame.
        /// </summary>
        const float ThrustForce = 24000.0f * (1f);
        const float DragFactor = .97f;
        GraphicsDevice graphicsDevice;
        // Data for this object:
        public Vector3 Position;
        public Vector3 Direction;
        public Vector3 Up;
        Vector3 right;
        public Vector3 Right { get { return right; } }
        public Vector3 Velocity;

        // This matrix gets rendered:
        public Matrix world;
        public Matrix World { get { return world; } }

        public int aniState = (int)eeAniState.Default;
        public bool jumpActive = false;

        /// <summary>
        /// Counts Update calls since the player last touched the floor side. Passing freeFallLimit
        /// switches the airborne animation to FreeFall, and passing freeFallLimitHurt makes the
        /// next landing cost life.
        /// </summary>
        public int freeFallTime = 0;
        public int freeFallLimit = 100;
        public int freeFallLimitHurt = 100;

        public int swingTime = 0;
        public int swingLimit = 30;


        public bool fallAniRunOnce = false;

        // External stuff

        public Matrix moveMatix = Matrix.Identity;
        public Vector3 moveDirection = Vector3.Forward;
        public Vector3 moveUp = Vector3.Up;
        public Vector3 moveRight = Vector3.Right;



        public float rotLimitY = 1f;
        public Vector2 totalRotationAmount = Vector2.Zero;

        public Vector2 defaultRot = new Vector2(45, 0);
        public int runOnceRot = 0;

        public Vector3 translate = Vector3.Zero;

        public Vector3 startingOffset = Vector3.Zero;

        public float playerHeight = 2f;


        /// <summary>
        /// Vertical speed added along the movement forward axis each frame. Gravity subtracts
        /// 0.0125 per frame down to the -0.55 cap, so from rest it reaches the cap after 44 frames,
        /// and from a 0.45 jump after 80.
        /// </summary>
        float vertFactor = 0f;
        float gravity = .0125f;

        float terminalVelocity = .55f;

        float jumpIni = .45f;

        public int frameOverX = 0;

        /// <summary>
        /// Both states start from player one. Update shifts the current state into the previous one
        /// before reading the pad of the player index it is given.
        /// </summary>
        GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);
        GamePadState gamePadStatePrev = GamePad.GetState(PlayerIndex.One);


        public Ship(GraphicsDevice device)
        {
            graphicsDevice = device;
            Reset();
        }
        public Ship()
        {
            Reset();
        }
        /// <summary>
        /// Clears only the view frame, velocity, position and accumulated rotation. The movement
        /// frame, vertFactor and runOnceRot survive, so setting runOnceRot to 0 is what triggers a
        /// full respawn on the next Update.
        /// </summary>
        public void Reset()
        {
            Position = new Vector3(0f, 0f, 0f);
            Direction = Vector3.Forward;
            Up = Vector3.Up;
            right = Vector3.Right;
            Velocity = Vector3.Zero;
            totalRotationAmount = Vector2.Zero;
        }

        public void Update(GameTime gameTime, PlayerIndex currentPlayerIndex, LevelGrid levelGrid, Color[] colorData, InputManager inputManager)
        {
            // Determine dT (time passed since last update):
            KeyboardState keyboardState = Keyboard.GetState();

            gamePadStatePrev = gamePadState;
            gamePadState = GamePad.GetState(currentPlayerIndex);

            MouseState mState = Mouse.GetState();
            float dT = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Turn left or right:
            Vector2 rotationAmount = Vector2.Zero;

            // rotate quicker

            float extraRot = 1.25f;

            // frameOverX counts consecutive frames with the right stick pushed fully sideways.
            // Past 10 frames, extraRot drops by 0.01 per frame. The count is clamped to 50 after
            // extraRot is computed, so a held stick settles at 1.25 - 0.41 = 0.84.
            if (Math.Abs(gamePadState.ThumbSticks.Right.X) > .999f)
            {
                frameOverX++;

                if (frameOverX > 10)
                    extraRot = 1.25f - ((frameOverX - 10) * .01f);

                if (frameOverX > 50)
                    frameOverX = 50;
            }
            else
            {
                frameOverX = 0;
            }

            // While in the Default state with the left stick moved sideways and a floor-side flag
            // set, sound 9 is queued again on every such frame.
            if (Math.Abs(gamePadState.ThumbSticks.Left.X) > .1f && aniState == (int)eeAniState.Default)
            {
                if (levelGrid.colZP || levelGrid.colXMZP || levelGrid.colXPZP)
                {
                    SoundManager.AddSound(9);
                }
            }

            // Respawn block: restores the view and movement frames, places the player at
            // startingOffset and zeroes vertical speed. It then sets runOnceRot to 1 so it runs
            // once per respawn.
            if (runOnceRot == 0)
            {
                Reset();

                moveMatix = Matrix.Identity;
                moveDirection = Vector3.Forward;
                moveUp = Vector3.Up;
                moveRight = Vector3.Right;

                rotationAmount = defaultRot;

                if (LMBeta.currentLevel == 2 || LMBeta.currentLevel == 7 || LMBeta.currentLevel == 8 || LMBeta.currentLevel == 9)
                    rotationAmount = Vector2.Zero;



                rotationAmount = Vector2.Zero;



                Position = startingOffset;

                totalRotationAmount = Vector2.Zero;

                // Do this once
                runOnceRot = 1;
                vertFactor = 0f;
            }


            // Turns the per-frame rotation input into radians for this frame using RotationRate
            // and the elapsed seconds.
            rotationAmount = rotationAmount * RotationRate * dT;

            // GlobalValues.shipPitch receives the pitch total from before this frame's rotation is
            // added.
            GlobalValues.shipPitch = totalRotationAmount.Y;

            if (Up.Y < 0f)
            {
            }


            // Stops further pitch in the direction that is past the ±rotLimitY limit. The total
            // can still overshoot by one frame's amount before the stop applies.
            if (totalRotationAmount.Y > rotLimitY)
            {
                if (rotationAmount.Y > 0f)
                    rotationAmount.Y = 0f;
            }
            if (totalRotationAmount.Y < -rotLimitY)
            {
                if (rotationAmount.Y < 0f)
                    rotationAmount.Y = 0f;
            }

            totalRotationAmount += rotationAmount;

            // Pitches about the current right axis and yaws about world Y, then renormalises.
            Matrix roteMatrix = Matrix.CreateFromAxisAngle(Right, rotationAmount.Y) * Matrix.CreateRotationY(-rotationAmount.X);
            Direction = Vector3.TransformNormal(Direction, roteMatrix);
            Up = Vector3.TransformNormal(Up, roteMatrix);

            // Make sure the direction and up is in unit length
            Direction.Normalize();
            Up.Normalize();


            // Uses the freshly computed right through the Right property, so Direction, Up and
            // Right end up mutually perpendicular.
            right = Vector3.Cross(Direction, Up);// Right steering 90 degrees clock wise turnning 
            Up = Vector3.Cross(Right, Direction);// the up axis is always the cross product of the right axis and direction axis








            // Movement orientation
            Matrix moveroteMatrix = Matrix.CreateFromAxisAngle(Right, 0) * Matrix.CreateRotationY(-rotationAmount.X);
            moveDirection = Vector3.TransformNormal(moveDirection, moveroteMatrix);

            // Make sure the direction and up is in unit length
            moveDirection.Normalize();
            moveUp.Normalize();


            moveRight = Vector3.Cross(moveDirection, moveUp);// Right steering 90 degrees clock wise turnning 
            moveUp = Vector3.Cross(moveRight, moveDirection);// the up axis is always the cross product of the right axis and direction axis






            // Transformation matrix
            moveMatix = Matrix.Identity;

            moveMatix.Forward = moveDirection;
            moveMatix.Up = moveUp;
            moveMatix.Right = moveRight;
            moveMatix.Translation = Position;


            // Translation

            translate = Vector3.Zero;


            // Gravity here is per frame, not scaled by dT, so fall speed depends on the frame
            // rate.
            vertFactor += -gravity;


            if (vertFactor < -terminalVelocity)
            {
                vertFactor = -terminalVelocity;
            }


            // Sideways input moves up to 0.2 units per frame along the movement right axis.
            translate += moveMatix.Right * gamePadState.ThumbSticks.Left.X * .2f;

            if (aniState == (int)eeAniState.Swing)
                translate.X = 0f;

            // While moveDirection is Vector3.Forward (0, 0, -1), a negative vertFactor moves the
            // position toward +Z. That is the side the ZP flags treat as floor.
            translate += moveMatix.Forward * vertFactor;


            freeFallTime++;

            // A jump needs A released on the previous frame's state. Holding A through a landing
            // therefore does not start another jump, because jumpActive is cleared while airborne.
            if (gamePadStatePrev.Buttons.A == ButtonState.Released)
                jumpActive = true;




            // When colCenter is set, every side check below is skipped and the full translation is
            // applied.
            if (!levelGrid.colCenter)
            {

                if (levelGrid.colXP || levelGrid.colXPZM || levelGrid.colXPZP)
                {
                    if (translate.X >= 0f)
                        translate.X = 0f;
                }
                if (levelGrid.colXM || levelGrid.colXMZM || levelGrid.colXMZP)
                {
                    if (translate.X <= 0f)
                        translate.X = 0f;
                }


                // Floor contact: blocks motion into +Z, stops the fall and may start a jump. It
                // applies fall damage if the fall was long, resets the fall counter and returns to
                // Default unless swinging.
                if (levelGrid.colZP || levelGrid.colXMZP || levelGrid.colXPZP)
                {

                    if (translate.Z >= 0f)
                        translate.Z = 0f;

                    vertFactor = 0f;

                    if (gamePadState.Buttons.A == ButtonState.Pressed && jumpActive)
                    {
                        vertFactor = jumpIni;
                    }

                    if (freeFallTime > freeFallLimitHurt)
                    {
                        // Example: a landing after 150 frames with KneePads level 0 subtracts 150
                        // / 5 = 30. Each KneePads level adds 3 to the divisor.
                        GameManager.playerLife -= (freeFallTime / (5 + (3 * JALRIFEN.upgradeLevels[(int)eeJALRIFEN.KneePads])));

                        GameManager.ouchMod = .7f;
                        GameManager.playerFramesSinceLastHit = 0;
                        SoundManager.AddSound(17);
                        GameManager.CheckAlive();
                    }

                    freeFallTime = 0;

                    if (aniState != (int)eeAniState.Swing)
                        aniState = (int)eeAniState.Default;
                }

                if (!levelGrid.colZP && !levelGrid.colXMZP && !levelGrid.colXPZP)
                    jumpActive = false;


                // Ceiling contact blocks motion into -Z and subtracts ten more gravity steps
                // (0.125) from vertFactor, cutting an upward jump short.
                if (levelGrid.colZM || levelGrid.colXMZM || levelGrid.colXPZM)
                {

                    if (translate.Z <= 0f)
                        translate.Z = 0f;

                    vertFactor += -gravity * 10;

                }


                // Without floor contact the state becomes Jump, and past freeFallLimit frames it
                // becomes FreeFall. This overrides Swing as well.
                if (!levelGrid.colZP && !levelGrid.colXMZP && !levelGrid.colXPZP)
                {
                    aniState = (int)eeAniState.Jump;
                }

                if (!levelGrid.colZP && !levelGrid.colXMZP && !levelGrid.colXPZP)
                {
                    if (freeFallTime > freeFallLimit)
                        aniState = (int)eeAniState.FreeFall;
                }


            }

            // Position changes only here, after the side checks have clipped translate.
            Position += translate;



            // Get how much thrust we have:
            float thrustAmount = gamePadState.Triggers.Right;
            // The right trigger gives proportional thrust, while Space or the left mouse button
            // forces full thrust of 1.
            if (keyboardState.IsKeyDown(Keys.Space) || mState.LeftButton == ButtonState.Pressed)
                thrustAmount = 1.0f;


            // Calculate total force:
            Vector3 forceFromThrust = Direction * thrustAmount * ThrustForce;
            Vector3 accel = forceFromThrust / Mass;
            Velocity += accel * dT;
            Velocity *= DragFactor;





            // When both floor corner flags are set together, the position is lifted 1.25 units
            // toward -Z in addition to this frame's movement.
            if (levelGrid.colXMZP & levelGrid.colXPZP)
            {
                Position.Z -= 1.25f;
            }



            // Put 3d vectors and a position into a matrix
            world = Matrix.Identity;
            world.Forward = Direction;
            world.Up = Up;
            world.Right = right;
            world.Translation = Position;
        }




    }
}
