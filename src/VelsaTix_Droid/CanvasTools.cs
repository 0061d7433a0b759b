#define SAVE_PICTURES
#define SAVE_PICTURES2

#define LOAD_FROM_STORAGE
#define USE_XML_SERIALISATION

#define NO_STORAGE

#define B1_USE_MULTIPLE_CONTROLLERS
#region Using Statements
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
#endregion


#if ANDROID
namespace VelsaTix_Droid
{
using VelsaTix;
#endif

#if WINDOWS_PHONE
namespace OSCEmulators.WindowsPhone
{
#endif
namespace VelsaTix
{
    public class CanvasTools
    {
        private const int NumShapeMarkers = 4;

        public Vector3 [] shapeMarkers;
        int iShapeMarker;

        public CanvasTools()
        {
            shapeMarkers = new Vector3[NumShapeMarkers];
            for (int i = 0; i < NumShapeMarkers; i++)
                shapeMarkers[i] = new Vector3();
        }

        public void ClearUndoResetTools()
        {
            iShapeMarker = 0;
            for (int i = 0; i < NumShapeMarkers; i++)
                shapeMarkers[i] = new Vector3();
        }

        public bool ShapeMarkersAreOnTheCanvas()
        {
            return iShapeMarker > 0;
        }

        void AddShapeMarker(CanvasInt3 pos)
        {
            ValidateShapeMarkerIndex();

            shapeMarkers[iShapeMarker] = pos.ToVec3();
            iShapeMarker++;

            ValidateShapeMarkerIndex();
        }
        public bool CanRemoveShapeMarker()
        {
            return iShapeMarker > 0; 
        }
        public void RemoveShapeMarker()
        {
            iShapeMarker--;
            ValidateShapeMarkerIndex();
        }

        public void ClearShapeMarker()
        {
            iShapeMarker = 0;
        }

        public CanvasInt3 GetShapeMarker(int i)
        {
            i = EddsXNAPatternsV2.GeneralMathsHelpers.Range(i, 0, NumShapeMarkers - 1);
            return new CanvasInt3(shapeMarkers[i]);
        }

        void ValidateShapeMarkerIndex()
        {
            iShapeMarker = EddsXNAPatternsV2.GeneralMathsHelpers.Range(iShapeMarker, 0, NumShapeMarkers - 1);
        }

        
        //====================================
        /// <summary>
        /// FUNCTION TO MANAGE 'TOOLS'
        /// 
        /// Resets the shape tools whenever the editor window is not showing.
        /// </summary>
        //----------------------
        public void Update()
        {
            if (false == UIWindows.OnEditorWindow) // *VVVVVVV*VVVVVV***V*V*V*V*V*V*V 2D EDIT SCREEN TOOLS
                ClearUndoResetTools();
        }

        #region Handle Drawing Tools - Shapes Manager

        //------------------------------------------------

        //====================================
        /// <summary>
        /// HANDLE DRAWING TOOLS - SHAPES MANAGER
        /// 
        /// Handles User Input For Drawing Tools.
        /// Checks for input, does all the canvas position decisions and selections, then calls specific shape drawing tools into action.
        /// </summary>
        //----------------------

        /// <summary>PEN/ADD DRAWING TOOLS</summary>
        internal void Update_HandleUserInput_Pen()
        {
            CanvasInt3 cursorPos = SceneCamera.GetCursorPos();
            CanvasInt3 posAdd = SceneCamera.GetCursorPos_AddNewBlock();

            EditorStateBrush brush = EditorState.GetActiveSwapBrush_BrushSize();

            if (UserInput.EI_Triggers_RightTriggerPressedAllowContinuousRepeat())
            {
                cursorPos = posAdd;

                Vector4 rgba = EditorState.GetActiveSwapBrush_ColorVec4();
                int ipattern = EditorState.GetActiveSwapBrush_PatternIndex();

                Canvas.AddVoxelUsingBrush(brush, cursorPos.iX, cursorPos.iY, cursorPos.iZ, rgba, ipattern);
            }
            else if (UserInput.EI_Triggers_LeftTriggerPressedAllowContinuousRepea())
            {
                Canvas.RemoveVoxelUsingBrush(brush, cursorPos.iX, cursorPos.iY, cursorPos.iZ);
            }
        }

