// Stand-in for the game's missing model art: writes plain models (boxes and a flat quad) in
// MonoGame's model .xnb form. Every mesh has one part, and all parts of a model share one
// BasicEffect.
using System.Collections.Generic;
using System.IO;
using System.Numerics;

namespace ContentWriter
{
    /// <summary>The vertices and indices of one mesh part (position, normal, texture coordinate).</summary>
    class Mesh
    {
        public List<float> Vertices = new List<float>();
        public List<ushort> Indices = new List<ushort>();
        /// <summary>Triangle count, or for line meshes index count / 3 (the game draws count * 3 / 2 lines).</summary>
        public int PrimitiveCount;

        int VertexCount { get { return Vertices.Count / 8; } }

        void Vertex(Vector3 p, Vector3 n, float u, float v)
        {
            Vertices.AddRange(new[] { p.X, p.Y, p.Z, n.X, n.Y, n.Z, u, v });
        }

        static readonly Vector3[] Normals = { Vector3.UnitX, -Vector3.UnitX, Vector3.UnitY, -Vector3.UnitY, Vector3.UnitZ, -Vector3.UnitZ };

        /// <summary>
        /// A box from min to max. Faces are clockwise seen from outside, the front faces of the
        /// game's CullCounterClockwise state, or seen from inside when inward is set.
        /// </summary>
        public Mesh Box(Vector3 min, Vector3 max, bool inward = false)
        {
            Vector3 centre = (min + max) / 2, half = (max - min) / 2;
            foreach (Vector3 n in Normals)
            {
                // Two axes across the face, chosen so that a, b, a+b runs clockwise seen along -n.
                Vector3 a = new Vector3(n.Y, n.Z, n.X);
                Vector3 b = Vector3.Cross(n, a);
                if (inward)
                    b = -b;
                int first = VertexCount;
                Vector3[] corners = { -a - b, -a + b, a + b, a - b };
                for (int i = 0; i < 4; i++)
                    Vertex(centre + (n + corners[i]) * half, inward ? -n : n, i == 1 || i == 2 ? 1 : 0, i >= 2 ? 1 : 0);
                foreach (int i in new[] { 0, 1, 2, 0, 2, 3 })
                    Indices.Add((ushort)(first + i));
                PrimitiveCount += 2;
            }
            return this;
        }

        /// <summary>The twelve edges of a box from min to max, as a line list.</summary>
        public Mesh WireBox(Vector3 min, Vector3 max)
        {
            int first = VertexCount;
            for (int i = 0; i < 8; i++)
                Vertex(new Vector3((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z), Vector3.UnitY, 0, 0);
            for (int i = 0; i < 8; i++)
            {
                for (int bit = 1; bit < 8; bit <<= 1)
                {
                    if ((i & bit) == 0)
                    {
                        Indices.Add((ushort)(first + i));
                        Indices.Add((ushort)(first + (i | bit)));
                    }
                }
            }
            PrimitiveCount = Indices.Count / 3;
            return this;
        }

        /// <summary>Three lines through the origin along the axes, each from -r to r.</summary>
        public Mesh AxisCross(float r)
        {
            foreach (Vector3 axis in new[] { Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ })
            {
                Indices.Add((ushort)VertexCount);
                Vertex(-axis * r, Vector3.UnitY, 0, 0);
                Indices.Add((ushort)VertexCount);
                Vertex(axis * r, Vector3.UnitY, 0, 0);
            }
            PrimitiveCount = Indices.Count / 3;
            return this;
        }

        /// <summary>A flat square on y = 0 from -1 to 1, facing up.</summary>
        public Mesh Quad()
        {
            Vertex(new Vector3(-1, 0, -1), Vector3.UnitY, 0, 0);
            Vertex(new Vector3(1, 0, -1), Vector3.UnitY, 1, 0);
            Vertex(new Vector3(1, 0, 1), Vector3.UnitY, 1, 1);
            Vertex(new Vector3(-1, 0, 1), Vector3.UnitY, 0, 1);
            Indices.AddRange(new ushort[] { 0, 1, 2, 0, 2, 3 });
            PrimitiveCount = 2;
            return this;
        }

        public float Radius()
        {
            float r = 0;
            for (int i = 0; i < Vertices.Count; i += 8)
                r = System.Math.Max(r, new Vector3(Vertices[i], Vertices[i + 1], Vertices[i + 2]).Length());
            return r;
        }
    }

