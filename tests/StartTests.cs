using System.Reflection;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace VelsaTix.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void TitleScreenLoadsThenStartOpensTheEditor()
        {
            game.EnterEditor();

            // Content loaded and the title screen was up, over the startup terrain scene.
            Assert.Equal(UIWindowsNames.StartWindow, game.TitleFocus);
            Assert.True(game.TitleCanvasVoxels > 1000);
            Assert.True(game.TitleTextureVoxels > 1000);

            Assert.Equal(UIWindowsNames.Editor, game.FocusAfterStart);
            Assert.True(game.FrameAfterStart > game.FrameBeforeStart);

            // The voxel effect is drawn with the camera's unit eye direction beside its position.
            var eye = game.Run(() =>
            {
                Effect effect = (Effect)typeof(BlockWorldRenderer).GetField("RenderCubeEffect", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Renderer.blockWorldRenderer);
                return (Position: effect.Parameters["eyePosition"].GetValueVector3(), Direction: effect.Parameters["eyeDirection"].GetValueVector3());
            });
            Assert.NotEqual(eye.Position, eye.Direction);
            Assert.Equal(1, eye.Direction.Length(), 3);
        }
    }
}