        /// <summary>EYEDROPPER TOOL - COLOUR SAMPLER</summary>
        internal bool Update_HandleUserInput_ColourSamplerEyeDropper()
        {
            if (UserInput.EI_IsButtonDown(Buttons.X))
            {
                CanvasInt3 cursorPos = SceneCamera.GetCursorPos();
                Color theColour = new Color();
                int thePattern = 0; ;

                if (Canvas.ExamineVoxel(cursorPos.iX, cursorPos.iY, cursorPos.iZ, ref theColour, ref thePattern))
                {
                    // Check/Validate block is unlocked
                    bool is_a_pattern_block = false;

                    if (IsBlockUnlocked(theColour, thePattern, ref is_a_pattern_block) == true)
                    {
                        //--------------------------------------------------
                        // SET EYEDROPPER STATE FOR CURSOR COLOURS WINDOW

                        EditorState.SetActiveSwapBrushColourAndPattern(theColour, thePattern);

                        if (is_a_pattern_block == false)
                        {
                            UIWindow uiwin = UIWindows.Win_ColourPicker;
                            if (uiwin is UIColourPickerWindow)
                            {
                                UIColourPickerWindow uicpwin = uiwin as UIColourPickerWindow;
                                Vector3 hsv = EddsXNAPatternsV2.ColourHelpers.RGBToHSV(theColour.ToVector3());
                                uicpwin.SetControlHSV(hsv.X, hsv.Y, hsv.Z);
                            }
                        }
                    }
                    else
                        EditorHelpText.SetHelpText_AddQuickMessage_MustUnlockBlockFirst();
                }

                SceneCamera.IsPickingColour = true; // Always make sure this is true for the 'Draw' function.
                return true;
            }

            return false;
        }

        /// <summary>CHECK WHETHER BRUSH IS SCREENED OUT BY THE BLOCK UNLOCK RESTRICTION...</summary>
        bool IsBlockUnlocked(Color colour, int ipattern, ref bool is_a_pattern_block) 
        { return EditorState.BlockType_IsBlockTypeUnlocked(colour.ToVector4(), ipattern, ref is_a_pattern_block); }

        /// <summary> LINE DRAWING TOOL / ADD DRAWING TOOL </summary>
        internal void Update_HandleUserInput_LineTool()
        {
            CanvasInt3 showCursorPos = SceneCamera.GetCursorPos();

            if (UserInput.EI_IsButtonPressed(Buttons.RightTrigger))
            {
                if (SceneCamera.IsCursorOnCanvas)
                {
                    AddShapeMarker(showCursorPos);

                    if (iShapeMarker == 2)
                    {
                        AddLine(GetShapeMarker(0), GetShapeMarker(1), false);
                        iShapeMarker = 0;
                    }
                }
            }
            else if (UserInput.EI_IsButtonPressed(Buttons.LeftTrigger))
            {
                if (SceneCamera.IsCursorOnCanvas)
                {
                    AddShapeMarker(showCursorPos);

                    if (iShapeMarker == 2)
                    {
                        AddLine(GetShapeMarker(0), GetShapeMarker(1), true);
                        iShapeMarker = 0;
                    }
                }
            }
        }

        /// <summary> CUBE DRAWING TOOL / ADD DRAWING TOOL </summary>
        internal void Update_HandleUserInput_CubeTool()
        {
            CanvasInt3 showCursorPos = SceneCamera.GetCursorPos();

            if (UserInput.EI_IsButtonPressed(Buttons.RightTrigger))
            {
                if (SceneCamera.IsCursorOnCanvas)
                {
                    AddShapeMarker(showCursorPos);

                    if (iShapeMarker == 2)
                    {
                        AddBox(GetShapeMarker(0), GetShapeMarker(1), false, false);
                        iShapeMarker = 0;
                    }
                }
            }
            else if (UserInput.EI_IsButtonPressed(Buttons.LeftTrigger))
            {
                if (SceneCamera.IsCursorOnCanvas)
                {
                    AddShapeMarker(showCursorPos);

                    if (iShapeMarker == 2)
                    {
                        AddBox(GetShapeMarker(0), GetShapeMarker(1), true, true);
                        iShapeMarker = 0;
                    }
                }
            }
        }

