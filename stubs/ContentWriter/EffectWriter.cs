// Stand-in for MonoGame's effect compiler (which needs Windows tools): writes an effect in
// MonoGame's OpenGL effect format (MGFX version 10, GLSL text) inside an .xnb, declaring the
// parameters, constant buffers, samplers and techniques that the game's code uses.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ContentWriter
{
    enum ParamClass : byte { Scalar, Vector, Matrix, Object }
    enum ParamType : byte { Single = 3, Texture2D = 7 }

    class Param
    {
        public string Name;
        public ParamClass Class;
        public ParamType Type;
        public byte Rows, Columns;
        public int Elements;

        /// <summary>Constant buffer rows (vec4 registers) the parameter takes.</summary>
        public int RegisterCount
        {
            get
            {
                int each = Class == ParamClass.Matrix ? Columns : Rows;
                return Elements > 0 ? Elements * each : each;
            }
        }

        public static Param Float(string name, int elements = 0) { return new Param { Name = name, Class = ParamClass.Scalar, Type = ParamType.Single, Rows = 1, Columns = 1, Elements = elements }; }
        public static Param Vector(string name, byte size, int elements = 0) { return new Param { Name = name, Class = ParamClass.Vector, Type = ParamType.Single, Rows = 1, Columns = size, Elements = elements }; }
        public static Param Matrix(string name) { return new Param { Name = name, Class = ParamClass.Matrix, Type = ParamType.Single, Rows = 4, Columns = 4 }; }
        public static Param Texture(string name) { return new Param { Name = name, Class = ParamClass.Object, Type = ParamType.Texture2D }; }
    }

    class Sampler
    {
        public string Parameter;
        public byte Slot;
        public bool PointClamp;
    }

    class Shader
    {
        public bool IsVertex;
        public string Glsl;
        /// <summary>Parameters placed in this shader's constant buffer, in register order.</summary>
        public string[] Uniforms = new string[0];
        public Sampler[] Samplers = new Sampler[0];
        /// <summary>Vertex attributes: name, usage (XNA VertexElementUsage) and usage index.</summary>
        public (string Name, byte Usage, byte Index)[] Attributes = new (string, byte, byte)[0];

        public string BufferName { get { return IsVertex ? "vs_uniforms_vec4" : "ps_uniforms_vec4"; } }
    }

    class EffectDefinition
    {
        public Param[] Parameters;
        public Shader[] Shaders;
        /// <summary>One pass per technique: vertex and pixel shader index (-1 for none).</summary>
        public (string Name, int VertexShader, int PixelShader)[] Techniques;
    }

    static class EffectWriter
    {
        const string Fixup =
            "\tgl_Position.y = gl_Position.y * posFixup.y;\n" +
            "\tgl_Position.xy += posFixup.zw * gl_Position.ww;\n" +
            "\tgl_Position.z = gl_Position.z * 2.0 - gl_Position.w;\n";

        public static void Write(string path, EffectDefinition effect, int effectKey)
        {
            List<string> names = effect.Parameters.Select(p => p.Name).ToList();

            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body, Encoding.UTF8);

            // Header.
            w.Write(Encoding.ASCII.GetBytes("MGFX"));
            w.Write((byte)10);
            w.Write((byte)0);
            w.Write(effectKey);

            // One constant buffer for each shader that has uniforms.
            List<Shader> buffered = effect.Shaders.Where(s => s.Uniforms.Length > 0).ToList();
            w.Write(buffered.Count);
            foreach (Shader s in buffered)
            {
                w.Write(s.BufferName);
                w.Write((short)(Registers(effect, s) * 16));
                w.Write(s.Uniforms.Length);
                foreach (var (u, register) in Layout(effect, s))
                {
                    w.Write(names.IndexOf(u));
                    w.Write((ushort)(register * 16));
                }
            }

            w.Write(effect.Shaders.Length);
            foreach (Shader s in effect.Shaders)
            {
                // The GLSL goes in as written and is not compiled or checked, whereas MonoGame's
                // effect compiler produces it from HLSL and fails on source that does not compile;
                // a mistake here shows only at run time.
                byte[] glsl = Encoding.ASCII.GetBytes(Source(effect, s));
                w.Write(s.IsVertex);
                w.Write(glsl.Length);
                w.Write(glsl);
                w.Write((byte)s.Samplers.Length);
                foreach (Sampler sampler in s.Samplers)
                {
                    w.Write((byte)0);
                    w.Write(sampler.Slot);
                    w.Write(sampler.Slot);
                    w.Write(sampler.PointClamp);
                    if (sampler.PointClamp)
                    {
                        w.Write(new byte[] { 1, 1, 1, 0, 0, 0, 0, 1 });
                        w.Write(0);
                        w.Write(0);
                        w.Write(0f);
                    }
                    w.Write(sampler.Parameter);
                    w.Write((byte)names.IndexOf(sampler.Parameter));
                }
                int buffer = buffered.IndexOf(s);
                if (buffer < 0)
                    w.Write((byte)0);
                else
                {
                    w.Write((byte)1);
                    w.Write((byte)buffer);
                }
                w.Write((byte)s.Attributes.Length);
                foreach (var a in s.Attributes)
                {
                    w.Write(a.Name);
                    w.Write(a.Usage);
                    w.Write(a.Index);
                    w.Write((short)0);
                }
            }

            w.Write(effect.Parameters.Length);
            foreach (Param p in effect.Parameters)
                WriteParameter(w, p, p.Name);

            w.Write(effect.Techniques.Length);
            // Each technique gets one pass, P0, with no annotations and no blend, depth-stencil or
            // rasterizer state, whereas MonoGame's compiler keeps every pass an effect declares,
            // with its name and render states.
            foreach (var t in effect.Techniques)
            {
                w.Write(t.Name);
                w.Write(0);
                w.Write(1);
                w.Write("P0");
                w.Write(0);
                w.Write(t.VertexShader);
                w.Write(t.PixelShader);
                w.Write(false);
                w.Write(false);
                w.Write(false);
            }
            w.Write(Encoding.ASCII.GetBytes("MGFX"));

            XnbWriter xnb = new XnbWriter();
            xnb.Out.Write7BitEncodedInt(xnb.Reader("EffectReader"));
            xnb.Out.Write((int)body.Length);
            xnb.Out.Write(body.ToArray());
            xnb.Save(path);
        }

        /// <summary>
        /// Each uniform of the shader with its first register, in buffer order; the buffer
        /// description and the GLSL defines both come from here, so they agree.
        /// </summary>
        static IEnumerable<(string Name, int Register)> Layout(EffectDefinition effect, Shader s)
        {
            int register = 0;
            foreach (string u in s.Uniforms)
            {
                yield return (u, register);
                register += effect.Parameters.First(p => p.Name == u).RegisterCount;
            }
        }

        static int Registers(EffectDefinition effect, Shader s)
        {
            return s.Uniforms.Sum(u => effect.Parameters.First(p => p.Name == u).RegisterCount);
        }

        /// <summary>
        /// Each parameter gets an empty semantic, no annotations and all-zero initial data, whereas
        /// MonoGame's effect compiler stores the semantic, annotations and initial values declared
        /// in the effect source.
        /// </summary>
        static void WriteParameter(BinaryWriter w, Param p, string name)
        {
            w.Write((byte)p.Class);
            w.Write((byte)p.Type);
            w.Write(name);
            w.Write("");
            w.Write(0);
            w.Write(p.Rows);
            w.Write(p.Columns);
            w.Write(p.Elements);
            for (int i = 0; i < p.Elements; i++)
                WriteParameter(w, new Param { Class = p.Class, Type = p.Type, Rows = p.Rows, Columns = p.Columns }, "");
            w.Write(0);
            if (p.Elements == 0 && p.Type == ParamType.Single)
            {
                for (int i = 0; i < p.Rows * p.Columns; i++)
                    w.Write(0f);
            }
        }

        /// <summary>
        /// The shader text with its constant buffer declared and, for each parameter in it, a
        /// define giving the parameter's first register.
        /// </summary>
        static string Source(EffectDefinition effect, Shader s)
        {
            StringBuilder sb = new StringBuilder();
            if (s.Uniforms.Length > 0)
            {
                sb.Append("uniform vec4 ").Append(s.BufferName).Append('[').Append(Registers(effect, s)).Append("];\n");
                foreach (var (u, register) in Layout(effect, s))
                    sb.Append("#define ").Append(u).Append(' ').Append(register).Append('\n');
            }
            if (s.IsVertex)
            {
                sb.Append("uniform vec4 posFixup;\n");
                sb.Append("vec4 transform(vec4 p, int m) { return vec4(dot(p, vs_uniforms_vec4[m]), dot(p, vs_uniforms_vec4[m + 1]), dot(p, vs_uniforms_vec4[m + 2]), dot(p, vs_uniforms_vec4[m + 3])); }\n");
                foreach (var a in s.Attributes)
                    sb.Append("attribute vec4 ").Append(a.Name).Append(";\n");
            }
            sb.Append("varying vec4 vFrontColor;\nvarying vec4 vTexCoord0;\n");
            sb.Append(s.Glsl.Replace("FIXUP;\n", Fixup));
            return sb.ToString();
        }
    }
}
