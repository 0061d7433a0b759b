// Stand-in for the content pipeline steps that cannot run on these machines (the effect compiler
// needs Windows tools, and the model importer does not load on Arm): writes the game's effects and
// plain placeholder models as .xnb files into the folder given as the argument.
using System.IO;
using System.Linq;
using System.Numerics;

namespace ContentWriter
{
    static class Program
    {
        static Vector3 Cube(float size) { return new Vector3(size / 2); }

        /// <summary>A cross of three bars, each length long and width thick, through the origin.</summary>
        static Mesh Cross(float length, float width)
        {
            Mesh mesh = new Mesh();
            Vector3 bar = new Vector3(length, width, width) / 2;
            mesh.Box(-bar, bar);
            mesh.Box(-new Vector3(bar.Y, bar.X, bar.Z), new Vector3(bar.Y, bar.X, bar.Z));
            mesh.Box(-new Vector3(bar.Z, bar.Y, bar.X), new Vector3(bar.Z, bar.Y, bar.X));
            return mesh;
        }

        static void Main(string[] args)
        {
            string folder = args[0];
            Directory.CreateDirectory(folder);

            EffectWriter.Write(Path.Combine(folder, "ConstructedModels.xnb"), Effects.Grid(), 1);
            EffectWriter.Write(Path.Combine(folder, "OceanEffect.xnb"), Effects.Ocean(), 2);
            EffectWriter.Write(Path.Combine(folder, "ColourPalette.xnb"), Effects.ColourPalette(), 3);
            EffectWriter.Write(Path.Combine(folder, "VoxRendererEffect.xnb"), Effects.Voxels(), 4);

            ModelWriter.Write(Path.Combine(folder, "SkyUnitRadius.xnb"), new[] { new Mesh().Box(-Cube(2), Cube(2), true) }, "SkyAlien");
            ModelWriter.Write(Path.Combine(folder, "Ocean.xnb"), new[] { new Mesh().Quad() }, "");

            // Filled brush cursors 0 to 7: 1M, 2M, 3M cross, 3M, 4M cross, 4M, 5M cross, 5M.
            Mesh[] cursors =
            {
                new Mesh().Box(-Cube(1), Cube(1)), new Mesh().Box(-Cube(2), Cube(2)),
                Cross(3, 1), new Mesh().Box(-Cube(3), Cube(3)),
                Cross(4, 2), new Mesh().Box(-Cube(4), Cube(4)),
                Cross(5, 1).Box(-Cube(3), Cube(3)), new Mesh().Box(-Cube(5), Cube(5))
            };
            ModelWriter.Write(Path.Combine(folder, "Cursors.xnb"), cursors, "");

            // Brush outlines: a unit cube (scaled by the game for the plain brushes), the bounds
            // of the 3M, 4M and 5M crosses, and a unit axis cross.
            Mesh[] lines = new[] { 1f, 3f, 4f, 5f }.Select(size => new Mesh().WireBox(-Cube(size), Cube(size)))
                .Append(new Mesh().AxisCross(0.5f)).ToArray();
            ModelWriter.Write(Path.Combine(folder, "Cursors_Lines.xnb"), lines, "");
        }
    }
}