        /// <summary> TRIANGLE DRAWING TOOL / ADD DRAWING TOOL </summary>
        internal void Update_HandleUserInput_TriangleTool()
        {
            CanvasInt3 showCursorPos = SceneCamera.GetCursorPos();

            if (UserInput.EI_IsButtonPressed(Buttons.RightTrigger))
            {
                if (SceneCamera.IsCursorOnCanvas)
                {
                    AddShapeMarker(showCursorPos);

                    if (iShapeMarker == 3)
                    {
                        AddTriangle(GetShapeMarker(0), GetShapeMarker(1), GetShapeMarker(2), false);
                        iShapeMarker = 0;
                    }
                }
            }
            else if (UserInput.EI_IsButtonPressed(Buttons.LeftTrigger))
            {
                if (SceneCamera.IsCursorOnCanvas)
                {
                    AddShapeMarker(showCursorPos);

                    if (iShapeMarker == 3)
                    {
                        AddTriangle(GetShapeMarker(0), GetShapeMarker(1), GetShapeMarker(2), true);
                        iShapeMarker = 0;
                    }
                }
            }
        }

        /// <summary> SPHERE DRAWING TOOL / ADD DRAWING TOOL </summary>
        internal void Update_HandleUserInput_SphereTool()
        {
            CanvasInt3 showCursorPos = SceneCamera.GetCursorPos();

            if (UserInput.EI_IsButtonPressed(Buttons.RightTrigger))
            {
                if (SceneCamera.IsCursorOnCanvas)
                {
                    AddShapeMarker(showCursorPos);

                    if (iShapeMarker == 2)
                    {
                        AddSphere(GetShapeMarker(0), GetShapeMarker(1), false, false);
                        iShapeMarker = 0;
                    }
                }
            }
            else if (UserInput.EI_IsButtonPressed(Buttons.LeftTrigger))
            {
                if (SceneCamera.IsCursorOnCanvas)
                {
                    AddShapeMarker(showCursorPos);

                    if (iShapeMarker == 2)
                    {
                        AddSphere(GetShapeMarker(0), GetShapeMarker(1), true, true);
                        iShapeMarker = 0;
                    }
                }
            }
        }

        //------------------------------------------------
        #endregion //-- Handle Drawing Tools - Shapes Manager

        #region Drawing Tool Visualisations

        //------------------------------------------------

        //====================================
        /// <summary>
        /// DRAWING TOOL VISUALISATIONS
        /// 
        /// Draws Tool Visualisations.
        /// </summary>
        //----------------------

        /// <summary>DRAWING TOOL VISUALISATIONS</summary>
        public void Draw()
        {
            for (int i = 0; i < iShapeMarker; i++)
                Renderer.DrawCursor_ShapeMarkers(shapeMarkers[i]);
        }

        //------------------------------------------------
        #endregion //-- Drawing Tool Visualisations

        #region Canvas Drawing Tools

        //------------------------------------------------

        //====================================
        /// <summary>
        /// CANVAS DRAWING TOOLS
        /// </summary>
        //----------------------

        void AddBox(CanvasInt3 p1, CanvasInt3 p2, bool remove_box, bool filled)
        {
            bool on_edge = false;

            CanvasInt3 pMin = CanvasInt3.Min(p1, p2);
            CanvasInt3 pMax = CanvasInt3.Max(p1, p2);

            for (int x = pMin.iX; x <= pMax.iX; x++)
                for (int y = pMin.iY; y <= pMax.iY; y++)
                    for (int z = pMin.iZ; z <= pMax.iZ; z++)
                    {
                        if (filled)
                        {
                            on_edge = x >= pMin.iX && x <= pMax.iX &&
                                      y >= pMin.iY && y <= pMax.iY &&
                                      z >= pMin.iZ && z <= pMax.iZ;
                        }
                        else
                        {
                            on_edge = (x == pMin.iX) || (x == pMax.iX) ||
                                      (y == pMin.iY) || (y == pMax.iY) ||
                                      (z == pMin.iZ) || (z == pMax.iZ);
                        }
                        if (on_edge)
                            Canvas.AddOrRemoveVoxelUsingCurrentSettings(x, y, z, remove_box);
                    }
        }

