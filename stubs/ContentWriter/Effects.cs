// Stand-in for the game's missing HLSL effects: plain GLSL versions with the parameters and
// techniques the game's code sets. Positions go through the matrices the callers set and the
// colour is flat, except for the voxel effect, which places each cube from the voxel data texture.
namespace ContentWriter
{
    static class Effects
    {
        const byte Position = 0, Colour = 1;

        const string FlatColourPixelShader =
            "void main()\n{\n\tgl_FragColor = vFrontColor;\n}\n";

        /// <summary>ConstructedModels: the editor grid, lines in their vertex colours.</summary>
        public static EffectDefinition Grid()
        {
            return new EffectDefinition
            {
                Parameters = new[] { Param.Matrix("World"), Param.Matrix("View"), Param.Matrix("Projection") },
                Shaders = new[]
                {
                    new Shader
                    {
                        IsVertex = true,
                        Uniforms = new[] { "World", "View", "Projection" },
                        Attributes = new[] { ("vs_v0", Position, (byte)0), ("vs_v1", Colour, (byte)0) },
                        Glsl = "void main()\n{\n" +
                               "\tgl_Position = transform(transform(transform(vs_v0, World), View), Projection);\n" +
                               "\tvFrontColor = vs_v1;\nFIXUP;\n}\n"
                    },
                    new Shader { Glsl = FlatColourPixelShader }
                },
                Techniques = new[] { ("Grid", 0, 1) }
            };
        }

        /// <summary>OceanEffect: the ocean plane in the ocean colour.</summary>
        public static EffectDefinition Ocean()
        {
            return new EffectDefinition
            {
                Parameters = new[]
                {
                    Param.Matrix("World"), Param.Matrix("View"), Param.Matrix("Projection"),
                    Param.Vector("OceanColor", 3),
                    Param.Float("animOcean"), Param.Float("WaterReflectRot"), Param.Float("nWaterTexRepeats"),
                    Param.Float("ReflectionStrength"), Param.Float("SpecularPower"),
                    Param.Vector("EyePosition", 3), Param.Vector("EyeDirection", 3), Param.Vector("DirLight0Direction", 3),
                    Param.Vector("AmbientLightColor", 3), Param.Vector("DirLight0DiffuseColor", 3),
                    Param.Vector("DirLight0SpecularColor", 3), Param.Vector("FogColor", 3),
                    Param.Texture("OceanNormalmap"), Param.Texture("OceanNormalmap2"), Param.Texture("ReflectionTex")
                },
                Shaders = new[]
                {
                    new Shader
                    {
                        IsVertex = true,
                        Uniforms = new[] { "World", "View", "Projection" },
                        Attributes = new[] { ("vs_v0", Position, (byte)0) },
                        Glsl = "void main()\n{\n" +
                               "\tgl_Position = transform(transform(transform(vs_v0, World), View), Projection);\nFIXUP;\n}\n"
                    },
                    new Shader
                    {
                        Uniforms = new[] { "OceanColor" },
                        Glsl = "void main()\n{\n\tgl_FragColor = vec4(ps_uniforms_vec4[OceanColor].xyz, 1.0);\n}\n"
                    }
                },
                Techniques = new[] { ("Ocean", 0, 1) }
            };
        }

        /// <summary>
        /// ColourPalette: pixel shaders only, drawn through SpriteBatch's own vertex shader.
        /// Technique 1 is the saturation/value square for SquaresHue, technique 2 the hue strip.
        /// </summary>
        public static EffectDefinition ColourPalette()
        {
            const string hsv =
                "vec3 hsv(float h, float s, float v)\n{\n" +
                "\tvec3 k = clamp(abs(fract(h + vec3(0.0, 2.0 / 3.0, 1.0 / 3.0)) * 6.0 - 3.0) - 1.0, 0.0, 1.0);\n" +
                "\treturn v * mix(vec3(1.0), k, s);\n}\n";
            return new EffectDefinition
            {
                Parameters = new[] { Param.Float("SquaresHue") },
                Shaders = new[]
                {
                    new Shader { Glsl = FlatColourPixelShader },
                    new Shader
                    {
                        Uniforms = new[] { "SquaresHue" },
                        Glsl = hsv + "void main()\n{\n" +
                               "\tgl_FragColor = vec4(hsv(ps_uniforms_vec4[SquaresHue].x, 1.0 - vTexCoord0.y, vTexCoord0.x), 1.0) * vFrontColor;\n}\n"
                    },
                    new Shader
                    {
                        Glsl = hsv + "void main()\n{\n\tgl_FragColor = vec4(hsv(vTexCoord0.y, 1.0, 1.0), 1.0) * vFrontColor;\n}\n"
                    }
                },
                Techniques = new[] { ("Plain", -1, 0), ("SaturationValue", -1, 1), ("Hue", -1, 2) }
            };
        }

