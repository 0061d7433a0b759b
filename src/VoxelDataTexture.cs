/*
 * Packs voxel data into a 512×512 array of half-precision texels, two texels per voxel, and keeps
 * three GPU textures that it fills in rotation. LoadContent must run first, because it stores the
 * device and creates the textures. Each frame, CopyBufferToTextureJustBeforeDraw advances to the
 * next texture and uploads Canvas's voxel buffer and cube count into it; GetCurrentTexture then
 * returns that texture. The AddVoxel methods write into this instance's own buffer and keep the
 * voxel count within capacity.
 */
using EddsXNAPatternsV2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace VelsaTix
{
    public class VoxelDataTexture
    {
        public const int TextureWidth = 512;
        public const int TextureHeight = 512;
        /// <summary>
        /// 512 * 512 = 262,144 texels. At two texels per voxel, the count is held to at most
        /// 131,071.
        /// </summary>
        public const int NumTextureElements = TextureWidth * TextureHeight;

        const int numRoundRobinTextures = 3;

        /// <summary>
        /// Even index 2n holds voxel n's position with its pattern in W, and odd index 2n+1 holds
        /// its colour.
        /// </summary>
        public HalfVector4[] voxelDataBuffer;
        Texture2D[] dataTextures;
        int iCurrentRoundRobinBuffer;

        GraphicsDevice graphicsDevice;

        int numVoxelsToRender;

        public VoxelDataTexture()
        {
            CreateAndClearVoxelDataBuffer();
            dataTextures = new Texture2D[numRoundRobinTextures];
            iCurrentRoundRobinBuffer = 0;

            graphicsDevice = null;

            numVoxelsToRender = 0;
        }

        void CreateAndClearVoxelDataBuffer()
        {
            voxelDataBuffer = new HalfVector4[NumTextureElements];

            for (int i = 0; i < NumTextureElements; i++)
            {
                voxelDataBuffer[i] = new HalfVector4();
            }
        }

        void TestData()
        {
            AddVoxel(0, 0, 0, Color.Red.ToVector4(), 0);
            AddVoxel(2, 0, 0, Color.Green.ToVector4(), 1);
            AddVoxel(4, 0, 0, Color.Blue.ToVector4(), 2);
            AddVoxel(6, 0, 0, Color.Yellow.ToVector4(), 3);

            AddVoxel(8, 0, 0, Color.White.ToVector4(), 2);
            AddVoxel(10, 0, 0, Color.Black.ToVector4(), 3);
        }

        void TestData2()
        {
            for (int i = 0; i < 100000; i++)
            {
                AddVoxel(GenerateRandom.Integer(99),
                         GenerateRandom.Integer(99),
                         GenerateRandom.Integer(99),
                         GenerateRandom.Vec4OpaqueColour(),
                         GenerateRandom.Integer(15));
            }
        }

        public void LoadContent(GraphicsDevice graphicsDev, ContentManager contentManager)
        {
            graphicsDevice = graphicsDev;
            for (int i = 0; i < numRoundRobinTextures; i++)
            {
                dataTextures[i] = new Texture2D(graphicsDevice, TextureWidth, TextureHeight, false, SurfaceFormat.HalfVector4);
                // Each texture starts with the freshly cleared buffer, so its contents are defined
                // before the first per-frame upload.
                dataTextures[i].SetData(voxelDataBuffer);
            }
        }

        public void SetVoxelData(int iVoxel, int iX, int iY, int iZ, Vector4 rgba, int iTexPattern)
        {
            if (iVoxel < 0)
            {
                return;
            }
            // Rejects a voxel whose colour texel would fall past the end. Voxel 131,071 uses
            // texels 262,142 and 262,143 and is written; voxel 131,072 would need 262,145 and is
            // ignored.
            if ((iVoxel * 2) + 1 >= NumTextureElements)
            {
                return;
            }

            int iPositionIndex = iVoxel * 2;
            int iColorIndex = iPositionIndex + 1;
            // Half floats hold whole numbers up to 2048 exactly, so cell coordinates 0 to 99 and
            // small pattern numbers are stored without rounding.
            voxelDataBuffer[iPositionIndex] = new HalfVector4((float)iX, (float)iY, (float)iZ, (float)iTexPattern);
            voxelDataBuffer[iColorIndex] = new HalfVector4(rgba.X, rgba.Y, rgba.Z, rgba.W);
        }

        /// <summary>
        /// Negative counts become 0. A count of 131,072 or more becomes 131,071, so once full, each
        /// further AddVoxel rewrites slot 131,071 and the count stays put.
        /// </summary>
        int ValidateNumVoxelsToRender(int n)
        {
            if (n < 0)
            {
                n = 0;
            }
            if ((n * 2) + 1 >= NumTextureElements)
            {
                n = (NumTextureElements / 2) - 1;
            }
            return n;
        }

        public void Update()
        {
            numVoxelsToRender = ValidateNumVoxelsToRender(numVoxelsToRender);
        }

        public void CopyBufferToTextureJustBeforeDraw()
        {
            // The index is advanced before the upload, so the texture written this frame is the
            // one GetCurrentTexture returns. The other two are not written until their turn comes.
            IncrementRoundRobinIndex();
            UpdateTextureData(iCurrentRoundRobinBuffer);
        }

        void HackDraw()
        {
            SpriteBatch spriteBatch = Renderer.spriteBatch;
            Texture2D voxelData = GetCurrentTexture();

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.PointWrap, DepthStencilState.Default, RasterizerState.CullNone);
            spriteBatch.Draw(voxelData, new Rectangle(0, 0, (32 * 3), 20), new Rectangle(0, 0, 32, 1), Color.White);
            spriteBatch.End();
        }

        void UpdateTextureData(int iBuffer)
        {
            iBuffer = ValidateBufferIndex(iBuffer);
            // The data texture's slot is cleared before SetData, because a texture still bound to
            // the device cannot be written.
            UnsetTextures();

            // Replaces any count built up by AddVoxel with Canvas's count for this frame.
            numVoxelsToRender = Canvas.GetNumberOfCubesToDrawThisFrame();

            // The source is Canvas.voxelDataBuffer, not this instance's voxelDataBuffer.
            dataTextures[iBuffer].SetData(Canvas.voxelDataBuffer);
        }

        void UnsetTextures()
        {
            // Clears only texture slot 0.
            graphicsDevice.Textures[0] = null;
        }

        /// <summary>
        /// Clamps rather than wraps: 5 becomes 2 and -1 becomes 0.
        /// </summary>
        int ValidateBufferIndex(int i)
        {
            if (i < 0)
            {
                i = 0;
            }
            else if (i >= numRoundRobinTextures)
            {
                i = numRoundRobinTextures - 1;
            }
            return i;
        }

        /// <summary>
        /// Cycles 0, 1, 2, 0, so a texture is written again only on every third call.
        /// </summary>
        void IncrementRoundRobinIndex()
        {
            iCurrentRoundRobinBuffer++;
            if (iCurrentRoundRobinBuffer >= numRoundRobinTextures)
            {
                iCurrentRoundRobinBuffer = 0;
            }
        }

        public Texture2D GetCurrentTexture()
        {
            return dataTextures[ValidateBufferIndex(iCurrentRoundRobinBuffer)];
        }

        /// <summary>
        /// Uses a random opaque colour and pattern 0.
        /// </summary>
        public void AddVoxel(int iX, int iY, int iZ)
        {
            SetVoxelData(numVoxelsToRender, iX, iY, iZ, GenerateRandom.Vec4OpaqueColour(), 0);
            numVoxelsToRender++;
            numVoxelsToRender = ValidateNumVoxelsToRender(numVoxelsToRender);
        }

        public void AddVoxel(int iX, int iY, int iZ, Vector4 rgba, int iPattern)
        {
            SetVoxelData(numVoxelsToRender, iX, iY, iZ, rgba, iPattern);
            numVoxelsToRender++;
            numVoxelsToRender = ValidateNumVoxelsToRender(numVoxelsToRender);
        }

        public void AddVoxel_SkyscraperBlock(int iX, int iY, int iZ)
        {
            // Opaque white with pattern 9.
            SetVoxelData(numVoxelsToRender, iX, iY, iZ, Vector4.One, 9);
            numVoxelsToRender++;
            numVoxelsToRender = ValidateNumVoxelsToRender(numVoxelsToRender);
        }

        /// <summary>
        /// Re-clamps before returning, so callers never see a count beyond capacity.
        /// </summary>
        internal int GetNumberOfVoxelToDraw()
        {
            numVoxelsToRender = ValidateNumVoxelsToRender(numVoxelsToRender);
            return numVoxelsToRender;
        }
    }
}
