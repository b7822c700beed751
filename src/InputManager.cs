/*
 * Holds the controller flags and left-stick repeat timers that game code reads each update, plus a
 * static screen offset. The flags are set outside InputManager, which only stores and clears them.
 * The stick timers decide whether a held direction may act again.
 */
using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    public class InputManager
    {
        public bool upPressed = false;
        public bool downPressed = false;
        public bool rightPressed = false;
        public bool leftPressed = false;

        public bool upPressedPlayer = false;
        public bool downPressedPlayer = false;
        public bool rightPressedPlayer = false;
        public bool leftPressedPlayer = false;

        public bool upPressedB = false;
        public bool downPressedB = false;
        public bool rightPressedB = false;
        public bool leftPressedB = false;

        public bool APressed = false;
        public bool BPressed = false;
        public bool XPressed = false;
        public bool YPressed = false;

        public bool RBPressed = false;
        public bool LBPressed = false;
        public bool RTDown = false;
        public bool LTDown = false;
        public bool startPressed = false;

        public float leftStickDeadZone = 0.075f;
        public float leftStickDelay = 0.25f;
        /// <summary>
        /// The timers start at 1.0, above the 0.25 delay, so the first stick move in each direction
        /// is accepted at once.
        /// </summary>
        public float leftStickUpLastMoved = 1.0f;
        public float leftStickRightLastMoved = 1.0f;
        public float leftStickDownLastMoved = 1.0f;
        public float leftStickLeftLastMoved = 1.0f;

        /// <summary>
        /// Clears every button and direction flag but leaves the stick timers alone, since
        /// ResetLeftStick restores those.
        /// </summary>
        public void Reset()
        {
            upPressed = false;
            downPressed = false;
            rightPressed = false;
            leftPressed = false;

            upPressedPlayer = false;
            downPressedPlayer = false;
            rightPressedPlayer = false;
            leftPressedPlayer = false;            

            APressed = false;
            BPressed = false;
            XPressed = false;
            YPressed = false;

            RBPressed = false;
            LBPressed = false;

            upPressedB = false;
            downPressedB = false;
            rightPressedB = false;
            leftPressedB = false;

            RTDown = false;
            LTDown = false;

            startPressed = false;
        }

        public void ResetLeftStick()
        {
            leftStickUpLastMoved = 1.0f;
            leftStickRightLastMoved = 1.0f;
            leftStickDownLastMoved = 1.0f;
            leftStickLeftLastMoved = 1.0f;

        }
        /// <summary>
        /// Advances all four timers by the same elapsed amount, and nothing in this class sets a
        /// timer back to zero after a move.
        /// </summary>
        public void UpdateLeftStickLastMoved(float gameTime)
        {
            leftStickUpLastMoved += gameTime;
            leftStickRightLastMoved += gameTime;
            leftStickDownLastMoved += gameTime;
            leftStickLeftLastMoved += gameTime;
        }
        /// <summary>
        /// The comparison is strict, so with the 0.25 delay a value of 0.25 returns false and 0.26
        /// returns true.
        /// </summary>
        public bool CompareLeftStickDelay(float lastMoved)
        {
            bool toReturn = false;
            if (lastMoved > leftStickDelay)
            {
                toReturn = true;
            }
            return toReturn;
        }
    }

    public class InputManagerStatic
    {
        //necessary in order to simulate same button press
        public static Vector2 globalStartingOffset = new Vector2(0, 0);
        public static Vector2 globalCurrentOffset = new Vector2(0, 0);
        public static float globalOffsetXReset = -1280;

        /// <summary>
        /// Adds the starting and current offsets, so (100, 0) plus (-20, 5) gives (80, 5).
        /// </summary>
        public static Vector2 GetFinalOffset()
        {
            Vector2 vecToReturn = Vector2.Zero;
            vecToReturn =  globalStartingOffset + InputManagerStatic.globalCurrentOffset;
            return vecToReturn;
        }
    }
}
