/*
 * Draws many unit cubes in a few batched draw calls. The cube's shape comes from effect
 * parameters, and the vertex buffer holds only each vertex's number. On construction it builds one
 * 24-vertex cube: corners, face normals, atlas texture coordinates, a 36-entry triangle corner
 * table and lit colours per vertex. LoadContent then creates the numbered vertex buffer, loads the
 * effect and pattern texture, and uploads those tables. Each frame, DrawVoxels copies the voxel
 * data into its texture, reads how many voxels to draw and draws them in batches, each binding the
 * data texture, camera and key light. LoadContent must run before DrawVoxels, because the device,
 * buffer and effect stay null until then.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using EddsXNAPatternsV2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace VelsaTix
{
    public class BlockWorldRenderer
    {
        /// <summary>
        /// Most cubes the vertex buffer can address. Each cube takes 36 vertices (12 triangles of
        /// 3), so 130000 cubes need 4,680,000 vertices.
        /// </summary>
        const int numCubes = 130000;
        // To store the created vertices.
        VertexBuffer CubesVertexBuffers;
        /// <summary>
        /// Stays null until LoadContent loads it, so LightCubeVertices checks it before setting a
        /// parameter.
        /// </summary>
        Effect RenderCubeEffect = null;
        // To store the device onto which we'll be drawing.
        GraphicsDevice graphicsDevice = null;
        /// <summary>
        /// Overwritten by DrawVoxels each frame with the count reported by the voxel data texture.
        /// </summary>
        public int numberOfCubesToRender = 0;

        /// <summary>
        /// 24 corners, four per face, with faces in the order +Z, +X, -Z, -X, +Y, -Y. Each
        /// coordinate is 0 or 1 and W is 0.
        /// </summary>
        Vector4[] cubeVertices;
        Vector2[] cubeVertexTextureCoords;
        /// <summary>
        /// One normal per corner. The four corners of a face share the same normal, in the same
        /// face order as cubeVertices.
        /// </summary>
        Vector3[] cubeVertexNormals;
        /// <summary>
        /// Lit colour per corner, 24 entries, written by LightCubeVertices.
        /// </summary>
        Vector3[] CubeVertexDiffuse;
        /// <summary>
        /// For each of the 36 triangle-list corners of a cube, the index of the face corner it
        /// uses.
        /// </summary>
        float[] cubeVertexIndexRemap;
        /// <summary>
        /// Created in the constructor and given its GPU content in LoadContent. It supplies the
        /// voxel count and data texture for each draw.
        /// </summary>
        public VoxelDataTexture voxelDataTex;
        public Texture2D patternTexture1;


        /// <summary>
        /// Builds only CPU-side tables and the voxel texture object. Lighting computed here fills
        /// the array but can't reach the effect, which is still null.
        /// </summary>
        public BlockWorldRenderer()
        {
            graphicsDevice = null;
            numberOfCubesToRender = 0;
            CubesVertexBuffers = null;
            RenderCubeEffect = null;
            patternTexture1 = null;

            BuildCubeModel();
            voxelDataTex = new VoxelDataTexture();
        }

        /// <summary>
        /// The normals must exist before lighting is computed, and CubeVertexDiffuse must be
        /// allocated before LightCubeVertices writes into it.
        /// </summary>
        void BuildCubeModel()
        {
            // Create the cube
            float vertMin = 0.0f;
            float vertMax = 1.0f;
            cubeVertices = new Vector4[]
            {
                new Vector4(vertMin, vertMax, vertMax, 0), new Vector4(vertMax, vertMax, vertMax, 0),
                new Vector4(vertMax, vertMin, vertMax, 0), new Vector4(vertMin, vertMin, vertMax, 0),
                new Vector4(vertMax, vertMax, vertMax, 0), new Vector4(vertMax, vertMax, vertMin, 0),
                new Vector4(vertMax, vertMin, vertMin, 0), new Vector4(vertMax, vertMin, vertMax, 0),
                new Vector4(vertMax, vertMax, vertMin, 0), new Vector4(vertMin, vertMax, vertMin, 0),
                new Vector4(vertMin, vertMin, vertMin, 0), new Vector4(vertMax, vertMin, vertMin, 0),
                new Vector4(vertMin, vertMax, vertMin, 0), new Vector4(vertMin, vertMax, vertMax, 0),
                new Vector4(vertMin, vertMin, vertMax, 0), new Vector4(vertMin, vertMin, vertMin, 0),
                new Vector4(vertMin, vertMax, vertMax, 0), new Vector4(vertMin, vertMax, vertMin, 0),
                new Vector4(vertMax, vertMax, vertMin, 0), new Vector4(vertMax, vertMax, vertMax, 0),
                new Vector4(vertMax, vertMin, vertMax, 0), new Vector4(vertMax, vertMin, vertMin, 0),
                new Vector4(vertMin, vertMin, vertMin, 0), new Vector4(vertMin, vertMin, vertMax, 0)
            };

            BuildCubeModel_TexCoordsV2();

            float normMax = 1.0f;
            float normMin = -1.0f;
            cubeVertexNormals = new Vector3[]
            {
                new Vector3(0, 0, normMax), new Vector3(0, 0, normMax), new Vector3(0, 0, normMax), new Vector3(0, 0, normMax), 
                new Vector3(normMax, 0, 0), new Vector3(normMax, 0, 0), new Vector3(normMax, 0, 0), new Vector3(normMax, 0, 0), 
                new Vector3(0, 0, normMin), new Vector3(0, 0, normMin), new Vector3(0, 0, normMin), new Vector3(0, 0, normMin), 
                new Vector3(normMin, 0, 0), new Vector3(normMin, 0, 0), new Vector3(normMin, 0, 0), new Vector3(normMin, 0, 0),
                new Vector3(0, normMax, 0), new Vector3(0, normMax, 0), new Vector3(0, normMax, 0), new Vector3(0, normMax, 0),
                new Vector3(0, normMin, 0), new Vector3(0, normMin, 0), new Vector3(0, normMin, 0), new Vector3(0, normMin, 0),
            };

            // Each face is split into triangles (0,1,2) and (0,2,3), offset by 4 per face. The
            // second face, for example, uses (4,5,6) and (4,6,7).
            cubeVertexIndexRemap = new float[]
            {
                0, 1, 2,  0, 2, 3,   4, 5, 6,  4, 6, 7,   8, 9, 10,  8, 10, 11,
                12, 13, 14,  12, 14, 15,  16, 17, 18, 16, 18, 19,   20, 21, 22,  20, 22, 23
            };
            CubeVertexDiffuse = new Vector3[24];
            LightCubeVertices();
        }
        /// <summary>
        /// Maps every face onto the whole texture, from 0 to 1 in both U and V.
        /// </summary>
        void BuildCubeModel_TexCoordsV1()
        {
            float zero = 0.0f;
            float one = 1.0f;

            cubeVertexTextureCoords = new Vector2[]
            {
                new Vector2(zero, zero), new Vector2(one, zero), new Vector2(one, one), new Vector2(zero, one), 
                new Vector2(zero, zero), new Vector2(one, zero), new Vector2(one, one), new Vector2(zero, one), 
                new Vector2(zero, zero), new Vector2(one, zero), new Vector2(one, one), new Vector2(zero, one), 
                new Vector2(zero, zero), new Vector2(one, zero), new Vector2(one, one), new Vector2(zero, one), 
                new Vector2(zero, zero), new Vector2(one, zero), new Vector2(one, one), new Vector2(zero, one), 
                new Vector2(zero, zero), new Vector2(one, zero), new Vector2(one, one), new Vector2(zero, one)
            };
        }
        /// <summary>
        /// Lays the texture out as four vertical strips, each a quarter of the width. A face uses
        /// the middle 15/16 of a strip, leaving a 1/128 margin on each side.
        /// </summary>
        void BuildCubeModel_TexCoordsV2()
        {
            float numTextureMaps = 4f;
            float overSizedLoadMapWidth = 1f / 32f;
            float mapWidth = 15f / 16f;
            float mapHeight = (1f / numTextureMaps);

            overSizedLoadMapWidth /= numTextureMaps;
            mapWidth /= numTextureMaps;

            float right = mapWidth;
            float left = 0f;
            // Traced: bottom = (1/128 + 15/64) * 4 = 31/32 and top = 1/128 * 4 = 1/32, so V runs
            // from 1/32 to 31/32.
            float bottom = (overSizedLoadMapWidth + mapWidth) * numTextureMaps;
            float top = overSizedLoadMapWidth * numTextureMaps;

            // U ranges come out as 1/128 to 31/128 for side faces, 33/128 to 63/128 for the top
            // and 65/128 to 95/128 for the bottom.
            float sideOffset = overSizedLoadMapWidth;
            float topFaceOffset = mapHeight + overSizedLoadMapWidth;
            float bottomFaceOffset = mapHeight * 2f + overSizedLoadMapWidth;

            // The first 16 corners are the four side faces (±Z, ±X), which share the first strip.
            // +Y uses the second strip and -Y the third.
            cubeVertexTextureCoords = new Vector2[]
            {
                new Vector2(left + sideOffset, top),
                    new Vector2(right + sideOffset, top),
                    new Vector2(right + sideOffset, bottom),
                    new Vector2(left + sideOffset, bottom),
                    new Vector2(left + sideOffset, top),
                    new Vector2(right + sideOffset, top),
                    new Vector2(right + sideOffset, bottom),
                    new Vector2(left + sideOffset, bottom),
                    new Vector2(left + sideOffset, top),
                    new Vector2(right + sideOffset, top),
                    new Vector2(right + sideOffset, bottom),
                    new Vector2(left + sideOffset, bottom),
                    new Vector2(left + sideOffset, top),
                    new Vector2(right + sideOffset, top),
                    new Vector2(right + sideOffset, bottom),
                    new Vector2(left + sideOffset, bottom),
                    new Vector2(left + topFaceOffset, top),
                    new Vector2(right + topFaceOffset, top),
                    new Vector2(right + topFaceOffset, bottom),
                    new Vector2(left + topFaceOffset, bottom),
                    new Vector2(left + bottomFaceOffset, top),
                    new Vector2(right + bottomFaceOffset, top),
                    new Vector2(right + bottomFaceOffset, bottom),
                    new Vector2(left + bottomFaceOffset, bottom)
            };
        }
        /// <summary>
        /// Each corner's colour is the ambient colour plus, for each of the three directional
        /// lights, that light's colour times the clamped dot product of normal and light direction.
        /// Example: normal (0,0,1) with key direction (0,0,-1) gives a dot of 1, adding the full
        /// key colour. The facing normal (0,0,-1) gets 0 from that light. Call again after lights
        /// change to refresh both the array and the effect.
        /// </summary>
        public void LightCubeVertices()
        {
            // Ambient light is described by a single constant diffuse colour, and each
            // direction is described by a light direction and diffuse colour.
            // The diffuse contribution of each source is summed per vertex.

            Vector3 ambientDiffuse = Renderer.GetLight_DiffuseColour(LightType.Ambient);
            Vector3 keyDirLightDirection = Renderer.GetLight_Direction(LightType.Key);
            Vector3 keyDirLightDiffuseColor = Renderer.GetLight_DiffuseColour(LightType.Key);
            Vector3 fillDirLightDirection = Renderer.GetLight_Direction(LightType.Fill);
            Vector3 fillDirLightDiffuseColor = Renderer.GetLight_DiffuseColour(LightType.Fill);
            Vector3 rimDirLightDirection = Renderer.GetLight_Direction(LightType.Rim);
            Vector3 rimDirLightDiffuseColor = Renderer.GetLight_DiffuseColour(LightType.Rim);

            for (int i = 0; i < 24; i++)
            {
                Vector3 normal = cubeVertexNormals[i];

                Vector3 worldSpaceVertexDiffuse = ambientDiffuse;

                // The direction is negated so the vector points from the surface toward the light,
                // making lit faces give a positive dot product.
                Vector3 lightDirection = -keyDirLightDirection;
                worldSpaceVertexDiffuse += keyDirLightDiffuseColor * LightHelper_NormDotLight(normal, lightDirection);

                lightDirection = -fillDirLightDirection;
                worldSpaceVertexDiffuse += fillDirLightDiffuseColor * LightHelper_NormDotLight(normal, lightDirection);

                lightDirection = -rimDirLightDirection;
                worldSpaceVertexDiffuse += rimDirLightDiffuseColor * LightHelper_NormDotLight(normal, lightDirection);

                CubeVertexDiffuse[i] = worldSpaceVertexDiffuse;
            }
            // Null when called from the constructor, so only the array is filled. LoadContent
            // calls this again once the effect exists.
            if (RenderCubeEffect != null)
            {
                RenderCubeEffect.Parameters["CubeVertexDiffuse"].SetValue(CubeVertexDiffuse);
            }
        }
        /// <summary>
        /// Negative results become 0, so a face turned away from a light gets nothing from it
        /// instead of being darkened below ambient.
        /// </summary>
        float LightHelper_NormDotLight(Vector3 norm, Vector3 light)
        {
            float dotLight = Vector3.Dot(norm, light);
            if (dotLight <= 0f)
            {
                dotLight = 0f;
            }
            return dotLight;
        }
        /// <summary>
        /// Order matters here. The device and buffer must exist before FillVertexBuffer, and the
        /// effect must be loaded before any parameter is set. Returns true when it reaches the end.
        /// </summary>
        public bool LoadContent(GraphicsDevice graphicsDev, ContentManager contentManager)
        {
            voxelDataTex.LoadContent(graphicsDev, contentManager);

            //Generate the vertex buffer and the textures.
            graphicsDevice = graphicsDev;

            // Sized for 36 vertices per cube across numCubes cubes.
            CubesVertexBuffers = new VertexBuffer(
                graphicsDevice,
                VoxVertex.VertexDeclaration,
                12 * 3 * numCubes,
                BufferUsage.WriteOnly);

            // Load all of our shaders.
            RenderCubeEffect = contentManager.Load<Effect>("VoxRendererEffect");

            FillVertexBuffer();

            patternTexture1 = contentManager.Load<Texture2D>("Patterns1");

            // Setup the constant portion of the shader.
            RenderCubeEffect.Parameters["CubeVerts"].SetValue(cubeVertices);
            RenderCubeEffect.Parameters["CubeVertexTexCoords"].SetValue(cubeVertexTextureCoords);
            RenderCubeEffect.Parameters["CubeVertexNormals"].SetValue(cubeVertexNormals);
            RenderCubeEffect.Parameters["CubeVertexDiffuse"].SetValue(CubeVertexDiffuse);
            RenderCubeEffect.Parameters["CubeVertexIndexRemap"].SetValue(cubeVertexIndexRemap);
            RenderCubeEffect.Parameters["PatternTexture"].SetValue(patternTexture1);
            // Relights now that the effect exists, so the lit colours are recomputed from the
            // current lights and uploaded.
            LightCubeVertices();
            return true;
        }
        /// <summary>
        /// The int cast truncates toward zero, giving a whole-number coordinate.
        /// </summary>
        float GenerateRandomPositionScalar()
        {
            int intScalar = (int)(GenerateRandom.Float(128.0f));
            return intScalar;
        }
        HalfVector4 GenerateRandomPosition()
        {
            return new HalfVector4(GenerateRandomPositionScalar(),
                GenerateRandomPositionScalar(),
                GenerateRandomPositionScalar(),
                GenerateRandom.Integer(15));
        }
        /// <summary>
        /// Lays out 100 × 100 layers along x and z, stacked in y. Example: i = 12345 gives x = 45,
        /// z = 23, y = 1.
        /// </summary>
        HalfVector4 GeneratePosition(int i)
        {
            int x = i % 100;
            int z = (i / 100) % 100;
            int y = (i / 10000) % 10000;

            return new HalfVector4(x, y, z, 0);
        }
        /// <summary>
        /// Vertex i carries only its own number, so cube = i / 36 and corner = i % 36. Vertex 37,
        /// for example, is corner 1 of cube 1. Numbers up to 4,680,000 are below 2^24, so their
        /// whole-number part is exact in a float.
        /// </summary>
        void FillVertexBuffer()
        {
            float[] CVerts = new float[12 * 3 * numCubes];
            for (int i = 0; i < CVerts.Length; i++)
            {
                CVerts[i] = (float)(i) + 0.0001f;
            }
            CubesVertexBuffers.SetData(CVerts);
        }

        /// <summary>
        /// Clears the data texture parameter. The next DrawVoxels_Batch binds the current texture
        /// again.
        /// </summary>
        public void HackRemoveDataTexture()
        {
            RenderCubeEffect.Parameters["CubeDataTexture"].SetValue((Texture2D)null);
        }

        /// <summary>
        /// The buffer is copied into the texture before the count is read, so the count and the
        /// bound data refer to the same copy.
        /// </summary>
        public void DrawVoxels(Matrix mat, Vector3 eyePosition, Vector3 eyeDirection)
        {
            voxelDataTex.CopyBufferToTextureJustBeforeDraw();
            numberOfCubesToRender = 200000;
            numberOfCubesToRender = 15000;
            numberOfCubesToRender = voxelDataTex.GetNumberOfVoxelToDraw();
            int batchNum = 70000;
            for (int i = 0; i < numberOfCubesToRender; i += batchNum)
            {
                // Example: 100000 voxels give two batches, cubes 0 to 69999 and then 30000 cubes
                // starting at 70000.
                int actualBatch = Math.Min(batchNum, numberOfCubesToRender - i);
                DrawVoxels_Batch(mat, eyePosition, eyeDirection, i, actualBatch);
            }
        }

        /// <summary>
        /// Starts at vertex voxelOffset * 36 and draws 12 triangles per cube. An offset of 70000
        /// starts at vertex 2,520,000. Parameters are set again for every batch.
        /// </summary>
        void DrawVoxels_Batch(Matrix mat, Vector3 eyePosition, Vector3 eyeDirection, int voxelOffset, int nOfCubesToRender)
        {
            if (nOfCubesToRender <= 0)
                return;

            //Make sure our cubes are where the camera is so it can see the cubes.
            RenderCubeEffect.Parameters["WorldViewProj"].SetValue(mat);

            // Render our vertices and the constant portion.
            RenderCubeEffect.Parameters["CubeVerts"].SetValue(cubeVertices);
            // Fetched for every batch, so it always reflects the texture the voxel data object
            // currently reports.
            RenderCubeEffect.Parameters["CubeDataTexture"].SetValue(voxelDataTex.GetCurrentTexture());
            RenderCubeEffect.Parameters["eyePosition"].SetValue(eyePosition);
            RenderCubeEffect.Parameters["eyeDirection"].SetValue(eyeDirection);

            RenderCubeEffect.Parameters["DirLight0Direction"].SetValue(Renderer.KeyLightDirection);
            RenderCubeEffect.Parameters["DirLight0SpecularColor"].SetValue(Renderer.GetLight_KeySpecularColour());
            RenderCubeEffect.Parameters["SpecularPower"].SetValue(10f);

            // Render state and vertex buffer are set before the pass is applied and the draw is
            // issued.
            SetRenderStates();
            // Tell the GPU which set of vertices we want to use to draw.
            graphicsDevice.SetVertexBuffer(CubesVertexBuffers);
            RenderCubeEffect.CurrentTechnique = RenderCubeEffect.Techniques[0];
            // Apply sends the parameter values to the device, so it must come after every SetValue
            // above.
            RenderCubeEffect.CurrentTechnique.Passes[0].Apply();

            // Draw the cubes
            graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, voxelOffset * 12 * 3, 12 * nOfCubesToRender);
        }
        /// <summary>
        /// Triangles wound counter-clockwise on screen are culled, so only clockwise-wound faces
        /// are drawn.
        /// </summary>
        void SetRenderStates()
        {
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;           
        }
        public void UnsetTextures()
        {
        }
        /// <summary>
        /// Stored as half floats, which hold whole numbers exactly only up to 2048.
        /// </summary>
        private HalfVector4 EncodeVoxelPixelData_Position(int iX, int iY, int iZ, int iPattern)
        {
            return new HalfVector4(iX + 0.0001f, iY + 0.0001f,
                iZ + 0.0001f, iPattern + 0.0001f);
        }
        private HalfVector4 EncodeVoxelPixelData_Colour(float rr, float gg, float bb, float aa)
        {
            HalfVector4 colour = new HalfVector4(rr, gg, bb, aa);
            return colour;
        }
        /// <summary>
        /// Alpha is fixed at 1.
        /// </summary>
        private HalfVector4 EncodeVoxelPixelData_Colour(Vector3 col)
        {
            return EncodeVoxelPixelData_Colour(col.X, col.Y, col.Z, 1.0f);
        }
        private HalfVector4 EncodeVoxelPixelData_Colour(Vector4 col)
        {
            return EncodeVoxelPixelData_Colour(col.X, col.Y, col.Z, col.W);
        }
        /// <summary>
        /// Goes through ToVector3, so the Color's own alpha is dropped and replaced by 1.
        /// </summary>
        private HalfVector4 EncodeVoxelPixelData_Colour(Color col)
        {
            return EncodeVoxelPixelData_Colour(col.ToVector3());
        }
        public void Update()
        {
            
        }
    }
}