        /// <summary>
        /// VoxRendererEffect: each vertex carries only its index. Cube = index / 36 and corner =
        /// index % 36; the cube's two texels in CubeDataTexture give its position and colour, and
        /// CubeVertexIndexRemap picks the corner's vertex in CubeVerts and its light in
        /// CubeVertexDiffuse.
        /// </summary>
        public static EffectDefinition Voxels()
        {
            return new EffectDefinition
            {
                Parameters = new[]
                {
                    Param.Matrix("WorldViewProj"),
                    Param.Vector("CubeVerts", 4, 24),
                    Param.Float("CubeVertexIndexRemap", 36),
                    Param.Vector("CubeVertexDiffuse", 3, 24),
                    Param.Vector("CubeVertexTexCoords", 2, 24),
                    Param.Vector("CubeVertexNormals", 3, 24),
                    Param.Texture("CubeDataTexture"), Param.Texture("PatternTexture"),
                    Param.Vector("eyePosition", 3), Param.Vector("eyeDirection", 3),
                    Param.Vector("DirLight0Direction", 3), Param.Vector("DirLight0SpecularColor", 3),
                    Param.Float("SpecularPower")
                },
                Shaders = new[]
                {
                    new Shader
                    {
                        IsVertex = true,
                        Uniforms = new[] { "WorldViewProj", "CubeVerts", "CubeVertexIndexRemap", "CubeVertexDiffuse" },
                        Attributes = new[] { ("vs_v0", Position, (byte)0) },
                        Glsl = "uniform sampler2D CubeDataTexture;\n" +
                               "vec4 texel(float i)\n{\n" +
                               "\tfloat y = floor((i + 0.5) / 512.0);\n" +
                               "\treturn texture2DLod(CubeDataTexture, vec2(i - y * 512.0 + 0.5, y + 0.5) / 512.0, 0.0);\n}\n" +
                               "void main()\n{\n" +
                               "\tfloat cube = floor((vs_v0.x + 0.5) / 36.0);\n" +
                               "\tint corner = int(floor(vs_v0.x - cube * 36.0 + 0.5));\n" +
                               "\tint vertex = int(vs_uniforms_vec4[CubeVertexIndexRemap + corner].x + 0.5);\n" +
                               "\tvec4 positionAndPattern = texel(cube * 2.0);\n" +
                               "\tvec4 colour = texel(cube * 2.0 + 1.0);\n" +
                               "\tvec3 position = positionAndPattern.xyz + vs_uniforms_vec4[CubeVerts + vertex].xyz;\n" +
                               "\tgl_Position = transform(vec4(position, 1.0), WorldViewProj);\n" +
                               "\tvFrontColor = vec4(clamp(colour.rgb * vs_uniforms_vec4[CubeVertexDiffuse + vertex].rgb, 0.0, 1.0), 1.0);\nFIXUP;\n}\n"
                    },
                    new Shader
                    {
                        Glsl = FlatColourPixelShader,
                        Samplers = new[]
                        {
                            new Sampler { Parameter = "CubeDataTexture", Slot = 0, PointClamp = true },
                            new Sampler { Parameter = "PatternTexture", Slot = 1 }
                        }
                    }
                },
                Techniques = new[] { ("Voxels", 0, 1) }
            };
        }
    }
}