        void AddTriangle(CanvasInt3 p1, CanvasInt3 p2, CanvasInt3 p3, bool remove_triangle)
        {
            Vector4 rgba = Vector4.One;

            if (p1.IsEqualTo(p2) || p1.IsEqualTo(p3) || p2.IsEqualTo(p3))
            {
                if (p1.IsEqualTo(p3) && p2.IsEqualTo(p3))
                    AddLine(p1, p1, remove_triangle);
                else if (p1.IsEqualTo(p3))
                    AddLine(p1, p2, remove_triangle);
                else if (p1.IsEqualTo(p2))
                    AddLine(p1, p3, remove_triangle);
                else
                    AddLine(p1, p3, remove_triangle);
            }
            else
            {
                CanvasInt3 minVoxel = CanvasInt3.Min(p1, p2, p3);
                CanvasInt3 maxVoxel = CanvasInt3.Max(p1, p2, p3);

                Vector3 triangle_0 = p1.GetCenteOfCubeVec3();
                Vector3 triangle_1 = p2.GetCenteOfCubeVec3();
                Vector3 triangle_2 = p3.GetCenteOfCubeVec3();

                BoundingBox bbox = new BoundingBox();  // instantiate bounding box variable for assignment in loop below.

                for (int x = minVoxel.iX; x <= maxVoxel.iX; x++)
                    for (int y = minVoxel.iY; y <= maxVoxel.iY; y++)
                        for (int z = minVoxel.iZ; z <= maxVoxel.iZ; z++)
                        {
                            {
                                // Perform BoundingBox BoundingTriangle test to see if we need to draw into this voxel block...
                                bbox = CDHelpers.BoundingBoxHelper_CreateBoundingBoxFromCanvasPosition(x, y, z);
                                if (CDHelpers.TestTriangleBoundingBox(ref triangle_0, ref triangle_1, ref triangle_2, ref bbox))
                                {
                                    // Write Voxel Information for current voxel block position [x,y,z]
                                    Canvas.AddOrRemoveVoxelUsingCurrentSettings(x, y, z, remove_triangle);
                                }
                            }
                        }
            }
        }

        void AddSphere(CanvasInt3 p1, CanvasInt3 p2, bool remove_sphere, bool filled)
        {
            Vector4 rgba = Vector4.One;

            Vector3 centre = p1.GetCenteOfCubeVec3();
            Vector3 edge = p2.GetCenteOfCubeVec3();

            float distance = Vector3.Distance(centre, edge);

            CanvasInt3 minVoxel = new CanvasInt3(centre - new Vector3(distance + 1.0f));
            CanvasInt3 maxVoxel = new CanvasInt3(centre + new Vector3(distance + 1.0f));

            // make sure dims are valid:
            minVoxel.MakePositionValid();
            maxVoxel.MakePositionValid();

            for (int x = minVoxel.iX; x <= maxVoxel.iX; x++)
                for (int y = minVoxel.iY; y <= maxVoxel.iY; y++)
                    for (int z = minVoxel.iZ; z <= maxVoxel.iZ; z++)
                    {
                        {
                            // Perform BoundingBox BoundingSphere test to see if we need to draw into this voxel block...
                            if (CDHelpers.TestSphereBoundingBox(ref centre, distance, x, y, z, filled))
                            {
                                // Write Voxel Information for current voxel block position [x,y,z]
                                Canvas.AddOrRemoveVoxelUsingCurrentSettings(x, y, z, remove_sphere);
                            }
                        }
                    }
        }

