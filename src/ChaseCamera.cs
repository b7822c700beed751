using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    /// <summary>
    /// A camera that sits at an offset from a chased object, in the object's own frame, and looks
    /// at a point near it. The game places it with Reset every frame, so it never lags behind.
    /// </summary>
    public class ChaseCamera
    {
        /// <summary>
        /// The chased object's position, facing and up; the camera's offsets are in this frame.
        /// </summary>
        public Vector3 ChasePosition;
        public Vector3 ChaseDirection = Vector3.Forward;
        public Vector3 Up = Vector3.Up;

        /// <summary>
        /// Where the camera sits and where it looks, relative to the chased object.
        /// </summary>
        public Vector3 DesiredPositionOffset = new Vector3(0, 2, 2);
        public Vector3 LookAtOffset = Vector3.Zero;

        public float FieldOfView = MathHelper.ToRadians(45);
        public float AspectRatio = 4.0f / 3.0f;
        public float NearPlaneDistance = 1;
        public float FarPlaneDistance = 10000;

        public Vector3 Position { get; private set; }
        public Matrix View { get; private set; }
        public Matrix Projection { get; private set; }

        public ChaseCamera()
        {
            Reset();
        }

        /// <summary>
        /// Moves the camera straight to its place behind the chased object and recomputes View
        /// and Projection.
        /// </summary>
        public void Reset()
        {
            Matrix transform = Matrix.Identity;
            transform.Forward = ChaseDirection;
            transform.Up = Up;
            transform.Right = Vector3.Cross(Up, ChaseDirection);

            Position = ChasePosition + Vector3.TransformNormal(DesiredPositionOffset, transform);
            Vector3 lookAt = ChasePosition + Vector3.TransformNormal(LookAtOffset, transform);

            View = Matrix.CreateLookAt(Position, lookAt, Up);
            Projection = Matrix.CreatePerspectiveFieldOfView(FieldOfView, AspectRatio,
                                                             NearPlaneDistance, FarPlaneDistance);
        }
    }
}
