/*
 * Defines two vertex formats for voxel drawing that XNA reads through IVertexType. One carries
 * only a vertex index; the other packs a 2D position and a texture lookup index into one Vector3.
 * Each exposes a static declaration with a single Position element at offset 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VelsaTix
{
    // Custom vertex declarations for the voxel data.

    
    // Custom vertex that only contains the index of a vertex
    public struct VoxVertex : IVertexType
    {
        public int VertexIndex;

        /// <summary>
        /// The single 4-byte element at offset 0 is the same size as the one int field.
        /// </summary>
        public readonly static VertexDeclaration VertexDeclaration = new VertexDeclaration
        (
             new VertexElement(0, VertexElementFormat.Single, VertexElementUsage.Position, 0)
        );

        /// <summary>
        /// Explicit interface member returning the shared static declaration, so every instance
        /// reports the same layout.
        /// </summary>
        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }
    }



    //**********************************************
    // The vertex declaration for the textured data
    //**********************************************
    public struct VoxTexDataVertex : IVertexType
    {
        /// <summary>
        /// x and y are stored in X and Y and the texture lookup index in Z, the order both
        /// constructors use.
        /// </summary>
        public Vector3 PositionXY_PixelIndex_TextureLookupIndex;

        /// <summary>
        /// One Vector3 element at offset 0 covers the whole 12-byte struct.
        /// </summary>
        public readonly static VertexDeclaration VertexDeclaration = new VertexDeclaration
        (
             new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0)
        );


        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }

        //*************************************************
        public VoxTexDataVertex(float x, float y, float textureLookupIndex)
        //*************************************************
        {
            PositionXY_PixelIndex_TextureLookupIndex = new Vector3(x, y, textureLookupIndex);
        }

        //*************************************************
        public VoxTexDataVertex(Vector3 positionXY_TextureLookupIndex)
        //*************************************************
        {
            PositionXY_PixelIndex_TextureLookupIndex = positionXY_TextureLookupIndex;
        }
    }
}
