/*
 * Checks ChaseCamera by projecting world points through its View and Projection and seeing where
 * they land in normalized device coordinates: first with the defaults, then with the settings the
 * game uses for its close view.
 */
using Microsoft.Xna.Framework;
using TheNeverEndingGame;
using Xunit;

public class CameraTests
{
    // Where a world point lands on screen: x and y in -1..1 at the centre, depth 0..1 if visible.
    static Vector3 OnScreen(ChaseCamera camera, Vector3 point)
    {
        // w = 1 makes the point take translation. Dividing by the clip W afterwards is the
        // perspective divide, which gives x and y in -1..1 across the screen.
        Vector4 clip = Vector4.Transform(new Vector4(point, 1), camera.View * camera.Projection);
        return new Vector3(clip.X, clip.Y, clip.Z) / clip.W;
    }

    [Fact]
    public void ChaseCameraIsUsableBeforeAnythingIsSet()
    {
        Vector3 target = OnScreen(new ChaseCamera(), Vector3.Zero);

        Assert.InRange(target.X, -0.01f, 0.01f);
        Assert.InRange(target.Y, -0.01f, 0.01f);
        Assert.InRange(target.Z, 0f, 1f);
    }

    [Fact]
    public void ChaseCameraSitsAboveTheShipAndLooksDownAtIt()
    {
        // The close view the game sets in its Game state.
        ChaseCamera camera = new ChaseCamera();
        camera.DesiredPositionOffset = new Vector3(0, 40, 1.1f);
        camera.LookAtOffset = new Vector3(0, 1, 0);
        camera.NearPlaneDistance = 0.5f;
        camera.FarPlaneDistance = 100000f;
        camera.AspectRatio = 16f / 9f;
        camera.ChasePosition = new Vector3(10, 0, -20);
        camera.ChaseDirection = Matrix.CreateRotationX(-0.075f).Forward;
        camera.Up = Matrix.CreateRotationX(-0.075f).Up;
        camera.Reset();

        // Checked to three places because the chase X of 10 should carry over unchanged: both
        // tilts turn about the X axis and the offset has no X, so only Y and Z move.
        Assert.Equal(10f, camera.Position.X, 3);
        Assert.InRange(camera.Position.Y, 39.5f, 40.5f);
        Assert.InRange(camera.Position.Z, -22.5f, -21.5f);

        Vector3 ship = OnScreen(camera, camera.ChasePosition);
        Assert.InRange(ship.X, -0.05f, 0.05f);
        Assert.InRange(ship.Y, -0.05f, 0.05f);
        Assert.InRange(ship.Z, 0f, 1f);
    }
}
