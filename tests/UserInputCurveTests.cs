/*
 * Checks the stick response curves against fixed values to three decimal places, with no game
 * fixture: the first curve keeps the sign and maps 0.5 to 0.25, while 0 and 1 stay put.
 */
using Xunit;

namespace VelsaTix.Tests
{
    public class UserInputCurveTests
    {
        [Fact]
        public void StickCurvesGiveTheValuesTheirCommentsState()
        {
            Assert.Equal(0.25f, UserInputHelpers.ProcessJoypad_Curve1Scalar(0.5f), 3);
            Assert.Equal(-0.25f, UserInputHelpers.ProcessJoypad_Curve1Scalar(-0.5f), 3);
            Assert.Equal(1.0f, UserInputHelpers.ProcessJoypad_Curve1Scalar(1.0f), 3);
            Assert.Equal(0.0f, UserInputHelpers.ProcessJoypad_Curve1Scalar(0.0f), 3);

            // The left-stick movement curve maps 0.37 to 0.05 and 0.72 to 0.32, keeping the sign.
            Assert.Equal(0.05f, UserInputHelpers.ProcessJoypad_CurveScalarLeftStickMovement(0.37f), 3);
            Assert.Equal(0.32f, UserInputHelpers.ProcessJoypad_CurveScalarLeftStickMovement(0.72f), 3);
            Assert.Equal(-0.32f, UserInputHelpers.ProcessJoypad_CurveScalarLeftStickMovement(-0.72f), 3);
            Assert.Equal(1.0f, UserInputHelpers.ProcessJoypad_CurveScalarLeftStickMovement(1.0f), 3);

            // Vector2 equality is exact, with no tolerance, unlike the scalar checks.
            Assert.Equal(new Microsoft.Xna.Framework.Vector2(0.25f, -1.0f),
                UserInputHelpers.ProcessJoypad_Curve1(new Microsoft.Xna.Framework.Vector2(0.5f, -1.0f)));
        }
    }
}