        void AddLine(CanvasInt3 p1, CanvasInt3 p2, bool removeLine)
        {
            p1.MakePositionValid();
            p2.MakePositionValid();

            Canvas.AddOrRemoveVoxelUsingCurrentSettings(p1.iX, p1.iY, p1.iZ, removeLine);

            // Walk along the ray from p1 to p2, block boundary by block boundary:
            if (!(p1.IsEqualTo(p2))) // if p1 is not equal to p2, then we can contine...
            {
                Vector3 pos = p1.GetCenteOfCubeVec3();

                Vector3 dest3 = p2.GetCenteOfCubeVec3();
                float dist = Vector3.Distance(dest3, pos);

                // Calculate dir vector:
                Vector3 dir = dest3 - pos;
                if (dist > (0.001f))
                    dir /= dist;

                // Prepare loop vars:
                float distToNextBoundary = 0.0f;
                int ii = 0;//lastlimiter
                float total = 0.0f;

                CanvasInt3 outVoxel = new CanvasInt3();

                while (ii < 500 && total < dist)
                {
                    if (!Canvas.DistanceToNextBoundary(ref pos, ref dir, ref distToNextBoundary))
                        break;

                    // Create new position from current position and move along dir vector bu specified movement factor:
                    pos = pos + (dir * (distToNextBoundary + 0.01f));
                    total += (distToNextBoundary + 0.01f); // last limiter

                    outVoxel.Set(pos);

                    // IF OUTVOXEL IS A VALID POSITION:
                    if (outVoxel.IsValidCanvasPosition() && total < dist)
                    {
                        Canvas.AddOrRemoveVoxelUsingCurrentSettings(outVoxel.iX, outVoxel.iY, outVoxel.iZ, removeLine);
                    }

                    ii += 1; // lastlimiter
                }
            }
        }

        /// <summary>SELF VS CUBES - PUSH/COLLISION RESPONSE</summary>
        public static bool CollisionResponse_SelfVsCubes(Vector3 selfPos, Vector3 selfDimensions, bool useLegLength, float legLength, ref Vector3 push, ref bool is_touching_ground)
        {
            bool is_colliding = false;
            float maxDimension = Math.Max(EddsXNAPatternsV2.GeneralMathsHelpers.Max(selfDimensions.X, selfDimensions.Y, selfDimensions.Z), legLength);
            Vector3 maxDimensionVector = new Vector3(maxDimension + 1.0f);

            CanvasInt3 minCanvasVoxel = new CanvasInt3(selfPos - maxDimensionVector);
            CanvasInt3 maxCanvasVoxel = new CanvasInt3(selfPos + maxDimensionVector);
            Vector3 totalPush = new Vector3();

            is_touching_ground = false;

            for (int x = minCanvasVoxel.iX; x <= maxCanvasVoxel.iX; x++)
                for (int y = minCanvasVoxel.iY; y <= maxCanvasVoxel.iY; y++)
                    for (int z = minCanvasVoxel.iZ; z <= maxCanvasVoxel.iZ; z++)
                    {
                        if (Canvas.IsValidIndex(x, y, z) && !Canvas.IsSpaceEmpty(x, y, z))
                        {
                            CanvasInt3 voxelPos = new CanvasInt3(x, y, z);

                            if ((useLegLength) && (CDHelpers.CollisionResponseSelfVsCubePushUp_Suspension(voxelPos, selfPos, legLength, ref push)))
                            {
                                selfPos += push;
                                totalPush += push;
                                is_colliding = true;
                                is_touching_ground = true;
                            }

                            if (CDHelpers.CollisionResponseSelfVsCube(voxelPos, selfPos, selfDimensions, ref push))
                            {
                                selfPos += push;
                                totalPush += push;
                                is_colliding = true;
                            }

                        }
                    }

            if (is_colliding)
                push = totalPush;

            return is_colliding;
        }
        /// <summary>SELF VS CUBES - PUSH/COLLISION RESPONSE</summary>
        public static bool CollisionResponse_SelfVsCubes_DriveVersion(Vector3 selfPos, Vector3 selfDimensions, bool useLegLength, float legLength, ref Vector3 push, ref bool is_touching_ground, ref bool is_being_pushed_away_from_wall)
        {
            bool is_colliding = false;
            bool is_hitting_a_wall_where_we_are_being_forced_away_from = false; // most likely only used for Drive() function
            float maxDimension = Math.Max(EddsXNAPatternsV2.GeneralMathsHelpers.Max(selfDimensions.X, selfDimensions.Y, selfDimensions.Z), legLength);
            Vector3 maxDimensionVector = new Vector3(maxDimension + 1.0f);

            CanvasInt3 minCanvasVoxel = new CanvasInt3(selfPos - maxDimensionVector);
            CanvasInt3 maxCanvasVoxel = new CanvasInt3(selfPos + maxDimensionVector);
            Vector3 totalPush = new Vector3();

            is_touching_ground = false;
            is_being_pushed_away_from_wall = false;

            for (int x = minCanvasVoxel.iX; x <= maxCanvasVoxel.iX; x++)
                for (int y = minCanvasVoxel.iY; y <= maxCanvasVoxel.iY; y++)
                    for (int z = minCanvasVoxel.iZ; z <= maxCanvasVoxel.iZ; z++)
                    {
                        if (Canvas.IsValidIndex(x, y, z) && !Canvas.IsSpaceEmpty(x, y, z))
                        {
                            CanvasInt3 voxelPos = new CanvasInt3(x, y, z);

                            #region Cube Collision Response

                            //-------------------------------
                            //  COLLISION RESPONSE

                            if (CDHelpers.CollisionResponseSelfVsCube(voxelPos, selfPos, selfDimensions, ref push))
                            {
                                selfPos += push;
                                totalPush += push;

                                is_hitting_a_wall_where_we_are_being_forced_away_from = true;
                                is_colliding = true;
                            }
                            //-------------------------------

                            #endregion //-- Cube Collision Response

                            #region Collision Response Suspension

                            //-------------------------------
                            // COLLISION RESPONSE - CAR SUSPENSION:

                            if ((useLegLength) && (CDHelpers.CollisionResponseSelfVsCubePushUp_Suspension(voxelPos, selfPos, legLength, ref push)))
                            {
                                selfPos += push;
                                totalPush += push;
                                is_colliding = true;
                                is_touching_ground = true;
                            }
                            //-------------------------------

                            #endregion //-- Collision Response Suspension
                        }
                    }

            if (is_colliding)
                push = totalPush;

            if (is_hitting_a_wall_where_we_are_being_forced_away_from)
                is_being_pushed_away_from_wall = true;

            return is_colliding;
        }

