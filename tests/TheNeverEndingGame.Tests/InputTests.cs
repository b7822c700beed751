/*
 * Checks the menu stick's repeat delay and Reset in InputManager, and the flat and full distance
 * helpers in CenterDistance.
 */
using Microsoft.Xna.Framework;
using TheNeverEndingGame;
using Xunit;

public class InputTests
{
    [Fact]
    public void MenuStickRepeatsOnlyAfterTheDelayAndResetKeepsTheTimers()
    {
        InputManager input = new InputManager();
        input.leftStickUpLastMoved = 0;
        // 0.25 s since the last move is not yet enough, but 0.01 s more, 0.26 s, passes the delay.
        // Reset must keep that 0.26.
        input.UpdateLeftStickLastMoved(0.25f);
        Assert.False(input.CompareLeftStickDelay(input.leftStickUpLastMoved));
        input.UpdateLeftStickLastMoved(0.01f);
        Assert.True(input.CompareLeftStickDelay(input.leftStickUpLastMoved));

        input.APressed = true;
        input.Reset();
        Assert.False(input.APressed);
        Assert.Equal(0.26f, input.leftStickUpLastMoved, 3);
    }

    [Fact]
    public void BeaconAndLootRangesIgnoreHeight()
    {
        // These points are 5 apart in height and 3 and 4 apart in X and Z. The XZ distance ignores
        // the 5 and gives the 3-4-5 hypotenuse, as the full distance does when heights are equal.
        Assert.Equal(5f, CenterDistance.DistanceXZ(Matrix.CreateTranslation(0, 5, 0), Matrix.CreateTranslation(3, 0, 4)), 3);
        Assert.Equal(5f, CenterDistance.Distance(Matrix.CreateTranslation(0, 0, 0), Matrix.CreateTranslation(3, 0, 4)), 3);
    }
}
