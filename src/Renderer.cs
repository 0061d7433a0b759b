/*
 * Renders the editor's 3D scene with XNA and keeps the scene's global lighting as static fields
 * that other renderers read. LoadAndInitialiseContent must run once, with the device and content
 * manager, before Update or Draw. It loads the ocean, sky and cursor models, builds the cursor
 * depth and rasterizer states, loads the constructed models and the block world renderer, and then
 * applies the alien scene setting. Each frame, Draw resets device state and draws the voxels, then
 * the sky and ocean unless the scene is sterile, then the editor cursors, voxel tools and debug
 * markers. Each lighting preset writes the key, fill, rim and ambient fields, rescales the diffuse
 * strengths to a target total, and asks blockWorldRenderer to relight cube vertices.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using EddsXNAPatternsV2; // GenerateRandom

namespace VelsaTix {
    public static class Renderer {

        /// <summary>
        /// Set only by LoadAndInitialiseContent. Every draw method and SetDeviceState_BacktoDefault
        /// dereference it, so none of them may run before that call.
        /// </summary>
        public static GraphicsDevice graphicsDevice = null;
        public static SpriteBatch spriteBatch = null;
        public static ContentManager contentManager = null;

        public static Model oceanModel = null;
        public static Model skyModel = null;
        /// <summary>
        /// Line meshes indexed 0 to 4 by DrawCursor_Skeleton and the unit-cross helpers. Each
        /// mesh's first part is drawn as a line list from its own vertex and index buffers.
        /// </summary>
        public static Model cursorsSkeleModel = null;
        /// <summary>
        /// Filled cursor meshes, indexed directly by the brush number 0 to 7 in
        /// DrawCursor_FilledModel.
        /// </summary>
        public static Model cursorsModel = null;
        /// <summary>
        /// Its grid is drawn only while the camera is in editor mode.
        /// </summary>
        private static ConstructedModels miscModels = new ConstructedModels();

        // editing cursors settings
        public static DepthStencilState cursorSkeletonDepthState = null;
        public static RasterizerState cursorSkeletonRasterizerState = null;

        // ocean
        public static Effect    oceanEffect = null;
        public static Texture2D oceanNormalmap = null;
        public static Texture2D oceanNormalmap2 = null;

        public static Texture2D skyAlienTex = null;
        public static Texture2D skyEarthTex = null;

        /// <summary>
        /// Ocean animation phase in [0, 1). DrawOcean advances it on each call and passes it to the
        /// ocean shader.
        /// </summary>
        public static float animOcean = 0;

        /// <summary>
        /// Each light keeps its colour and its strength apart. The GetLight_ getters multiply them,
        /// so rescaling a strength never changes the stored colour.
        /// </summary>
        public static Vector3 AmbientLightColour = Color.White.ToVector3();
        public static float AmbientLightStrength = 1.0f;

        /// <summary>
        /// Light directions are normalised by the SetLight methods. The ocean shader reads only
        /// KeyLightDirection.
        /// </summary>
        public static Vector3 KeyLightDirection = Vector3.UnitZ;
        public static Vector3 KeyLightDiffuseColour = Color.White.ToVector3();
        public static float KeyLightDiffuseStrength = 1.0f;

        public static Vector3 KeyLightSpecularColour = Color.White.ToVector3();
        public static float KeyLightSpecularStrength = 1.0f;

        public static Vector3 FillLightDirection = Vector3.UnitZ;
        public static Vector3 FillLightColour = Color.White.ToVector3();
        public static float FillLightStrength = 1.0f;

        public static Vector3 RimLightDirection = Vector3.UnitZ;
        public static Vector3 RimLightColour = Color.White.ToVector3();
        public static float RimLightStrength = 1.0f;

        /// <summary>
        /// Offsets added to each preset's ambient strength and diffuse target.
        /// Debug_SetLights_ColourCorrection reapplies the current preset so that changed offsets
        /// take effect.
        /// </summary>
        public static float ColourCorrection_AmbientLightStrength = 0;
        public static float ColourCorrection_DiffuseLightStrength = 0;

        // renderers
        public static BlockWorldRenderer blockWorldRenderer = new BlockWorldRenderer();

        /// <summary>
        /// Runs before the first use of Renderer, after the field initialisers, so
        /// blockWorldRenderer already exists. The lighting fields therefore hold the earth sunset
        /// preset before any content loads.
        /// </summary>
        static Renderer() {
            SetLights_EarthSunset();
        }

        /// <summary>
        /// The order matters. The ocean, sky and textures must be loaded before
        /// UI_SetSceneSetting_Alien, which writes sky and ocean effect parameters. The block world
        /// renderer must be loaded before that call too, because the alien lighting preset relights
        /// its cube vertices.
        /// </summary>
        public static void LoadAndInitialiseContent(GraphicsDevice graphicsDev, ContentManager content) {

            graphicsDevice = graphicsDev;
            contentManager = content;
            spriteBatch = new SpriteBatch(graphicsDevice);

            // the static items
            LoadAnInitaliseOcean();
            // The sky is a unit-radius model; DrawSkybox scales it by 1000 around the camera.
            skyModel = contentManager.Load<Model>("SkyUnitRadius");
            cursorsSkeleModel = contentManager.Load<Model>("Cursors_Lines");
            cursorsModel = contentManager.Load<Model>("Cursors");

            // editing cursors settings
            cursorSkeletonDepthState = Create_CursorSkeletonDepthState();
            cursorSkeletonRasterizerState = Create_CursorSkeletonRasterizerState();


            // constructed models...
            miscModels.LoadAndInitialiseContent(graphicsDev, content);
            // Loaded before the scene setting below, which calls LightCubeVertices on it.
            blockWorldRenderer.LoadContent(graphicsDevice, contentManager);

            // The scene starts in the alien setting. This replaces the earth sunset lighting set
            // by the static constructor.
            UI_SetSceneSetting_Alien();
        }

        /// <summary>
        /// Builds a depth state that copies every stencil setting from DepthStencilState.Default.
        /// It changes only the depth test, to pass on equal depth without writing.
        /// DrawCursor_FilledModel uses it for its second, tinted pass, so only the pixels that won
        /// the first depth-only pass are tinted.
        /// </summary>
        private static DepthStencilState Create_CursorSkeletonDepthState() {
            DepthStencilState Res = new DepthStencilState();
            DepthStencilState def = DepthStencilState.Default;

            Res.CounterClockwiseStencilDepthBufferFail = def.CounterClockwiseStencilDepthBufferFail;
            Res.CounterClockwiseStencilFail = def.CounterClockwiseStencilFail;
            Res.CounterClockwiseStencilFunction = def.CounterClockwiseStencilFunction;
            Res.CounterClockwiseStencilPass = def.CounterClockwiseStencilPass;

            Res.DepthBufferEnable = true;
            // With Equal, a fragment passes only where the depth buffer already holds exactly its
            // own depth, so the same geometry must have been drawn first with depth writes on.
            Res.DepthBufferFunction = CompareFunction.Equal;
            Res.DepthBufferWriteEnable = false;

            Res.ReferenceStencil = def.ReferenceStencil;
            Res.StencilDepthBufferFail = def.StencilDepthBufferFail;
            Res.StencilEnable = def.StencilEnable;
            Res.StencilFail = def.StencilFail;
            Res.StencilFunction = def.StencilFunction;
            Res.StencilMask = def.StencilMask;
            Res.StencilPass = def.StencilPass;
            Res.StencilWriteMask = def.StencilWriteMask;
            Res.TwoSidedStencilMode = def.TwoSidedStencilMode;


            return Res;
        }

        /// <summary>
        /// Counter-clockwise culling, solid fill, no depth bias and multisampling on. Apart from
        /// the explicit multisample flag, this matches the culling of
        /// RasterizerState.CullCounterClockwise.
        /// </summary>
        private static RasterizerState Create_CursorSkeletonRasterizerState() {
            RasterizerState Res = new RasterizerState();
            RasterizerState RasterizerStateDefault = RasterizerState.CullCounterClockwise;

            Res.CullMode = CullMode.CullCounterClockwiseFace;
            Res.DepthBias = 0;
            Res.FillMode = FillMode.Solid;
            Res.MultiSampleAntiAlias = true;
            Res.ScissorTestEnable = false;
            Res.SlopeScaleDepthBias = 0;

            return Res;
        }

        /// <summary>
        /// Loads the ocean model and its custom effect, both water normal maps and both sky
        /// textures. It then binds the effect to the ocean's first mesh part. The sky textures are
        /// loaded here because the ocean reflects whichever one is active.
        /// </summary>
        private static void LoadAnInitaliseOcean() {

            oceanModel = contentManager.Load<Model>("Ocean");
            oceanEffect = contentManager.Load<Effect>("OceanEffect");
            oceanNormalmap = contentManager.Load<Texture2D>("WaterNormal1");
            oceanNormalmap2 = contentManager.Load<Texture2D>("WaterNormal2");
            skyAlienTex = contentManager.Load<Texture2D>("SkyAlien");
            skyEarthTex = contentManager.Load<Texture2D>("SkySunset");


            // Replaces the model's built-in effect so that Meshes[0].Draw in DrawOcean renders
            // with the ocean shader.
            oceanModel.Meshes[0].MeshParts[0].Effect = oceanEffect;
            oceanEffect.CurrentTechnique = oceanEffect.Techniques[0];
            oceanEffect.Parameters["OceanNormalmap"].SetValue(oceanNormalmap);
            oceanEffect.Parameters["OceanNormalmap2"].SetValue(oceanNormalmap2);
            // The starting reflection matches the alien sky. UI_SetSceneSetting_Earth and
            // UI_SetSceneSetting_Alien swap it along with the sky texture.
            oceanEffect.Parameters["ReflectionTex"].SetValue(skyAlienTex);
        }

        
        /// <summary>
        /// Updates the canvas first, then the block world renderer, once per frame before Draw.
        /// </summary>
        public static void Update() {
            Canvas.Update(); // the cursor
            blockWorldRenderer.Update();
        }

        /// <summary>
        /// Later draws rely on the depth buffer filled by earlier ones. The voxels come first, so
        /// the sky, ocean and cursors are depth-tested against them. Cursor methods reset device
        /// state themselves because earlier draws change blend, depth and sampler state.
        /// </summary>
        public static void Draw() {

            SetDeviceState_BacktoDefault();

            blockWorldRenderer.DrawVoxels(SceneCamera.ViewProjectionMatrix, SceneCamera.EyePosition, SceneCamera.EyeDirection);

            // The sterile setting draws neither sky nor ocean, only the voxels and editor
            // overlays.
            if (EditorState.activeSceneSetting != EditorStateSceneSetting.SettingSterile) {
                DrawSkybox();
            }

            if (EditorState.activeSceneSetting != EditorStateSceneSetting.SettingSterile) {
                DrawOcean(SceneCamera.ViewProjectionMatrix, SceneCamera.EyePosition, SceneCamera.EyeDirection);
            }


            // Editor camera mode draws the grid, the placement cursor, the pivot cross and the
            // graticule. Each cursor method returns early when its own condition is not met.
            if (EditorState.IsCameraInEditorMode()) {
                miscModels.DrawGrid();
                DrawCursor();
                DrawCursor_ForPivoting();
                DrawCursor_Graticule();
            }

            // In Spidey mode the graticule and the cling anchor are drawn as well. This is in
            // addition to any editor-mode draws above.
            if (EditorState.activeCameraMode == EditorStateCameraMode.Spidey) {
                DrawCursor_Graticule();
                DrawCursor_ForSpideyAnchor();
            }

            Canvas.voxelTools.Draw();

            // canvas debug info
            Canvas.Debug_DrawCursorStuff();
        }

        /// <summary>
        /// The sky is drawn unlit: emissive white and zero diffuse, so the texture shows at its own
        /// colours.
        /// </summary>
        private static void DrawSkybox() {

            SetDeviceState_BacktoDefault();

            BasicEffect skyEffect = skyModel.Meshes[0].Effects[0] as BasicEffect;

            skyEffect.EmissiveColor = new Vector3(1, 1, 1);
            skyEffect.DiffuseColor = new Vector3(0, 0, 0);

            // Enabling lighting will remove any texturing
            skyEffect.LightingEnabled = false;
            skyEffect.PreferPerPixelLighting = false;

            // The sky's centre sits at a fixed height while following the eye in X and Z. Moving
            // the camera horizontally never brings it nearer the sky's edge.
            float groundLevel = -7.5f;

            // Scale 1000 times the unit radius gives a dome of radius 1000. View is identity
            // because the combined view-projection matrix goes in the projection slot.
            skyModel.Draw(Matrix.CreateScale(1000) *
                          Matrix.CreateTranslation(SceneCamera.EyePosition.X, groundLevel, SceneCamera.EyePosition.Z),
                          Matrix.Identity,
                          SceneCamera.ViewProjectionMatrix
                          );
        }


        private static void DrawCursor_Graticule() {
            UIRenderer.DrawCursor_Graticule();
        }

        /// <summary>
        /// Offset from a cell's corner to where a cursor model is placed. Brushes 1, 4 and 5 get
        /// (1,1,1); every other index gets the cell centre (0.5,0.5,0.5). For example, brush 4 at
        /// cell (3,0,2) draws at (4,1,3).
        /// </summary>
        public static Vector3 GetCursorModelOffset(int i) {

            if (i == 1 || i == 4 || i == 5) return new Vector3(1, 1, 1);

            return new Vector3(0.5f, 0.5f, 0.5f);
        }

        /// <summary>
        /// Draws the brush cursor at the cursor cell, and a second copy at the snapped neighbour
        /// cell when snapping applies. Each copy gets a translucent fill and a line skeleton.
        /// Nothing is drawn while the cursor is off the canvas or the camera is pivoting.
        /// </summary>
        private static void DrawCursor() {

            if (SceneCamera.IsCursorOnCanvas == false) return;

            if (SceneCamera.IsPivoting == true) return;

            bool drawSnappingMarker = false;
            bool colPickMode = SceneCamera.IsPickingColour;

            // here I am doing two draws for the overlayed platforms
            // so rather than putting a draw state change between the
            // two draws they are both in an unchanging state block
            SetDeviceState_BacktoDefault();

            // colour gizmo
            Color colCursor = ColourScheme.GetColour_Color(ColorSchemeNames.LogoOrange);
            Color colSnap = ColourScheme.GetColour_Color(ColorSchemeNames.UIButtonSelected);

            // cursor
            Vector3 curPos = SceneCamera.GetCursorPos_DiscreteVec3();

            // snapping
            Vector3 snapPos = new Vector3();
            // The snapped position is drawn only when a valid neighbour exists, brush snapping is
            // on and the active tool is Pen. Otherwise snapPos stays at the origin and is not
            // drawn.
            CDSnappingCollision csnap = SceneCamera.CursorPosition_Snapped;

            // update the ui markers
            if (csnap.HaveValidNeighbouringCube()) {
                snapPos = csnap.selectedNeighbourToAdd.ToVec3();
                drawSnappingMarker = EditorState.isBrushSnappingOn;
                if (EditorState.activeTool != EditorStateTool.Pen)
                    drawSnappingMarker = false;
            }

            // The brush index chooses both the model offset and the meshes. Before use it is
            // passed through Range with bounds 0 and 8.
            int ibrush = EditorState.GetActiveBrushIndex();

            // In colour-pick mode, brush 0 is used, the snap marker is off and the filled cursor
            // is skipped below. Only the skeleton of brush 0 is drawn at the cursor.
            if (colPickMode == true) {

                // just skip out the snapping, kindof works
                // but is a bit weird on the pc
                ibrush = 0;
                drawSnappingMarker = false;
            }

            // clamp
            ibrush = EddsXNAPatternsV2.GeneralMathsHelpers.Range(ibrush, 0, 8);

            // get animated shape
            Vector3 modelOffset = GetCursorModelOffset(ibrush);

            // start to draw
            Matrix viewProjMat = SceneCamera.ViewProjectionMatrix;

            // draw snap
            Matrix curCursorMat = Matrix.CreateTranslation(curPos + modelOffset);
            // Both markers use the same brush offset, so the snap marker has the same shape and
            // alignment as the cursor.
            Matrix snapMat = Matrix.CreateTranslation(snapPos + modelOffset);

            // Viewport is a struct, so vp is a copy. Depth range changes only take effect when it
            // is assigned back to the device.
            Viewport vp = graphicsDevice.Viewport;

            // draw marker under platform
            graphicsDevice.BlendState = BlendState.AlphaBlend;

            // The alpha blend set above lets the second, 0.3-alpha pass tint what is behind the
            // cursor.
            if (drawSnappingMarker == true) {

                // The first call draws with alpha 0 and normal depth writes, which lays down depth
                // without visible colour. The second tints only the pixels whose depth equals
                // that. Each visible pixel is tinted once, even where the model's faces overlap.
                DrawCursor_FilledModel(ibrush, ref snapMat, ref viewProjMat, true, colSnap);
                DrawCursor_FilledModel(ibrush, ref snapMat, ref viewProjMat, false, colSnap);
            }

            if (colPickMode == false) {

                DrawCursor_FilledModel(ibrush, ref curCursorMat, ref viewProjMat, true, colCursor);
                DrawCursor_FilledModel(ibrush, ref curCursorMat, ref viewProjMat, false, colCursor);
            }

            // The skeletons draw opaque with the default depth state.
            graphicsDevice.BlendState = BlendState.Opaque;

            // draw base skeleton z-over-write
            graphicsDevice.DepthStencilState = DepthStencilState.Default;
            // Narrowing the depth range to a maximum of 0.99998 maps the lines slightly nearer
            // than surfaces at the same spot. The skeleton then wins depth ties against the fill
            // and the voxel faces it outlines.
            vp.MinDepth = 0f;
            vp.MaxDepth = 0.99998f;
            graphicsDevice.Viewport = vp;

            if (drawSnappingMarker == true) {

                DrawCursor_Skeleton(ibrush, ref snapMat, ref viewProjMat, colSnap);
            }

            // The cursor skeleton is drawn in every mode that reaches here, including colour-pick
            // mode.
            DrawCursor_Skeleton(ibrush, ref curCursorMat, ref viewProjMat, colCursor);

            // restore settings... could clash with the 'chunk values'
            vp.MinDepth = 0f;
            // Puts the full 0 to 1 depth range back so that later draws are not compressed.
            vp.MaxDepth = 1f;
            graphicsDevice.Viewport = vp;
        }

        /// <summary>
        /// Draws a 1.5-scaled cross at the pivot target, only while the camera is pivoting.
        /// </summary>
        private static void DrawCursor_ForPivoting() {

            if (SceneCamera.IsPivoting == false) return;

            SetDeviceState_BacktoDefault();

            // colour gizmo
            Color col = ColourScheme.GetColour_Color(ColorSchemeNames.LogoOrange);

            // pivot position
            Vector3 piv = SceneCamera.PivotTarget;

            // draw
            Matrix viewProjMat = SceneCamera.ViewProjectionMatrix;
            Matrix curCursorMat = Matrix.CreateScale(1.5f) * Matrix.CreateTranslation(piv);

            DrawCursor_SkeletonUnitCross(ref curCursorMat, ref viewProjMat, col);
        }

        /// <summary>
        /// Draws the same cross at the centre of the cube the Spidey camera clings to, only when
        /// simDrawClingPos is set.
        /// </summary>
        private static void DrawCursor_ForSpideyAnchor() {

            if (SceneCamera.simDrawClingPos == false) return;

            SetDeviceState_BacktoDefault();

            // colour gizmo
            Color col = ColourScheme.GetColour_Color(ColorSchemeNames.LogoOrange);

            // pivot position
            Vector3 piv = SceneCamera.simClingPos.GetCenteOfCubeVec3();

            // draw
            Matrix viewProjMat = SceneCamera.ViewProjectionMatrix;
            Matrix curCursorMat = Matrix.CreateScale(1.5f) * Matrix.CreateTranslation(piv);

            DrawCursor_SkeletonUnitCross(ref curCursorMat, ref viewProjMat, col);
        }

        /// <summary>
        /// Draws one filled cursor mesh with the effect taken from mesh 0. justFillZ picks a
        /// depth-only pass (alpha 0, default depth) or a tint pass (alpha 0.3, equal-depth test).
        /// Negative brushes use mesh 0, and brushes above 7 draw nothing.
        /// </summary>
        private static void DrawCursor_FilledModel(int ibrush, ref Matrix curPosMat, ref Matrix viewProjMat, bool justFillZ, Color fillCol) {

            if (ibrush < 0) ibrush = 0;
            // Brush 8, the top of the 0 to 8 range used by DrawCursor, has no filled model and
            // returns here. Only its skeleton is drawn.
            if (ibrush > 7) return;


            BasicEffect effect;
            effect = cursorsModel.Meshes[0].Effects[0] as BasicEffect;

            effect.EmissiveColor = new Vector3(1, 1, 1);
            effect.DiffuseColor = new Vector3(0, 0, 0);

            if (justFillZ == true) {

                effect.Alpha = 0.0f;
                graphicsDevice.DepthStencilState = DepthStencilState.Default;

            } else {
            
                effect.Alpha = 0.3f;
                graphicsDevice.DepthStencilState = cursorSkeletonDepthState;
            }
            
            effect.World = curPosMat;
            effect.View = Matrix.Identity; // remember to change if yaw pitch roll change
            // The combined view-projection matrix goes in the projection slot, so View stays
            // identity.
            effect.Projection = viewProjMat;
            effect.DiffuseColor = new Vector3();
            effect.SpecularColor = new Vector3();
            effect.EmissiveColor = fillCol.ToVector3();

            ModelMesh mesh = cursorsModel.Meshes[ibrush];

            effect.CurrentTechnique = effect.Techniques[0];
            effect.CurrentTechnique.Passes[0].Apply();
            mesh.Draw();
        }
        
        private static void DrawCursor_Skeleton(int ibrush, ref Matrix curPosMat, ref Matrix viewProjMat, Color lineCol) {

            BasicEffect effect;
            effect = cursorsSkeleModel.Meshes[0].Effects[0] as BasicEffect;
            effect.EmissiveColor = new Vector3(1, 1, 1);
            effect.DiffuseColor = new Vector3(0, 0, 0);

            // Maps a brush to a skeleton mesh and scale. Brushes 0, 1, 3, 5 and 7 use mesh 0 at
            // scales 1, 2, 3, 4 and 5; brushes 2, 4 and 6 use meshes 1, 2 and 3 at scale 1; any
            // brush above 7 uses mesh 4. For example, brush 5 draws mesh 0 scaled four times about
            // the cursor position.
            int ibrushind = 0;
            float scal = 1;

            if (ibrush < 0) { ibrushind = 0; }
            else if (ibrush == 1) { ibrushind = 0; scal = 2f; }
            else if (ibrush == 2) { ibrushind = 1; scal = 1f; }
            else if (ibrush == 3) { ibrushind = 0; scal = 3f; }
            else if (ibrush == 4) { ibrushind = 2; scal = 1f; }
            else if (ibrush == 5) { ibrushind = 0; scal = 4f; }
            else if (ibrush == 6) { ibrushind = 3; scal = 1f; }
            else if (ibrush == 7) { ibrushind = 0; scal = 5f; }
            else if (ibrush > 7) { ibrushind = 4; scal = 1f; }

            float offset = 0;
            // Scaling before curPosMat grows the mesh about its own origin and only then moves it
            // to the cursor.
            effect.World = Matrix.CreateScale(scal + offset) * curPosMat;
            effect.View = Matrix.Identity; // remember to change if yaw pitch roll change
            effect.Projection = viewProjMat;
            effect.DiffuseColor = new Vector3();
            effect.SpecularColor = new Vector3();
            effect.EmissiveColor = lineCol.ToVector3();

            // draw wireframe
            ModelMeshPart mp0 = cursorsSkeleModel.Meshes[ibrushind].MeshParts[0];
            // The lines are drawn straight from this part's buffers rather than through mesh.Draw,
            // so the index data can be read as a line list.
            if (mp0 == null) return;

            graphicsDevice.SetVertexBuffer(mp0.VertexBuffer);
            graphicsDevice.Indices = mp0.IndexBuffer;

            effect.CurrentTechnique = effect.Techniques[0];
            effect.CurrentTechnique.Passes[0].Apply();
            // The part's primitive count is in triangles. PrimitiveCount*3 indices read as pairs
            // give PrimitiveCount*3/2 lines. For example, 12 triangles give 36 indices, which give
            // 18 lines.
            graphicsDevice.DrawIndexedPrimitives(PrimitiveType.LineList,
                                                 mp0.VertexOffset,
                                                 0,
                                                 mp0.NumVertices,
                                                 mp0.StartIndex,
                                                 mp0.PrimitiveCount * 3 / 2);

        }

        /// <summary>
        /// Draws skeleton mesh 4, the same mesh used for brushes above 7, with no extra scale.
        /// Callers pass the scale in curPosMat.
        /// </summary>
        private static void DrawCursor_SkeletonUnitCross(ref Matrix curPosMat, ref Matrix viewProjMat, Color col) {

            BasicEffect effect;
            effect = cursorsSkeleModel.Meshes[0].Effects[0] as BasicEffect;
            effect.EmissiveColor = new Vector3(1, 1, 1);
            effect.DiffuseColor = new Vector3(0, 0, 0);

            int ibrushind = 4;

            effect.World = curPosMat;
            effect.View = Matrix.Identity; // remember to change if yaw pitch roll change
            effect.Projection = viewProjMat;
            effect.DiffuseColor = new Vector3();
            effect.SpecularColor = new Vector3();
            effect.EmissiveColor = col.ToVector3();

            // draw wireframe
            ModelMeshPart mp0 = cursorsSkeleModel.Meshes[ibrushind].MeshParts[0];
            if (mp0 == null) return;

            graphicsDevice.SetVertexBuffer(mp0.VertexBuffer);
            graphicsDevice.Indices = mp0.IndexBuffer;

            effect.CurrentTechnique = effect.Techniques[0];
            effect.CurrentTechnique.Passes[0].Apply();
            graphicsDevice.DrawIndexedPrimitives(PrimitiveType.LineList,
                                                 mp0.VertexOffset,
                                                 0,
                                                 mp0.NumVertices,
                                                 mp0.StartIndex,
                                                 mp0.PrimitiveCount * 3 / 2);

        }

        /// <summary>
        /// Draws skeleton mesh 0 at whatever transform it is given. The debug markers use it to
        /// mark single cells.
        /// </summary>
        private static void DebugHelper_DrawUnitCross(ref Matrix curPosMat, ref Matrix viewProjMat, Color col) {

            BasicEffect effect;
            effect = cursorsSkeleModel.Meshes[0].Effects[0] as BasicEffect;
            effect.EmissiveColor = new Vector3(1, 1, 1);
            effect.DiffuseColor = new Vector3(0, 0, 0);

            int ibrushind = 0;

            effect.World = curPosMat;
            effect.View = Matrix.Identity; // remember to change if yaw pitch roll change
            effect.Projection = viewProjMat;
            effect.DiffuseColor = new Vector3();
            effect.SpecularColor = new Vector3();
            effect.EmissiveColor = col.ToVector3();

            // draw wireframe
            ModelMeshPart mp0 = cursorsSkeleModel.Meshes[ibrushind].MeshParts[0];
            if (mp0 == null) return;

            graphicsDevice.SetVertexBuffer(mp0.VertexBuffer);
            graphicsDevice.Indices = mp0.IndexBuffer;

            effect.CurrentTechnique = effect.Techniques[0];
            effect.CurrentTechnique.Passes[0].Apply();
            graphicsDevice.DrawIndexedPrimitives(PrimitiveType.LineList,
                                                 mp0.VertexOffset,
                                                 0,
                                                 mp0.NumVertices,
                                                 mp0.StartIndex,
                                                 mp0.PrimitiveCount * 3 / 2);

        }

        /// <summary>
        /// Draws just the skeleton of the active brush at pos, in the selected-button colour. The
        /// raw brush index is passed through, and DrawCursor_Skeleton handles out-of-range values.
        /// </summary>
        public static void DrawCursor_ShapeMarkers(Vector3 pos) {

            // state
            SetDeviceState_BacktoDefault();

            int ibrush = 0;

            // get the brush as an int (0..8)
            ibrush = EditorState.GetActiveBrushIndex();

            Vector3 modelOffset = GetCursorModelOffset(ibrush);

            Matrix curCursorMat = Matrix.CreateTranslation(pos + modelOffset);

            // start to draw
            Matrix viewProjMat = SceneCamera.ViewProjectionMatrix;
            Color LogoOrange = ColourScheme.GetColour_Color(ColorSchemeNames.UIButtonSelected);

            DrawCursor_Skeleton(ibrush, ref curCursorMat, ref viewProjMat, LogoOrange);
        }

        // canvas - not really a renderer
        public static void Debug_DrawMarker(CanvasInt3 canvas_pos) {

            // state
            SetDeviceState_BacktoDefault();

            // Adding 0.5 on each axis centres the cross on the canvas cell.
            Vector3 vec3 = canvas_pos.ToVec3() + new Vector3(0.5f, 0.5f, 0.5f);
            Matrix curPosMat = Matrix.CreateTranslation(vec3);

            // start to draw
            Matrix viewProjMat = SceneCamera.ViewProjectionMatrix;
            Color col = Color.Green;

            // Green means the cursor is on the canvas, red means it is off.
            if (SceneCamera.IsCursorOnCanvas == false) {
                col = Color.Red;
            }

            DebugHelper_DrawUnitCross(ref curPosMat, ref viewProjMat, col);
        }

        // canvas - not really a renderer
        public static void Debug_DrawSnappingMarker(CDSnappingCollision Debug_CDSnap) {

            // state
            SetDeviceState_BacktoDefault();

            Debug_CDSnap = SceneCamera.CursorPosition_Snapped;

            // Both positions are computed up front, but each cross is drawn only if its validity
            // flag allows it.
            Vector3 vec3dbg = Debug_CDSnap.selectedCube.ToVec3() + new Vector3(0.5f, 0.5f, 0.5f);
            Vector3 vec3add = Debug_CDSnap.selectedNeighbourToAdd.ToVec3() + new Vector3(0.5f, 0.5f, 0.5f);

            Matrix curPosMat_dbg = Matrix.CreateTranslation(vec3dbg);
            Matrix curPosMat_add = Matrix.CreateTranslation(vec3add);

            // start to draw
            Matrix viewProjMat = SceneCamera.ViewProjectionMatrix;

            if (Debug_CDSnap.haveValidSelectedCube == true) {

                DebugHelper_DrawUnitCross(ref curPosMat_dbg, ref viewProjMat, Color.Blue);
            }

            // A neighbour counts only when it is a real face. NoValidNeighbour and CentreCube both
            // skip the purple cross.
            if (Debug_CDSnap.haveValidSelectedNeighbourToAdd != CD_CubeFace.NoValidNeighbour &&
                Debug_CDSnap.haveValidSelectedNeighbourToAdd != CD_CubeFace.CentreCube) {

                DebugHelper_DrawUnitCross(ref curPosMat_add, ref viewProjMat, Color.Purple);
            }
        }

        /// <summary>
        /// Drops the W component.
        /// </summary>
        private static Vector3 Vec4toVec3(Vector4 v) {
            return new Vector3(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// Draws the ocean plane with the custom effect and returns the matrix it was given,
        /// unchanged. The earth setting animates three times faster and tiles the normal maps 15
        /// times, with weaker reflection. Light colours are not set here; the scene-setting methods
        /// write them once.
        /// </summary>
        private static Matrix DrawOcean(Matrix mat, Vector3 eyePosition, Vector3 eyeDirection) {

            float sunYDown = MathHelper.ToDegrees(0.2f);
            float sunXTilt = MathHelper.ToDegrees(1.703f);

            if (EditorState.activeSceneSetting == EditorStateSceneSetting.SettingEarth)
                animOcean += 0.0003f;
            else
                animOcean += 0.0001f;

            // At 0.0003 per frame the phase wraps after about 3334 frames; at 0.0001, after 10000.
            if (animOcean >= 1.0f) animOcean = 0.0f;

            // A 2500-scale plane just below y = 0 fills the view out to the horizon.
            oceanEffect.Parameters["World"].SetValue(Matrix.CreateScale(2500) * Matrix.CreateTranslation(0, -0.1f, 0));
            oceanEffect.Parameters["View"].SetValue(Matrix.Identity);
            oceanEffect.Parameters["Projection"].SetValue(mat);
            oceanEffect.Parameters["animOcean"].SetValue(animOcean);
            oceanEffect.Parameters["WaterReflectRot"].SetValue(0.5187f);
            if (EditorState.activeSceneSetting == EditorStateSceneSetting.SettingEarth) {
                oceanEffect.Parameters["nWaterTexRepeats"].SetValue(15.0f);
                oceanEffect.Parameters["ReflectionStrength"].SetValue(0.30f);
            }
            else {
                oceanEffect.Parameters["nWaterTexRepeats"].SetValue(1.0f);
                oceanEffect.Parameters["ReflectionStrength"].SetValue(0.50f);
            }
            oceanEffect.Parameters["EyePosition"].SetValue(eyePosition);
            oceanEffect.Parameters["EyeDirection"].SetValue(eyeDirection);
            oceanEffect.Parameters["OceanColor"].SetValue(new Vector3(0.455f, 0.704f, 0.949f)); // 5 blue
            oceanEffect.Parameters["SpecularPower"].SetValue(44f);
            // The shader gets only the key light's direction. Its ocean light colours come from
            // EarthLightHack or AlienLightHack.
            oceanEffect.Parameters["DirLight0Direction"].SetValue(KeyLightDirection);

            oceanEffect.CurrentTechnique.Passes[0].Apply();
            oceanModel.Meshes[0].Draw();

            return mat;
        }

        /// <summary>
        /// Sets the ocean shader's ambient, diffuse and specular colours for the earth setting.
        /// These are kept apart from the Renderer light fields.
        /// </summary>
        private static void EarthLightHack() {
            oceanEffect.Parameters["AmbientLightColor"].SetValue(new Color(0.008f, 0.23f, 0.307f).ToVector3());
            oceanEffect.Parameters["DirLight0DiffuseColor"].SetValue(new Color(0.404f, 0.408f, 0.331f).ToVector3());
            oceanEffect.Parameters["DirLight0SpecularColor"].SetValue(new Color(0.760f, 0.589f, 0.221f).ToVector3());
        }

        /// <summary>
        /// Same as EarthLightHack, with the alien setting's colours.
        /// </summary>
        private static void AlienLightHack() {
            oceanEffect.Parameters["AmbientLightColor"].SetValue(new Color(0.103f, 0.306f, 0.008f).ToVector3());
            oceanEffect.Parameters["DirLight0DiffuseColor"].SetValue(new Color(0.600f, 0.114f, 0.140f).ToVector3());
            oceanEffect.Parameters["DirLight0SpecularColor"].SetValue(new Color(0.220f, 0.761f, 0.707f).ToVector3());
        }

        /// <summary>
        /// Random colours and directions, with every strength set to 1. Unlike the presets, it does
        /// not rescale the strengths or relight the cube vertices.
        /// </summary>
        public static void SetLights_Randomize() {
            AmbientLightColour = GenerateRandom.Colour().ToVector3();
            AmbientLightStrength = 1.0f;

            KeyLightDirection = GenerateRandom.DirectionVector();
            KeyLightDiffuseColour = GenerateRandom.Colour().ToVector3();
            KeyLightDiffuseStrength = 1.0f;
            KeyLightSpecularColour = GenerateRandom.Colour().ToVector3();
            KeyLightSpecularStrength = 1.0f;

            FillLightDirection = GenerateRandom.DirectionVector();
            FillLightColour = GenerateRandom.Colour().ToVector3();
            FillLightStrength = 1.0f;

            RimLightDirection = GenerateRandom.DirectionVector();
            RimLightColour = GenerateRandom.Colour().ToVector3();
            RimLightStrength = 1.0f;
        }

        /// <summary>
        /// Yellow key, wheat fill and light coral rim, rescaled to a diffuse total of 1.5. Key 2,
        /// fill 0.5 and rim 1 sum to 3.5, so each is divided by 3.5/1.5 = 2.33, giving about 0.857,
        /// 0.214 and 0.429.
        /// </summary>
        public static void SetLights2() {
            float XRot;

            AmbientLightColour = Color.White.ToVector3();
            AmbientLightStrength = 0.3f;

            XRot = 97.5747f;
            SetLight_Key(XRot, 11.4592f, Color.Yellow.ToVector3(), 2f, Color.Yellow.ToVector3(), 2.0f);
            SetLight(LightType.Fill, XRot + 60f, 30f, Color.Wheat.ToVector3(), 0.5f);
            SetLight(LightType.Rim, XRot + 180f, 60f, Color.LightCoral.ToVector3(), 1.0f);

            LightHelper_MakeDiffuseStrengthAllAddUpTo(1.5f);
        }

        /// <summary>
        /// With no correction, the diffuse strengths 2, 0.3 and 0.7 sum to 3.0. For a target of
        /// 0.8, each is divided by 3.75, giving about 0.533, 0.08 and 0.187. The key specular
        /// strength of 0.5 is not rescaled.
        /// </summary>
        public static void SetLights_EarthSunset() {
            AmbientLightStrength = 0.2f + ColourCorrection_AmbientLightStrength;
            AmbientLightColour = new Vector3(1, 1, 1);

            float XRot = 97.5747f;
            // The key gets separate diffuse and specular colours, so SetLight_Key is used instead
            // of SetLight.
            SetLight_Key(XRot, 11.4592f, Color.White.ToVector3(), 2f, new Vector3(1, .86f, .6f), 0.5f);
            SetLight(LightType.Fill, XRot + 60f, 30f, Color.White.ToVector3(), 0.3f);
            SetLight(LightType.Rim, XRot + 180f, 60f, Color.White.ToVector3(), 0.7f);

            LightHelper_MakeDiffuseStrengthAllAddUpTo(.8f + ColourCorrection_DiffuseLightStrength);

            // Lighting seems to be baked into the cube vertices, so each preset asks the block
            // renderer to relight after changing the fields.
            if (blockWorldRenderer != null)
                blockWorldRenderer.LightCubeVertices();
        }

        /// <summary>
        /// Magenta ambient, light green key, white fill and an orange rim from a different yaw and
        /// below the horizon. With no correction, 1.2 + 0.3 + 0.4 = 1.9 is divided by 1.9/1.6 =
        /// 1.1875, giving about 1.011, 0.253 and 0.337.
        /// </summary>
        public static void SetLights_AlienLighting() {

            // alien lighting
            float alienAmbientBoost = 0.2f;

            float alienDiffuseBoost = 1.2f;
            float alienDiffuseKeyBoost = 0.4f;
            float alienDiffuseFillBoost = 0.3f;
            float alienDiffuseRimBoost = 0.4f;

            AmbientLightColour = Color.Red.ToVector3();
            AmbientLightStrength = alienAmbientBoost + ColourCorrection_AmbientLightStrength;
            AmbientLightColour = new Vector3(0.93f, 0.0f, 0.5f);

            float XRot = 97.5747f;
            SetLight_Key(XRot, 11.4592f, Color.LightGreen.ToVector3(), alienDiffuseBoost, Color.LightGreen.ToVector3(), alienDiffuseKeyBoost);
            SetLight(LightType.Fill, XRot + 60f, 30f, Color.White.ToVector3(), alienDiffuseFillBoost);
            SetLight(LightType.Rim, XRot + 250f, -30f, Color.Orange.ToVector3(), alienDiffuseRimBoost);

            LightHelper_MakeDiffuseStrengthAllAddUpTo(1.6f + ColourCorrection_DiffuseLightStrength);

            if (blockWorldRenderer != null)
                blockWorldRenderer.LightCubeVertices();
        }

        /// <summary>
        /// White key, blue fill and yellow rim at fixed angles. With no correction, 1.1 + 0.4 + 0.3
        /// = 1.8 is rescaled to a total of 1.0, giving about 0.611, 0.222 and 0.167.
        /// </summary>
        public static void SetLights_EditorLighting() {

            // editor lighting
            float editorAmbientBoost = 0.3f;
            float editorDiffuseBoost = 1.1f;

            float editorDiffuseKeyBoost = 0.4f;
            float editorDiffuseFillBoost = 0.4f;
            float editorDiffuseRimBoost = 0.3f;

            AmbientLightStrength = editorAmbientBoost + ColourCorrection_AmbientLightStrength;
            AmbientLightColour = Color.White.ToVector3();

            float XRot = -110f;
            float YRot = 55f;
            SetLight_Key(XRot, YRot, Color.White.ToVector3(), editorDiffuseBoost, Color.White.ToVector3(), editorDiffuseKeyBoost);
            SetLight(LightType.Fill, -94f, -15f, Color.Blue.ToVector3(), editorDiffuseFillBoost);
            SetLight(LightType.Rim, -35f, 5f, Color.Yellow.ToVector3(), editorDiffuseRimBoost);

            LightHelper_MakeDiffuseStrengthAllAddUpTo(1.0f + ColourCorrection_DiffuseLightStrength);

            if (blockWorldRenderer != null)
                blockWorldRenderer.LightCubeVertices();
        }

        public static void Debug_SetLights_CurrentTestLighting() {
            SetLights_EarthSunset();
        }

        /// <summary>
        /// Reapplies the preset that matches the active scene setting, picking up the current
        /// ColourCorrection offsets. Any other setting value changes nothing.
        /// </summary>
        public static void Debug_SetLights_ColourCorrection() {

            if (EditorState.activeSceneSetting == EditorStateSceneSetting.SettingAlien) {

                SetLights_AlienLighting();

            } else if (EditorState.activeSceneSetting == EditorStateSceneSetting.SettingEarth) {

                SetLights_EarthSunset();

            } else if (EditorState.activeSceneSetting == EditorStateSceneSetting.SettingSterile) {

                SetLights_EditorLighting();
            }
        }

        /// <summary>
        /// Turns a yaw and a height angle in degrees into a direction, then stores it through the
        /// vector overload.
        /// </summary>
        public static void SetLight(LightType light, float lightYRotationDegrees, float lightHeightRotationDegrees, Vector3 colour, float lightStrength) {
            Vector3 direction = LightDirectionHelper(lightYRotationDegrees, lightHeightRotationDegrees);
            SetLight(light, direction, colour, lightStrength);
        }

        /// <summary>
        /// Ambient ignores the direction. Key writes the same colour and strength to both diffuse
        /// and specular. Any type other than Ambient, Key, Fill or Rim leaves every field
        /// unchanged.
        /// </summary>
        public static void SetLight(LightType light, Vector3 direction, Vector3 colour, float lightStrength) {

            // direction is a copy of the caller's struct, so normalising it here does not change
            // the caller's vector.
            direction.Normalize();

            if (light == LightType.Ambient) {
                AmbientLightColour = colour;
                AmbientLightStrength = lightStrength;

            } else if (light == LightType.Key) {
                KeyLightDirection = direction;
                KeyLightDiffuseColour = colour;
                KeyLightDiffuseStrength = lightStrength;
                KeyLightSpecularColour = colour;
                KeyLightSpecularStrength = lightStrength;

            } else if (light == LightType.Fill) {
                FillLightDirection = direction;
                FillLightColour = colour;
                FillLightStrength = lightStrength;

            } else if (light == LightType.Rim) {
                RimLightDirection = direction;
                RimLightColour = colour;
                RimLightStrength = lightStrength;
            }
        }

        /// <summary>
        /// Same angle convention as SetLight; the key light also takes a separate specular colour
        /// and strength.
        /// </summary>
        public static void SetLight_Key(float lightYRotationDegrees, float lightHeightRotationDegrees, Vector3 lightDiffuseColour, float lightDiffuseStrength, Vector3 lightSpecularColour, float lightSpecularStrength) {

            Vector3 direction = LightDirectionHelper(lightYRotationDegrees, lightHeightRotationDegrees);

            SetLight_Key(direction, lightDiffuseColour, lightDiffuseStrength, lightSpecularColour, lightSpecularStrength);
        }

        public static void SetLight_Key(Vector3 direction, Vector3 lightDiffuseColour, float lightDiffuseStrength, Vector3 lightSpecularColour, float lightSpecularStrength) {

            direction.Normalize();

            KeyLightDirection = direction;
            KeyLightDiffuseColour = lightDiffuseColour;
            KeyLightDiffuseStrength = lightDiffuseStrength;
            KeyLightSpecularColour = lightSpecularColour;
            KeyLightSpecularStrength = lightSpecularStrength;
        }

        /// <summary>
        /// Starts from +Z, tilts about X by the height angle and then turns about Y by the yaw.
        /// With height 0 and yaw 90 the result is (1,0,0). With height 30 and yaw 0 it is
        /// (0,-0.5,0.866), so a positive height tilts the direction downward.
        /// </summary>
        private static Vector3 LightDirectionHelper(float lightYRotationDegrees, float lightHeightRotationDegrees) {
            Vector3 direction = new Vector3(0, 0, 1); // standard light direction, facing into screen

            direction = Vector3.Transform(direction, Matrix.CreateRotationX(MathHelper.ToRadians(lightHeightRotationDegrees)));
            direction = Vector3.Transform(direction, Matrix.CreateRotationY(MathHelper.ToRadians(lightYRotationDegrees)));

            direction.Normalize();

            return direction;
        }

        /// <summary>
        /// Scales the key, fill and rim diffuse strengths so they sum to amount, keeping their
        /// ratios. Specular and ambient are untouched.
        /// </summary>
        private static void LightHelper_MakeDiffuseStrengthAllAddUpTo(float amount) {
            // A zero or negative target, for example from a large negative colour correction,
            // falls back to 1.
            if (amount < 0.0001f) amount = 1.0f;

            float sum;

            sum = KeyLightDiffuseStrength + FillLightStrength + RimLightStrength;
            sum /= amount;
            // If the strengths sum to about zero, the divisor becomes 1 so the strengths stay
            // unchanged instead of dividing by zero.
            if (sum <= 0.0001f) sum = 1.0f;

            KeyLightDiffuseStrength /= sum;
            FillLightStrength /= sum;
            RimLightStrength /= sum;
        }

        /// <summary>
        /// Same as the diffuse version, with ambient included. For example, ambient 0.2 and diffuse
        /// 2, 0.3 and 0.7 with a target of 1 are each divided by 3.2.
        /// </summary>
        private static void LightHelper_MakeDiffuseAndAmbientStrengthsAllAddUpTo(float amount) {
            if (amount < 0.0001f) amount = 1.0f;

            float sum;

            sum = AmbientLightStrength + KeyLightDiffuseStrength + FillLightStrength + RimLightStrength;
            sum /= amount;
            if (sum <= 0.0001f) sum = 1.0f;

            AmbientLightStrength /= sum;
            KeyLightDiffuseStrength /= sum;
            FillLightStrength /= sum;
            RimLightStrength /= sum;
        }

        /// <summary>
        /// Returns the colour already scaled by its strength, like the diffuse getters.
        /// </summary>
        public static Vector3 GetLight_KeySpecularColour() {
            return KeyLightSpecularColour * KeyLightSpecularStrength;
        }

        /// <summary>
        /// Colour times strength for the chosen light; any other type gives black.
        /// </summary>
        public static Vector3 GetLight_DiffuseColour(LightType light) {
            if (light == LightType.Ambient) return AmbientLightColour * AmbientLightStrength;
            else if (light == LightType.Key) return KeyLightDiffuseColour * KeyLightDiffuseStrength;
            else if (light == LightType.Fill) return FillLightColour * FillLightStrength;
            else if (light == LightType.Rim) return RimLightColour * RimLightStrength;
            else
                return new Vector3();
        }

        public static Vector3 GetLight_Direction(LightType light) {
            if (light == LightType.Key) return KeyLightDirection;
            else if (light == LightType.Fill) return FillLightDirection;
            else if (light == LightType.Rim) return RimLightDirection;
            // Ambient and any other type have no direction, so straight down is returned.
            return Vector3.Down;
        }

        /// <summary>
        /// Blend, rasterizer, first sampler and depth state go back to defaults. Many draws call
        /// this first so that states left by earlier draws do not leak in.
        /// </summary>
        public static void SetDeviceState_BacktoDefault() {
            graphicsDevice.BlendState = BlendState.Opaque;
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap; // prevents tiling from artifacting
            graphicsDevice.DepthStencilState = DepthStencilState.Default;
        }

        /// <summary>
        /// This is just a knob to turn to do a quick set up of a general 'alien scene'. You can adjust
        /// the options individually with the right calls - sky light ocean etc.
        /// </summary>
        public static void UI_SetSceneSetting_Alien() {
            // The sky's BasicEffect texture and the ocean's reflection texture are switched
            // together, so the water reflects the sky that is shown.
            BasicEffect skyEffect = skyModel.Meshes[0].Effects[0] as BasicEffect;
            skyEffect.Parameters["Texture"].SetValue(skyAlienTex);

            oceanEffect.Parameters["ReflectionTex"].SetValue(skyAlienTex);
            oceanEffect.Parameters["FogColor"].SetValue(new Vector3(0.019607844f, 0.05882353f, 0.019607844f)); // 5 purp

            // sun
            AlienLightHack();
            // The ocean colours are set first, then the Renderer lights, which also relights the
            // cube vertices.
            SetLights_AlienLighting();
        }

        /// <summary>
        /// This is just a knob to turn to do a quick set up of a general 'earth scene'. You can adjust
        /// the options individually with the right calls - sky light ocean etc.
        /// </summary>
        public static void UI_SetSceneSetting_Earth() {
            // Earth counterpart of the alien setting: sunset sky and reflection, orange fog, earth
            // ocean colours and sunset lighting.
            BasicEffect skyEffect = skyModel.Meshes[0].Effects[0] as BasicEffect;
            skyEffect.Parameters["Texture"].SetValue(skyEarthTex);

            oceanEffect.Parameters["ReflectionTex"].SetValue(skyEarthTex);
            oceanEffect.Parameters["FogColor"].SetValue(new Vector3(0.1882353f, 0.16862746f, 0.08235294f)); // orange

            // sun
            EarthLightHack();
            SetLights_EarthSunset();
        }

        /// <summary>
        /// This is just a knob to turn to do a quick set up of the 'editor scene' lighting.
        /// </summary>
        public static void UI_SetSceneSetting_Editor() {
            // Changes only the lighting; the sky texture, ocean reflection and fog stay as they
            // were.
            SetLights_EditorLighting();
        }
        #region UI

        /// <summary>
        /// Resets the whole canvas scene first, so the generated city replaces the current content.
        /// </summary>
        internal static void UI_GenerateCityscape() {
            Canvas.ResetEverythingSceneForStartup();
            Canvas.sceneGen.GenerateCityscape(true);
        }

        /// <summary>
        /// Resets the scene first, then generates terrain into the empty canvas.
        /// </summary>
        internal static void UI_GenerateTerrain() {
            Canvas.ResetEverythingSceneForStartup();
            Canvas.sceneGen.GenerateTerrain(true);
        }
        #endregion
    } // class
} // namespace