        /// <summary> SELF VS CUBES - COLLISION DETECTION IF SELF IS WITHIN WHOLE-CUBE DISTANCES TO ANOTHER CUBE </summary>
        public static bool CollisionDetection_SelfVsCubes_IsWithinProximity(Vector3 selfPos, Vector3 
            selfDimensions, float proximityBorder)
        {
            Vector3 dimensionWithBorder = selfDimensions + (new Vector3(proximityBorder + 1.0f));

            CanvasInt3 minCanvasVoxel = new CanvasInt3(selfPos - dimensionWithBorder);
            CanvasInt3 maxCanvasVoxel = new CanvasInt3(selfPos + dimensionWithBorder);

            for (int x = minCanvasVoxel.iX; x <= maxCanvasVoxel.iX; x++)
                for (int y = minCanvasVoxel.iY; y <= maxCanvasVoxel.iY; y++)
                    for (int z = minCanvasVoxel.iZ; z <= maxCanvasVoxel.iZ; z++)
                    {
                        if (Canvas.IsValidIndex(x, y, z) && !Canvas.IsSpaceEmpty(x, y, z))
                        {
                            CanvasInt3 voxelPos = new CanvasInt3(x, y, z);

                            if (CDHelpers.CollisionDetection_SelfVsCube(voxelPos, selfPos, selfDimensions + 
                                (new Vector3(proximityBorder))))
                            {
                                return true; // if collision, return straight away so no more tests are made
                            }
                        }
                    }

            return false;
        }

        /// <summary>SELF VS GROUND PLANE - COLLISION RESPONSE</summary>
        public static bool CollisionResponse_SelfVsGround(Vector3 selfPos, int numCanSnapUpwards, ref Vector3 push)
        {
            return false;
        }
        #endregion //-- Canvas Drawing Tools
    }
}

#if WINDOWS_PHONE || ANDROID
}
#endif
