/*
 * Checks the scene file format through LoadSaveHelpers. A save followed by a load must give back
 * the same blocks and swatches. Broken files must be refused, with the scene, camera and scene
 * setting left as they were. The header writer and reader must refuse cube counts out of bounds.
 * Scenes are built and read on the game's thread through GameFixture.Run, while broken files are
 * written into isolated storage from the test thread, and Scene() turns the canvas and all 64
 * swatches into one string to compare before and after.
 */
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Xunit;

namespace VelsaTix.Tests
{
    /// <summary>The scene file's rules, through LoadSaveHelpers on the game's thread.</summary>
    [Collection("Game")]
    public class FileFormatTests
    {
        readonly GameFixture game;

        public FileFormatTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Writes raw bytes under the name in the user's isolated store, the same store the test
        /// below reads a saved file back from, so LoadCanvasFile can be handed broken files;
        /// FileMode.Create replaces an earlier file of that name.
        /// </summary>
        static void WriteFile(string name, byte[] data)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream s = store.OpenFile(name, FileMode.Create))
                s.Write(data, 0, data.Length);
        }

        /// <summary>Every block as x, y, z, pattern, colour bytes, in cell order.</summary>
        static string Scene()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            Color c = new Color();
            int pattern = 0;
            // Only y from 0 to 3 is walked, so higher blocks are left out; the round trip places
            // blocks at y 0 to 2 only. Each entry is the cell, a colon, the pattern and then
            // Color's text, which begins with '{', so the part before '{' is position and pattern.
            for (int x = 0; x < 100; x++)
                for (int y = 0; y < 4; y++)
                    for (int z = 0; z < 100; z++)
                        if (Canvas.ExamineVoxel(x, y, z, ref c, ref pattern))
                            sb.Append(x).Append(',').Append(y).Append(',').Append(z).Append(':').Append(pattern).Append(c).Append(';');
            for (int i = 0; i < 64; i++)
                sb.Append("swatch").Append(i).Append(':').Append(EditorState.GetColourSwatchPatternIndex(i)).Append(EditorState.GetColourSwatchColour(i)).Append(';');
            return sb.ToString();
        }

        [Fact]
        public void SaveThenLoadKeepsEveryCubeAndSwatch()
        {
            game.EnterEditor();
            var (saved, loaded, count) = game.Run(() =>
            {
                Canvas.ResetEverythingSceneForStartup();
                // The position (i % 100, i / 100, i * 7 % 100) differs for each i below 300,
                // because x and y together already differ, so no block overwrites another and the
                // count must come back as 300; for i = 123 the block goes to (23, 1, 61) with
                // pattern 11.
                for (int i = 0; i < 300; i++)
                    Canvas.AddVoxel(i % 100, i / 100, (i * 7) % 100, new Color(i % 256, (i * 3) % 256, 255 - i % 256).ToVector4(), i % 16);
                EditorState.SetColourSwatchColour(5, new Color(10, 20, 30));
                string before = Scene();
                LoadSaveHelpers.SaveCanvasFile("RoundTrip", false);

                // Clearing the canvas between save and load means every block in the second Scene
                // string had to come from the file.
                Canvas.ResetEverythingSceneForStartup();
                // Swatch 5 was given a colour before saving and black here, so only a load that
                // reads swatches from the file makes the two strings match.
                EditorState.SetColourSwatchColour(5, Color.Black);
                LoadSaveHelpers.LoadCanvasFile("RoundTrip", false);
                return (before, Scene(), Canvas.GetNumberOfCubesToDrawThisFrame());
            });
            Assert.Equal(300, count);
            // Positions and patterns come back exactly; colour channels are stored as bytes
            // truncated from half floats, so they may come back one step lower.
            string[] a = saved.Split(';'), b = loaded.Split(';');
            Assert.Equal(a.Length, b.Length);
            for (int i = 0; i < a.Length; i++)
            {
                // The text before '{' holds position and pattern, which must match exactly.
                Assert.Equal(a[i].Split('{')[0], b[i].Split('{')[0]);
                // Splitting on space, colon and brace leaves each channel's number as its own
                // token; tokens that are not whole numbers, such as the position part or channel
                // letters, are compared as text, and numbers may only be equal or one lower after
                // loading.
                string[] ca = a[i].Split(' ', ':', '}'), cb = b[i].Split(' ', ':', '}');
                for (int j = 0; j < ca.Length; j++)
                {
                    if (int.TryParse(ca[j], out int va) && int.TryParse(cb[j], out int vb))
                        Assert.InRange(va - vb, 0, 1);
                    else
                        Assert.Equal(ca[j], cb[j]);
                }
            }
        }

        [Fact]
        public void AFileWithTheWrongVersionOrTooShortIsRejectedWithoutTouchingTheScene()
        {
            game.EnterEditor();
            byte[] good = game.Run(() =>
            {
                Canvas.ResetEverythingSceneForStartup();
                Canvas.AddVoxel(1, 1, 1, Vector4.One, 0);
                LoadSaveHelpers.SaveCanvasFile("Good", false);
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                using (Stream s = store.OpenFile("Good", FileMode.Open))
                {
                    byte[] data = new byte[s.Length];
                    s.Read(data, 0, data.Length);
                    return data;
                }
            });
            // The long-enough header in the last test begins with the int 101, so byte 0 is the
            // low byte of that leading int; writing 100 there changes only that value in an
            // otherwise valid one-block file.
            byte[] wrongVersion = (byte[])good.Clone();
            wrongVersion[0] = 100;
            WriteFile("WrongVersion", wrongVersion);
            // Twenty bytes shorter than the valid one-block file, so the reader runs out of data
            // before the end of what a full file holds.
            WriteFile("TooShort", new byte[good.Length - 20]);
            // Byte 16 is the low byte of the fifth int, where the last test writes its cube count;
            // the saved file holds one block, so 2 claims a second block whose 8 bytes lie past
            // the end of the file.
            byte[] tooFewCubes = (byte[])good.Clone();
            tooFewCubes[16] = 2;
            WriteFile("CountPastEnd", tooFewCubes);

            foreach (string name in new[] { "WrongVersion", "TooShort", "CountPastEnd" })
            {
                var (before, after) = game.Run(() =>
                {
                    // Each round starts from a known scene with one red block, a green swatch 0
                    // and a set camera position, so any change a refused load made would show.
                    Canvas.ResetEverythingSceneForStartup();
                    Canvas.AddVoxel(5, 5, 5, new Vector4(1, 0, 0, 1), 3);
                    EditorState.SetColourSwatchColour(0, Color.Green);
                    SceneCamera.SetPosition(1, 2, 3);
                    // The camera position and the scene setting are appended to the blocks and
                    // swatches, so a refused load must leave those untouched too.
                    string scene = Scene() + SceneCamera.GetPosition() + EditorState.activeSceneSetting;
                    LoadSaveHelpers.LoadCanvasFile(name, false);
                    return (scene, Scene() + SceneCamera.GetPosition() + EditorState.activeSceneSetting);
                });
                Assert.Equal(before, after);
            }
        }

        [Fact]
        public void TheHeaderRefusesACubeCountOutOfBounds()
        {
            // A BinaryWriter on an empty MemoryStream lets the stream length show how many bytes
            // each call wrote.
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                // Both -1 and 200001 are refused before anything reaches the stream, while 200000
                // is accepted and writes the whole 48-byte header.
                Assert.False(LoadSaveHelpers.LoadAndSavePart_SaveFileInfo(writer, -1));
                Assert.False(LoadSaveHelpers.LoadAndSavePart_SaveFileInfo(writer, 200001));
                Assert.Equal(0, writer.BaseStream.Length);
                Assert.True(LoadSaveHelpers.LoadAndSavePart_SaveFileInfo(writer, 200000));
                Assert.Equal(48, writer.BaseStream.Length);
            }

            // A header that claims 200,001 cubes is refused even when the file is long enough.
            MemoryStream file = new MemoryStream();
            BinaryWriter w = new BinaryWriter(file);
            // Five ints of 4 bytes make a 20-byte header with 200001 as the fifth. The padding of
            // 304 plus 8 bytes per claimed cube keeps the stream longer than the 304 plus 8 per
            // block that the file tests expect, so only the count can cause the refusal.
            w.Write(101);
            w.Write(0);
            w.Write(64);
            w.Write(0);
            w.Write(200001);
            w.Write(new byte[304 + 200001 * 8]);
            file.Position = 0;
            // Starting at 7 shows that a refused header leaves the caller's count as it was.
            int numCubes = 7;
            Assert.False(LoadSaveHelpers.LoadAndSavePart_LoadFileInfo(new BinaryReader(file), ref numCubes));
            Assert.Equal(7, numCubes);
        }
    }
}