    static class ModelWriter
    {
        /// <summary>
        /// Writes the meshes as one model with a single bone. The shared BasicEffect takes the
        /// named texture, or none when texture is empty.
        /// </summary>
        public static void Write(string path, Mesh[] meshes, string texture)
        {
            XnbWriter xnb = new XnbWriter();
            BinaryWriter w = xnb.Out;
            w.Write7BitEncodedInt(xnb.Reader("ModelReader"));

            // One bone: no name, identity transform, no parent, no children.
            w.Write(1u);
            w.Write7BitEncodedInt(0);
            foreach (float f in new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 })
                w.Write(f);
            w.Write((byte)0);
            w.Write(0u);

            int effect = 0;
            List<(string, byte[])> buffers = new List<(string, byte[])>();
            w.Write(meshes.Length);
            foreach (Mesh mesh in meshes)
            {
                w.Write7BitEncodedInt(0);
                w.Write((byte)1);
                w.Write(0f); w.Write(0f); w.Write(0f); w.Write(mesh.Radius());
                w.Write7BitEncodedInt(0);
                w.Write(1);
                w.Write(0);
                w.Write(mesh.Vertices.Count / 8);
                w.Write(0);
                w.Write(mesh.PrimitiveCount);
                w.Write7BitEncodedInt(0);
                w.Write7BitEncodedInt(xnb.AddSharedResource("VertexBufferReader", VertexBuffer(xnb, mesh)));
                w.Write7BitEncodedInt(xnb.AddSharedResource("IndexBufferReader", IndexBuffer(mesh)));
                if (effect == 0)
                    effect = xnb.AddSharedResource("BasicEffectReader", BasicEffect(texture));
                w.Write7BitEncodedInt(effect);
            }
            w.Write((byte)1);
            w.Write7BitEncodedInt(0);
            xnb.Save(path);
        }

        static byte[] VertexBuffer(XnbWriter xnb, Mesh mesh)
        {
            MemoryStream s = new MemoryStream();
            BinaryWriter w = new BinaryWriter(s);
            // Raw VertexDeclaration (its reader must be listed in the file): stride 32, then
            // Position (Vector3), Normal (Vector3), TextureCoordinate (Vector2).
            xnb.Reader("VertexDeclarationReader");
            w.Write(32);
            w.Write(3);
            foreach (int[] e in new[] { new[] { 0, 2, 0 }, new[] { 12, 2, 3 }, new[] { 24, 1, 2 } })
            {
                w.Write(e[0]);
                w.Write(e[1]);
                w.Write(e[2]);
                w.Write(0);
            }
            w.Write((uint)(mesh.Vertices.Count / 8));
            foreach (float f in mesh.Vertices)
                w.Write(f);
            return s.ToArray();
        }

        static byte[] IndexBuffer(Mesh mesh)
        {
            MemoryStream s = new MemoryStream();
            BinaryWriter w = new BinaryWriter(s);
            w.Write(true);
            w.Write(mesh.Indices.Count * 2);
            foreach (ushort i in mesh.Indices)
                w.Write(i);
            return s.ToArray();
        }

        static byte[] BasicEffect(string texture)
        {
            MemoryStream s = new MemoryStream();
            BinaryWriter w = new BinaryWriter(s);
            w.Write(texture);
            foreach (float f in new float[] { 1, 1, 1, 0, 0, 0, 0, 0, 0, 16, 1 })
                w.Write(f);
            w.Write(false);
            return s.ToArray();
        }
    }
}
