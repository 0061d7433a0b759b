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
        }
    }
}
