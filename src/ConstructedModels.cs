/*
 * Builds, at load, a flat line grid on the y = 0 plane covering 0 to 100 in X and Z, and draws it
 * with an effect loaded from content. LoadAndInitialiseContent must run before DrawGrid, because
 * it supplies the device, the effect and the vertex buffer, which the constructor leaves null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace VelsaTix
{
    public class ConstructedModels
    {
        GraphicsDevice graphicsDevice;
        ContentManager contentManager;

        VertexBuffer gridVertexBuffer;
        Effect gridEffect;

        public ConstructedModels()
        {
            graphicsDevice = null;
            contentManager = null;
            gridVertexBuffer = null;
            gridEffect = null;
        }

        public void LoadAndInitialiseContent(GraphicsDevice graphicsDev, ContentManager content)
        {
            graphicsDevice = graphicsDev;
            contentManager = content;

            // effect
            gridEffect = contentManager.Load<Effect>("ConstructedModels");

            BuildGridVertexBuffer();
        }

        void BuildGridVertexBuffer()
        {
            const int NUM_LINES_X_DIR = 101;
            const int NUM_LINES_Z_DIR = 101;
            // 101 lines per direction cover offsets 0 to 100 inclusive, with two vertices per
            // line: (101 + 101) * 2 = 404 vertices.
            const int NUM_VERTICES = (NUM_LINES_X_DIR + NUM_LINES_Z_DIR) * 2;

            VertexPositionColor[] vertices = new VertexPositionColor[NUM_VERTICES];
            gridVertexBuffer = new VertexBuffer(graphicsDevice, typeof(VertexPositionColor), NUM_VERTICES, BufferUsage.WriteOnly);

            Color minorColour = ColourScheme.GetColour_Color(ColorSchemeNames.EditorGridMinor);
            Color majorColour = ColourScheme.GetColour_Color(ColorSchemeNames.EditorGridMajor);

            for (int iDir = 0; iDir < 2; iDir++)
            {
                for (int i = 0; i < NUM_LINES_X_DIR; i++)
                {
                    // Direction 0 fills vertices 0 to 201 and direction 1 starts at 202. For
                    // example, iDir 1 with i 3 writes vertices 208 and 209.
                    int iLine0 = (i * 2) + (iDir * NUM_LINES_X_DIR * 2);
                    int iLine1 = (i * 2) + 1 + (iDir * NUM_LINES_X_DIR * 2);

                    Color lineColour;
                    // Every tenth line (0, 10, ..., 100) gets the major colour, so each direction
                    // has 11 major lines.
                    if (i % 10 == 0)
                    {
                        lineColour = majorColour;
                    }
                    else
                    {
                        lineColour = minorColour;
                    }

                    float lineOffset = (float)i;
                    // Direction 0 draws lines along Z at x = i, and direction 1 draws lines along
                    // X at z = i.
                    if (iDir == 0)
                    {
                        vertices[iLine0] = new VertexPositionColor(new Vector3(lineOffset, 0.0f, 0), lineColour);
                        vertices[iLine1] = new VertexPositionColor(new Vector3(lineOffset, 0.0f, 100.0f), lineColour);
                    }
                    else
                    {
                        vertices[iLine0] = new VertexPositionColor(new Vector3(0, 0.0f, lineOffset), lineColour);
                        vertices[iLine1] = new VertexPositionColor(new Vector3(100.0f, 0.0f, lineOffset), lineColour);
                    }
                }
            }

            gridVertexBuffer.SetData(vertices);
        }

        public void DrawGrid()
        {
            graphicsDevice.SetVertexBuffer(gridVertexBuffer);

            // With World and View set to identity, the camera's combined view-projection matrix is
            // passed in the Projection parameter and carries the whole transform.
            gridEffect.Parameters["World"].SetValue(Matrix.Identity);
            gridEffect.Parameters["View"].SetValue(Matrix.Identity);
            gridEffect.Parameters["Projection"].SetValue(SceneCamera.ViewProjectionMatrix);

            gridEffect.CurrentTechnique = gridEffect.Techniques[0];
            gridEffect.CurrentTechnique.Passes[0].Apply();

            // A line list uses two vertices per line: 404 / 2 = 202 lines.
            graphicsDevice.DrawPrimitives(PrimitiveType.LineList, 0, (gridVertexBuffer.VertexCount / 2));
        }
    }
}
