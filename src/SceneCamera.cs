/*
 * Runs one static game camera: a position plus a rotation matrix whose rows are the right, up and
 * backward axes, from which Update rebuilds the view, projection and view-projection matrices each
 * frame. Update picks a controller by EditorState.activeCameraMode. The editor and free modes
 * steer from heading and pitch or orbit a pivot, the auto modes circle the canvas centre, and the
 * walk, spider and drive modes add gravity to simSpeed. Walk, spider, drive and fly then resolve
 * collisions against canvas cubes and the y = 0 ground plane. After the controller runs, the pose
 * is clamped to the world limits, the cursor ray is recast, and only then are the matrices
 * rebuilt, so they all see the final pose. Collision scans also fire special-cube reactions
 * (pickups, score, health, timer, trampolines, unlocks), and InitialiseCameraMode resets the
 * shared simulation fields to each mode's starting values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using EddsXNAPatternsV2;

namespace VelsaTix
{

    /// <summary>
    /// Stores position and orientation and provides view and projection matrices
    /// This is used as our view into the seen
    /// </summary>
    public static class SceneCamera
    {
        /// <summary>
        /// Frame outputs written at the end of Update; readers get the pose as it stood then, so a
        /// pose change made after Update shows up only on the next frame.
        /// </summary>
        public static Matrix ViewMatrix;
        public static Matrix ProjectionMatrix;
        /// <summary>
        /// Always the product view times projection, in XNA's row-vector order, so a world point is
        /// taken into view space first.
        /// </summary>
        public static Matrix ViewProjectionMatrix;
        /// <summary>
        /// Copies of position and forward direction taken at the end of Update; EyeDirection starts
        /// as UnitZ until the first Update replaces it.
        /// </summary>
        public static Vector3 EyePosition;
        public static Vector3 EyeDirection;

        /// <summary>
        /// Length in world units of the ray cast from the eye along the view direction to place the
        /// editor cursor; starts at 20 and the shoulder buttons change it in editor mode.
        /// </summary>
        public static float CursorDistance;
        /// <summary>
        /// Set each frame from the return of Canvas.CalculateCursorPosition; it decides whether the
        /// pivot target comes from the free cursor point or the discrete cursor cell.
        /// </summary>
        public static bool IsCursorOnCanvas;
        public static CanvasInt3 CursorPosition;
        /// <summary>
        /// Filled by the same call as CursorPosition; when brush snapping is on it can supply a
        /// neighbouring cell for adding a block.
        /// </summary>
        public static CDSnappingCollision CursorPosition_Snapped;

        /// <summary>
        /// Orbit centre for editor pivoting, chosen only on the frame the right stick is first
        /// pressed and kept while it stays held.
        /// </summary>
        public static Vector3 PivotTarget;
        /// <summary>
        /// Cleared at the start of every Update, so they describe only the current frame; the pivot
        /// helper sets IsPivoting again while the right stick is held.
        /// </summary>
        public static bool IsPivoting;
        public static bool IsPickingColour;

        /// <summary>
        /// Pure orientation: its translation part is kept at zero by the setters here, and XNA's
        /// Forward property reads the negated third row, so forward is minus the backward axis
        /// stored there.
        /// </summary>
        static Matrix rotation = Matrix.Identity;
        static Vector3 position = Vector3.Zero;

        // Some variables to specify our speed (Hardcoded for now)
        static float rotationSpeed = 0.05f;
        static float forwardMovementSpeed = 0.05f;
        static float upDownLeftRightMovementSpeed = 0.01f;

        // And a few other parameters for creat ProjectionMatrix
        static float fov = MathHelper.PiOver4;
        /// <summary>
        /// 1280/720 is about 1.778; together with a 45 degree field of view and planes at 0.1 and
        /// 1100 it fixes the default projection.
        /// </summary>
        static float aspectRatio = (1280f / 720f);
        static float nearPlane = 0.1f;
        static float farPlane = 1100f;

        /// <summary>
        /// Yaw, pitch and roll in radians for the modes that rebuild rotation with
        /// CreateFromYawPitchRoll; headBank is only ever set to 0, so those modes build roll-free
        /// orientations.
        /// </summary>
        static float headHeading = 0;
        static float headPitch = 0;
        static float headBank = 0;


        /// <summary>
        /// Private wrappers over the movement speed fields; setting them stores the value with no
        /// range check.
        /// </summary>
        private static float RotationSpeed
        {
            get { return rotationSpeed; }
            set { rotationSpeed = value; }
        }
        private static float ForwardMovementSpeed
        {
            get { return forwardMovementSpeed; }
            set { forwardMovementSpeed = value; }
        }
        private static float UpDownLeftRightMovementSpeed
        {
            get { return upDownLeftRightMovementSpeed; }
            set { upDownLeftRightMovementSpeed = value; }
        }

        /// <summary>
        /// Changing the aspect ratio rebuilds ProjectionMatrix at once; Update reads
        /// ProjectionMatrix back unchanged, so the new projection stays in effect.
        /// </summary>
        private static float AspectRatio
        {
            get { return aspectRatio; }
            set
            {
                aspectRatio = value;
                ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
              }
        }



        /// <summary>
        /// The field of view is clamped to 0.1..3.1 radians before rebuilding, keeping it inside
        /// the open range 0..pi that XNA's CreatePerspectiveFieldOfView accepts; for example 4.0
        /// becomes 3.1.
        /// </summary>
        private static float FieldOfView
        {
            get { return fov; }
            set
            {
                fov = value;
                if (fov < 0.1f) { fov = 0.1f; }
                if (fov > 3.1f) { fov = 3.1f; }
                ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
            }
        }
        /// <summary>
        /// The near and far setters store the value unchecked and rebuild the projection from all
        /// four current parameters.
        /// </summary>
        private static float NearPlane
        {
            get { return nearPlane; }
            set
            {
                nearPlane = value;
                ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
            }
        }
        private static float FarPlane
        {
            get { return farPlane; }
            set
            {
                farPlane = value;
                ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
            }
        }

        /// <summary>
        /// Runs once before the class is first used: fills editor defaults, builds the default
        /// projection, places the camera, then resets the simulation and auto-camera fields so the
        /// first Update finds them set.
        /// </summary>
        static SceneCamera()
        {
            //Steering
            ViewMatrix = Matrix.Identity;
            // Identity placeholders; the first Update replaces the view and view-projection, and
            // ProjectionMatrix is rebuilt below.
            ProjectionMatrix = Matrix.Identity;
            ViewProjectionMatrix = Matrix.Identity;
            EyePosition = new Vector3();
            EyeDirection = Vector3.UnitZ;

            //EDITOR
            CursorDistance = 20;
            IsCursorOnCanvas = false;
            CursorPosition = new CanvasInt3();
            CursorPosition_Snapped = new CDSnappingCollision();
            PivotTarget = new Vector3();
            IsPivoting = false;
            IsPickingColour = false;
            rotation = Matrix.Identity;
            position = Vector3.Zero;
            rotationSpeed = 0.05f;
            forwardMovementSpeed = 0.05f;
            upDownLeftRightMovementSpeed = 0.01f;
            // Afterwards the projection changes only through the private property setters; Update
            // never recomputes it from the parameters.
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);


            // From (0,5,16), PointTowards2 on the origin gives a Forward of (0,-5,-16) normalised,
            // so the camera looks at the origin. The heading and pitch set next are zero, though,
            // so any mode that rebuilds rotation from them replaces this aim on its first frame.
            SetPosition(0, 5, 16);
            PointTowards2(new Vector3(0, 0, 0));
            headHeading = 0;
            headPitch = 0;
            headBank = 0;

            //MAIN GAME
            InitialiseSceneCameraControllersExtra();
        }

        /// <summary>
        /// Advances the camera by one frame: one controller moves the pose, then limits, cursor and
        /// matrices are derived from the result. The derived values must come after the controller,
        /// or they would lag one frame behind.
        /// </summary>
        internal static void Update()
        {
            // Reset first so that flags raised by a controller this frame are the only ones
            // visible to readers after Update.
            IsPivoting = false;
            IsPickingColour = false;

            switch (EditorState.activeCameraMode)
            {      
                // Whilst automatic game is going on.
                case EditorStateCameraMode.Inactive:
                    UpdatePosition_AutoCamera();
                    break;

                case EditorStateCameraMode.Editor:
                    // In Editor mode the camera moves only while UIWindows.OnEditorWindow is true;
                    // otherwise the pose stays as it was, but the cursor and matrices below are
                    // still refreshed.
                    if (UIWindows.OnEditorWindow)
                    {
                        UpdatePosition_UserInputEditorMode();
                    }
                    break;
                // Free camera uses the same controller as the editor, without the window check.
                case EditorStateCameraMode.FreeCamera:
                    UpdatePosition_UserInputEditorMode();
                    break;

                case EditorStateCameraMode.AutoView:
                    UpdatePosition_AutoCamera();
                    break;


                // Game controls on our own made little man.
                case EditorStateCameraMode.WalkAndJump:
                    UpdatePosition_UserInput_LittlePersonMode();
                    break;
                case EditorStateCameraMode.Drive:
                    UpdatePosition_UserInput_DriveMode();
                    break;
                case EditorStateCameraMode.Fly:
                    UpdatePosition_UserInput_FlyMode();
                    break;
                case EditorStateCameraMode.Spidey:
                    UpdatePosition_UserInput_Spidey();
                    break;

                default:
                    break; // dont do anything.
            }

            // The game timer advances every frame whatever the mode, including modes that have no
            // controller here.
            EditorState.Game_UpdateTimer();


            // The clamp runs before the cursor ray so the ray, and the pivot target taken from it,
            // start from the clamped position.
            RestrictCameraToCameraWorldLimits();
            UpdateCursorPosition();
            ViewMatrix = GetViewMatrix();
            // GetProjectionMatrix returns ProjectionMatrix itself, so this keeps whatever
            // projection the setters last built.
            ProjectionMatrix = GetProjectionMatrix();
            ViewProjectionMatrix = GetViewProjectionMatrix();


            // GetEyePosition is the position, and GetDirection is the negated third row of
            // rotation.
            EyePosition = GetEyePosition();
            EyeDirection = GetDirection();    
        }


        /// <summary>
        /// Sets the x,y,z position of the camera
        /// </summary>
        /// <param name="xx"></param>
        /// <param name="yy"></param>
        /// <param name="zz"></param>
        public static void SetPosition(float xx, float yy, float zz)
        {
            // Only the position changes; orientation and the heading and pitch angles are left
            // alone.
            position.X = xx;
            position.Y = yy;
            position.Z = zz;
        }
        /// <summary>
        /// Set the position using a 3d vector
        /// </summary>
        /// <param name="pos"></param>
        public static void SetPosition(ref Vector3 pos)
        {
            // The ref only avoids passing a copy in; the value is copied into position, so later
            // changes to the caller's vector do not move the camera.
            position = pos;
        }
        /// <summary>
        /// Set the rotation matrix of the camera
        /// </summary>
        /// <param name="mat"></param>
        public static void SetRotation(ref Matrix mat)
        {
            // The matrix is stored whole, translation part included; GetAxes overwrites that part,
            // and the view only reads Forward and Up.
            rotation = mat;
        }
        public static void SetRotationToZero()
        {
            rotation = Matrix.Identity;
        }
        public static void SetPositionToZero()
        {
            position = Vector3.Zero;
        }

        /// <summary>
        /// Set the position and rotation in one go with a transformation matrix
        /// </summary>
        /// <param name="mat"></param>
        public static void SetPositionAndRotation(ref Matrix mat)
        {
            // Splits a full transform: the translation becomes the position and is then zeroed in
            // rotation, so rotation stays a pure orientation.
            position = mat.Translation;
            rotation = mat;
            rotation.Translation = Vector3.Zero;
        }
        /// <summary>
        /// Set all three axes at once (position, xaxis, yaxis, and zaxis)
        /// Note: this function doesnt check whether or not the axes are orthonormal
        /// </summary>
        /// <param name="xaxis"></param>
        /// <param name="yaxis"></param>
        /// <param name="zaxis"></param>
        public static void SetAxes(ref Vector3 pos, ref Vector3 xaxis, ref Vector3 yaxis, ref Vector3 zaxis)
        {
            // The three axes are written as rows 1 to 3, which XNA reads as Right, Up and
            // Backward, so zaxis here is the backward axis and the camera looks along minus zaxis.
            position = pos;

            rotation.M11 = xaxis.X;
            rotation.M12 = xaxis.Y;
            rotation.M13 = xaxis.Z;
            rotation.M14 = 0;

            rotation.M21 = yaxis.X;
            rotation.M22 = yaxis.Y;
            rotation.M23 = yaxis.Z;
            rotation.M24 = 0;

            rotation.M31 = zaxis.X;
            rotation.M32 = zaxis.Y;
            rotation.M33 = zaxis.Z;
            rotation.M34 = 0;

            // Last row set to (0,0,0,1) so no translation or projective term remains in the
            // orientation.
            rotation.M41 = 0;
            rotation.M42 = 0;
            rotation.M43 = 0;
            rotation.M44 = 1;
        }
        /// <summary>
        /// Set our z vector (direction) to a supplied vector, this is useful for making the camera look towards somewhere
        /// </summary>
        /// <param name="zAxis"></param>
        public static void SetDirection(Vector3 zAxis)
        {
            // Create rotation matrix with our Z Axis
            zAxis.Normalize();

            // Get our x axis (if 0,1,0) is our up vector
            Vector3 xAxis, yAxis;
            // World up (0,1,0) is the reference for building the side axis. A direction parallel
            // to it gives a zero cross product, which leaves the axes undefined.
            Vector3 vRotationOrientation = new Vector3(); //Because of our right handed coordinate system dont bother remapping y and x axes.
            vRotationOrientation.X = 0;
            vRotationOrientation.Y = 1;
            vRotationOrientation.Z = 0;



            // xAxis = up x z; for z = (0,0,1) this gives (1,0,0), and z x x below then gives y =
            // (0,1,0). The result is the identity orientation, whose Forward is (0,0,-1).
            Vector3.Cross(ref vRotationOrientation, ref zAxis, out xAxis);
            xAxis.Normalize();

            // Get our y axis (which is a cross between our x and z vector to get our 3rd orthogonal vector)
            Vector3.Cross(ref zAxis, ref xAxis, out yAxis);


            // Although the statements are grouped by column, each axis lands in its own row: row 1
            // is xAxis, row 2 yAxis and row 3 zAxis, the same layout SetAxes uses.
            rotation.M11 = xAxis.X;
            rotation.M21 = yAxis.X;
            rotation.M31 = zAxis.X;
            rotation.M41 = 0;

            rotation.M12 = xAxis.Y;
            rotation.M22 = yAxis.Y;
            rotation.M32 = zAxis.Y;
            rotation.M42 = 0;

            rotation.M13 = xAxis.Z;
            rotation.M23 = yAxis.Z;
            rotation.M33 = zAxis.Z;
            rotation.M43 = 0;

            rotation.M14 = 0;
            rotation.M24 = 0;
            rotation.M34 = 0;
            rotation.M44 = 1;
        }
        /// <summary>
        /// XNA's Forward is the negated third row, so after SetDirection(z) this returns minus z
        /// normalised.
        /// </summary>
        public static Vector3 GetDirection()
        {
            return rotation.Forward;
        }

        /// <summary>
        /// Set position and direct it to direction zAxisDirection
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="zAxisDirection"></param>
        public static void SetPositionAndDirection(Vector3 pos, Vector3 zAxisDirection)
        {
            // The position is stored first; SetDirection does not read it, so the order of the two
            // steps does not matter here.
            position = pos;
            SetDirection(zAxisDirection);
        }


        public static void PointTowards(Vector3 zPointsTo)
        {
            // dir runs from the camera to the target and goes to SetDirection, whose argument
            // becomes the third row; GetDirection explains how that row maps to Forward.
            Vector3 dir = zPointsTo - position;
            
            SetDirection(dir);
        }
        public static void PointTowards2(Vector3 zPointsTo)
        {
            // dir runs from the target back to the camera. Because SetDirection stores it as the
            // backward row, Forward becomes target minus position; from (0,5,16) to the origin,
            // Forward is (0,-5,-16) normalised.
            Vector3 dir = position - zPointsTo;

            SetDirection(dir);
        }

        /// <summary>
        /// Rotate Axes around each axis, these functions are self explanatory
        /// </summary>
        /// <param name="rotx"></param>
        public static void RotateAroundLocalXAxis(float rotx)
        {
            // Premultiplying applies the turn in the camera's own frame (XNA row vectors), so
            // pitch follows the camera's current right axis.
            rotation = Matrix.CreateRotationX(rotx) * rotation;
        }
        public static void RotateAroundLocalYAxis(float roty)
        {
            rotation = Matrix.CreateRotationY(roty) * rotation;
        }
        public static void RotateAroundLocalZAxis(float rotz)
        {
            rotation = Matrix.CreateRotationZ(rotz) * rotation;
        }

        public static void RotateAroundWorldXAxis(float rotx)
        {
            // Postmultiplying applies the turn about the fixed world axis after the current
            // orientation, so it ignores how the camera is tilted.
            rotation = rotation * Matrix.CreateRotationX(rotx);
        }
        public static void RotateAroundWorldYAxis(float roty)
        {
            rotation = rotation * Matrix.CreateRotationY(roty);
        }
        public static void RotateAroundWorldZAxis(float rotz)
        {
            rotation = rotation * Matrix.CreateRotationZ(rotz);
        }
        /// <summary>
        /// Move camera along an axis by some magnitude
        /// </summary>
        /// <param name="xx"></param>
        /// <param name="yy"></param>
        /// <param name="zz"></param>
        public static void MoveInLocalAxes(float xx, float yy, float zz)
        {
            // Adds xx*Right + yy*Up + zz*Backward using the rows of rotation; with the identity
            // orientation, (0,0,-1) moves the camera one unit along -Z, which is forward.
            position.X += (rotation.M11 * xx + rotation.M21 * yy + rotation.M31 * zz);
            position.Y += (rotation.M12 * xx + rotation.M22 * yy + rotation.M32 * zz);
            position.Z += (rotation.M13 * xx + rotation.M23 * yy + rotation.M33 * zz);
        }
        /// <summary>
        /// Along axis by vector magnitude
        /// </summary>
        /// <param name="pos"></param>
        public static void MoveInLocalAxes(ref Vector3 pos)
        {
            MoveInLocalAxes(pos.X, pos.Y, pos.Z);
        }
        public static void MoveInWorldAxes(float xx, float yy, float zz)
        {
            // World-axis moves ignore orientation, so (0,1,0) always raises the camera by one
            // unit.
            position.X += xx;
            position.Y += yy;
            position.Z += zz;
        }
        public static void MoveInWorldAxes(ref Vector3 pos)
        {
            position += pos;
        }

        /// <summary>
        /// Gets a matrix with the rotation and translation components set
        /// </summary>
        /// <returns></returns>
        public static Matrix GetAxes()
        {
            // The camera's world transform: orientation rows with the position as translation. For
            // an orthonormal rotation, GetViewMatrix is its inverse.
            Matrix mat = rotation;
            mat.Translation = position;
            return mat;
        }
        /// <summary>
        /// Gets a matrix with the rotation and translation components set
        /// </summary>
        /// <param name="mat"></param>
        public static void GetAxes(out Matrix mat)
        {
            mat = rotation;
            mat.Translation = position;
        }
        /// <summary>
        /// Gets the position component of the camera
        /// </summary>
        /// <returns></returns>
        public static Vector3 GetPosition()
        {
            return position;
        }
        /// <summary>
        /// Get the rotation matrix
        /// </summary>
        /// <returns></returns>
        public static Matrix GetRotation()
        {
            return rotation;
        }

        /// <summary>
        /// Get the eye position (useful when using perspective projection)
        /// </summary>
        /// <returns></returns>
        public static Vector3 GetEyePosition()
        {
            // The eye sits exactly at the camera position; there is no head offset.
            return position;
        }
        /// <summary>
        /// Get the upward pointing vector of the orientation of the camera
        /// </summary>
        /// <returns></returns>
        public static Vector3 GetCameraUp()
        {
            // Second row of rotation, the camera's local up.
            return rotation.Up;
        }
        /// <summary>
        /// Get the directional vector the camera is pointing to the right of the camera.
        /// </summary>
        /// <returns></returns>
        public static Vector3 GetCameraRight()
        {
            // First row of rotation, the camera's local right.
            return rotation.Right;
        }

        /// <summary>
        /// Get the view matrix which gets data into a camera space, (usually called view space),
        /// this is our world position but from our cameras point of view
        /// Useful for when wanting to render cube ie in our vertex shader.
        /// </summary>
        /// <returns></returns>
        public static Matrix GetViewMatrix()
        {
            // Simply Calculate view matrix using our XNA built-in's "Matrix.CreateLookAt" function
            return Matrix.CreateLookAt(position, position + rotation.Forward, rotation.Up);
        }

        /// <summary>
        /// Returns the stored projection unchanged; nothing here rebuilds it per frame.
        /// </summary>
        public static Matrix GetProjectionMatrix()
        {
            return ProjectionMatrix;
        }
        public static Matrix GetViewProjectionMatrix()
        {
            // The view is recomputed from the current pose rather than read from ViewMatrix, so
            // this stays current even between Updates.
            return GetViewMatrix() * ProjectionMatrix;
        }

        /// <summary>
        /// Editor and free camera: the right stick looks around (or pivots around the cursor whilst the stick is held down),
        /// the left stick moves, or raises and lowers whilst the left stick is held down.
        /// </summary>
        public static void UpdatePosition_UserInputEditorMode()
        {
            // Inverting the Y axis flips only the sign of right-stick pitch; heading and movement
            // are unaffected.
            bool b_isYAxisInverted = EditorState.isYAxisInverted;
            float sensitivity = EditorState.GetEditor_JoystickSensitivityMultiplier();
            float multiH = b_isYAxisInverted ? -1 : 1;

            // Movement scale per frame at full deflection of the processed left stick.
            float speeed = 1;

            float moveUpDown = 0, moveSideways = 0, moveForwardBack = 0;
            float pivotHeading = 0, pivotPitch = 0;
            Vector3 pivotMovement = new Vector3();

            Vector2 leftAnalogue = UserInput.GetLeftAnalogue_ProcessedEditorMovementOnly();
            Vector2 rightAnalogue = UserInput.GetRightAnalogue_ProcessedForEditor();
            // Stick clicks act as modifiers: a held right stick turns look into orbit, and a held
            // left stick turns forward movement into vertical movement.
            bool isButton_RightStick_IsDown = UserInput.EI_IsButtonDown(Buttons.RightStick);
            bool isButton_LeftStick_IsDown = UserInput.EI_IsButtonDown(Buttons.LeftStick);

            // With sensitivity 1, rs is 0.13, so a full right-stick deflection turns the view
            // about 0.13 radians (about 7.4 degrees) per frame.
            float rs = sensitivity * 13f / 100; // Right Stick adjust.
            // Free look adds stick input straight to the angles, while a held right stick hands
            // both the angle change and a world movement to the pivot helper.
            if (!isButton_RightStick_IsDown)
            {
                headPitch += (rightAnalogue.Y) * -rs * multiH;
                headHeading += (rightAnalogue.X) * -rs;
            }
            else
            {
                UpdatePosition_UserInputEditorMode_Helper(ref pivotHeading, ref pivotPitch, ref pivotMovement, rightAnalogue);
                headPitch += pivotPitch;
                headHeading += pivotHeading;
            }

            // Pitch is held within plus or minus pi/2, from straight down to straight up, so the
            // view never flips over the top.
            if (headPitch > MathHelper.PiOver2)
            {
                headPitch = MathHelper.PiOver2;
            }
            else if (headPitch < -MathHelper.PiOver2)
            {
                headPitch = -MathHelper.PiOver2;
            }

            // Heading is pulled back by one turn once it passes plus or minus 2 pi; for example
            // 6.4 becomes about 0.117, and the view is unchanged.
            if (headHeading > MathHelper.TwoPi)
            {
                headHeading = headHeading - MathHelper.TwoPi;
            }
            else if (headHeading < -MathHelper.TwoPi)
            {
                headHeading = headHeading + MathHelper.TwoPi;
            }

            // Rotation is rebuilt from the angles every frame, so any rotation set by other means
            // is replaced here.
            rotation = Matrix.CreateFromYawPitchRoll(headHeading, headPitch, headBank);

            float forwad2 = 1;
            float side2 = 1;
            // No left-stick movement while orbiting; otherwise the left stick moves on the ground
            // axes, or only vertically while the left stick is clicked in.
            if (!isButton_RightStick_IsDown)
            {
                if (!isButton_LeftStick_IsDown)
                {
                    moveSideways = leftAnalogue.X * forwad2 * speeed;
                    // leftAnalogue.Y is negated onto local z, whose positive direction is
                    // backward, so a positive Y moves the camera along Forward.
                    moveForwardBack = leftAnalogue.Y * -side2 * speeed;
                }
                else
                {
                    moveUpDown = leftAnalogue.Y * side2 * speeed;
                }
            }

            // Local movement follows the view including pitch; the orbit offset is in world space
            // and added after, then the cursor distance is adjusted for this frame.
            MoveInLocalAxes(moveSideways, moveUpDown, moveForwardBack);
            MoveInWorldAxes(ref pivotMovement);
            UpdateCursorDistance_UserInputEditorMode();
        }

        /// <summary>
        /// Works out the heading, pitch and movement needed to orbit the camera around the pivot target.
        /// </summary>
        public static void UpdatePosition_UserInputEditorMode_Helper(ref float pivot_heading, ref float pivot_pitch, ref Vector3 pivot_movement, Vector2 rightAnalogue)
        {
            // Uses the same sensitivity scale as free look, so an orbit turns at the speed a look
            // would.
            float sensitivity = EditorState.GetEditor_JoystickSensitivityMultiplier();
            IsPivoting = true;

            // choose the pivot target when the stick is first pressed down
            if (UserInput.EI_IsButtonPressed(Buttons.RightStick))
            {
                if (!IsCursorOnCanvas)
                {
                    // With no canvas hit, the free cursor point at CursorDistance along the view
                    // is floored and centred, like a cell position.
                    PivotTarget = CDHelpers.Vec3FloorThenCentre(GetUnrestrictedCursorPosition());
                }
                else
                {
                    PivotTarget = CDHelpers.Vec3FloorThenCentre(GetCursorPos_DiscreteVec3());
                }
            }

            // The arm points from the pivot to the camera; rotating it and taking the difference
            // gives the camera's move.
            Vector3 pos = GetPosition();
            Vector3 pivotArm = pos - PivotTarget;

            float rs = sensitivity * 13f / 100;
            // headH ends up as rightAnalogue.X * rs, the opposite sign of the free-look heading
            // change, because it is negated on the next line.
            float headP = rightAnalogue.Y * -rs;
            float headH = rightAnalogue.X * -rs;
            headH = -headH;

            // The arm turns about world Y through the pivot, so the camera circles horizontally at
            // its current height.
            Matrix turn = Matrix.CreateRotationY(headH);
            Vector3 turnedArm = Vector3.Transform(pivotArm, turn);

            float newHeadP = 0;
            // newHeadP stays 0 when the tilt is refused, so the camera pitch then stays still too.
            Vector3 raisedArm = UpdatePosition_PivotHelper_AngleUp(turnedArm, headP, ref newHeadP);

            // The camera yaw gets the same angle the arm turned by, so the view keeps its aim
            // relative to the pivot as it circles.
            pivot_heading = headH;
            pivot_pitch = newHeadP;
            // The sum telescopes to raisedArm minus pivotArm, the full change of arm; for example
            // an arm (10,0,0) turned to (0,0,-10) yields movement (-10,0,-10).
            pivot_movement = turnedArm - pivotArm + (raisedArm - turnedArm);
        }

        /// <summary>
        /// Tilts the pivot arm up or down, refusing to go steeper than 80 degrees.
        /// </summary>
        public static Vector3 UpdatePosition_PivotHelper_AngleUp(Vector3 pivot_arm, float headP, ref float newHeadP)
        {
            // The arm's horizontal part gives the compass direction that is kept while the arm
            // tilts.
            Vector3 flatDirection = pivot_arm;
            flatDirection.Y = 0;
            float flatLength = flatDirection.Length();
            // An almost vertical arm (horizontal length under 0.05) has no usable compass
            // direction, so it is returned unchanged and the pitch does not change.
            if (flatLength < 0.05f)
            {
                return pivot_arm;
            }
            flatDirection /= flatLength;

            float height = pivot_arm.Y;
            // Elevation of the arm above the pivot in degrees; an arm (0,10,10) has height/length
            // = 0.707, which is 45 degrees.
            float elevation = MathHelper.ToDegrees((float)Math.Asin(height / pivot_arm.Length()));

            // The arm is tilted as (0, height, flatLength) in its own vertical plane and placed
            // back along flatDirection; a negative headP raises the arm.
            Vector3 tilted = Vector3.Transform(new Vector3(0, height, flatLength), Matrix.CreateRotationX(headP));
            Vector3 newArm = flatDirection * tilted.Z;
            newArm.Y = tilted.Y;

            // Tilting further up is refused above 80 degrees, and further down below -80, so the
            // orbit stops short of the poles; tilting back away from a pole is still allowed.
            if (elevation > 80 && headP < 0)
            {
                return pivot_arm;
            }
            if (elevation < -80 && headP > 0)
            {
                return pivot_arm;
            }

            // Only an accepted tilt passes its angle on, so the camera pitch and the arm move
            // together.
            newHeadP = headP;
            return newArm;
        }

        public static void UpdateCursorDistance_UserInputEditorMode()
        {
            // Held shoulder buttons change the distance by 0.5 per frame; when both are held, the
            // right shoulder wins.
            float step = 0.5f;
            if (UserInput.EI_IsButtonDown(Buttons.RightShoulder))
            {
                CursorDistance += step;
            }
            else if (UserInput.EI_IsButtonDown(Buttons.LeftShoulder))
            {
                CursorDistance -= step;
            }
            // Range is given limits 5 and 40, the band the cursor distance is kept in.
            CursorDistance = GeneralMathsHelpers.Range(CursorDistance, 5, 40);
        }

        internal static Vector3 GetUnrestrictedCursorDirection()
        {
            // The forward row is normalised again in case rotation has drifted from unit length.
            Vector3 dir = Vector3.Normalize(GetDirection());
            return dir;
        }

        internal static float GetUnrestrictedCursorDistance()
        {
            return CursorDistance;
        }

        internal static Vector3 GetUnrestrictedCursorPosition()
        {
            // Camera at (0,5,16) looking along (0,0,-1) with distance 20 puts the free cursor at
            // (0,5,-4).
            Vector3 cursorPos = GetPosition() + GetUnrestrictedCursorDirection() * GetUnrestrictedCursorDistance();
            return cursorPos;
        }

        internal static void UpdateCursorPosition()
        {
            Vector3 dir = GetUnrestrictedCursorDirection();
            // The canvas call fills both cursor fields by ref from a ray of CursorDistance length,
            // and its result says whether the ray found a canvas position.
            IsCursorOnCanvas = Canvas.CalculateCursorPosition(GetPosition(), dir, GetUnrestrictedCursorDistance(), ref CursorPosition, ref CursorPosition_Snapped);
        }

        internal static bool GetSpideySlingshotAnchor(ref CanvasInt3 sligShotPosition)
        {
            Vector3 dir = GetUnrestrictedCursorDirection();
            // Anchors are searched along the view direction up to 40 units, independent of
            // CursorDistance.
            float maxDistance = 40;
            bool found = Canvas.CalculateSpideySligshotPosition(GetPosition(), dir, maxDistance, ref sligShotPosition);
            return found;
        }

        internal static CanvasInt3 GetCursorPos()
        {
            return CursorPosition;
        }

        internal static CanvasInt3 GetCursorPos_AddNewBlock()
        {
            // With brush snapping on and a valid neighbouring cube, the block goes into the
            // selected neighbouring cell rather than the raw cursor cell.
            if (EditorState.isBrushSnappingOn && CursorPosition_Snapped.HaveValidNeighbouringCube())
            {
                return CursorPosition_Snapped.selectedNeighbourToAdd;
            }
            return CursorPosition;
        }

        internal static Vector3 GetCursorPos_DiscreteVec3()
        {
            return CursorPosition.ToVec3();
        }

        /// <summary>
        /// Keeps the camera within a circle around the centre of the canvas and within a height band.
        /// </summary>
        internal static void RestrictCameraToCameraWorldLimits()
        {
            // The horizontal limit is a circle of radius 250 about x = 50, z = 50; height is
            // limited separately.
            Vector3 pos = GetPosition();
            Vector3 fromCentre = new Vector3(pos.X - 50, 0, pos.Z - 50);
            float distance = fromCentre.Length();
            float heightMargin = 100;
            float maxRadius = 250;

            // Outside the circle the offset is scaled back onto its edge; (350,y,50) has offset
            // (300,0,0), which scales by 250/300 to x = 300. A camera exactly on the centre never
            // reaches the division.
            if (distance > maxRadius)
            {
                fromCentre *= maxRadius / distance;
                pos.X = fromCentre.X + 50;
                pos.Z = fromCentre.Z + 50;
            }

            // Height goes through Range with -100 and 200, a margin of 100 below 0 and above 100.
            pos.Y = GeneralMathsHelpers.Range(pos.Y, -heightMargin, 100 + heightMargin);
            // Written back every frame, even when nothing was clamped.
            SetPosition(ref pos);
        }

        internal static void FileHelper_GetPositionHeadingAndPitch(ref float cam_pos_x, ref float cam_pos_y, ref float cam_pos_z, ref float cam_pos_h, ref float cam_pos_p)
        {
            // Only position, heading and pitch are saved; the rotation matrix is not, because the
            // angle-driven modes rebuild it from these.
            Vector3 pos = SceneCamera.GetPosition();
            cam_pos_x = pos.X;
            cam_pos_y = pos.Y;
            cam_pos_z = pos.Z;
            cam_pos_h = headHeading;
            cam_pos_p = headPitch;
        }

        internal static void FileHelper_SetPositionHeadingAndPitch(float cam_pos_x, float cam_pos_y, float cam_pos_z, float cam_pos_h, float cam_pos_p)
        {
            // Restores position and angles without rebuilding rotation; modes that use the angles
            // rebuild it on their next update.
            SetPosition(cam_pos_x, cam_pos_y, cam_pos_z);
            headHeading = cam_pos_h;
            headPitch = cam_pos_p;
        }


        internal static void SetToStartupLocation()
        {
            // A heading of pi turns Forward to (0,0,1), so from z = 20 the camera faces toward the
            // canvas centre at z = 50, and a negative pitch tilts it slightly down.
            SetPosition(50, 5, 20);
            headPitch = -0.2305f;
            headHeading = MathHelper.Pi;
        }

        internal static void SetToStartupLocationFor_NewTerrain()
        {
            // Fixed poses in world units and radians, applied the same way as the startup
            // location.
            SetPosition(105.3697f, 17.78095f, 16.20432f);
            headPitch = -0.1868689f;
            headHeading = 1.98877f;
        }
        internal static void SetToNewTerrainOrCityLocation_old()
        {
            SetPosition(50, 10, -10);
            headPitch = -0.2305f;
            headHeading = MathHelper.Pi;
        }
        internal static void SetToStartupLocationFor_NewCity()
        {
            // New City Test
            SetPosition(142.9248f, 16.82419f, 7.002400f);
            headPitch = -0.05509562f;
            headHeading = 2.0014558f;
        }

        #region sim resetting

        public static float LPM_Jump;


        /// <summary>
        /// Set to the same constant on every Simulation call that applies gravity.
        /// </summary>
        public static float simGravity;
        /// <summary>
        /// Velocity in world units per frame, added to the position once per update by the walk,
        /// spider and drive modes.
        /// </summary>
        public static Vector3 simSpeed;


        /// <summary>
        /// Only the Spidey reset sets this; while it is on and isTouchingWall holds, gravity is
        /// skipped and momentum can be stopped by a wall.
        /// </summary>
        public static bool canSpiderCling;
        /// <summary>
        /// Gates every special-cube reaction; the walk, spider, fly and drive resets turn it on,
        /// the auto, free and start-screen resets turn it off.
        /// </summary>
        public static bool canReactToSpecialCubes;
        /// <summary>
        /// Recomputed by the collision step each frame and read by the mode on the next one to
        /// allow jumps and stop sliding.
        /// </summary>
        public static bool isTouchingGround;
        public static bool isTouchingWall;


        public static Axes3D axes3D;

        /// <summary>
        /// Forward speed per frame along the vehicle heading in drive mode, and along the view in
        /// fly mode.
        /// </summary>
        public static float simCarSpeed;
        public static float simCarSteer;
        /// <summary>
        /// Counts down frames of push after a drive collision reports one; it is set to 5 and
        /// decremented at the end of each drive update.
        /// </summary>
        public static int simCarPushCounter;
        public static Vector3 simCarPushDirection;
        /// <summary>
        /// Frames left after a spider jump, during which wall contact may not stop momentum.
        /// </summary>
        public static int simJumpTimer;
        /// <summary>
        /// The spider anchor cell and whether it is held; simDrawClingPos is true while the anchor
        /// trigger stays down.
        /// </summary>
        public static bool simHaveGotClingPos;
        public static bool simDrawClingPos;
        public static CanvasInt3 simClingPos;

        #endregion

       

        #region auto camera stuff

        /// <summary>
        /// Orbit parameters of the auto camera: heading and pitch in radians, distance and height
        /// in world units, and speed in radians per frame.
        /// </summary>
        public static float autoCamRotHeading;
        public static float autoCamRotPitch;
        public static float autoCamRotDist;
        public static float autoCamRotSpeed;
        public static float autoCamRotHeight;
        #endregion

        /// <summary>
        /// Fills every simulation and auto-camera field, so each has a value before any mode reset
        /// runs.
        /// </summary>
        public static void InitialiseSceneCameraControllersExtra()
        {
            axes3D = new Axes3D();

            LPM_Jump = 0;
            simGravity = 0;
            simSpeed = new Vector3();
            canSpiderCling = false;
            canReactToSpecialCubes = false;
            isTouchingGround = false;
            isTouchingWall = false;
            simCarSpeed = 0;
            simCarSteer = 0;
            simCarPushCounter = 0;
            simCarPushDirection = new Vector3();
            simJumpTimer = 0;
            simHaveGotClingPos = false;
            simClingPos = new CanvasInt3();
            simDrawClingPos = false;

            autoCamRotHeading = 0;
            autoCamRotPitch = 0;
            // Default orbit: 150 units out from a centre 50 units up, turning 0.01 radians per
            // frame.
            autoCamRotDist = 150;
            autoCamRotSpeed = 0.01f;
            autoCamRotHeight = 50;
        }

        /// <summary>
        /// Resets shared state for the current mode; Editor has no case, so switching to it leaves
        /// the simulation fields as they were.
        /// </summary>
        public static void InitialiseCameraMode()
        {
            switch (EditorState.activeCameraMode)
            {
                case EditorStateCameraMode.AutoView:
                    InitialiseForModeChange_AutoAndFreeCam();
                    break;
                case EditorStateCameraMode.Drive:
                    InitialiseForModeChange_FlyDrive();
                    break;
                case EditorStateCameraMode.Fly:
                    InitialiseForModeChange_FlyDrive();
                    
                    break;
                case EditorStateCameraMode.FreeCamera:
                    InitialiseForModeChange_AutoAndFreeCam();
                    break;
                case EditorStateCameraMode.Inactive:
                    InitialiseForModeChange_StartScreen();
                    break;
                case EditorStateCameraMode.Spidey:
                    InitialiseForModeChange_Spidey();
                    break;
                case EditorStateCameraMode.WalkAndJump:
                    InitialiseForModeChange_WalkAndJump();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Clears the drive, jump timer and anchor state that the mode-specific resets end with.
        /// </summary>
        private static void InitialiseForModeChange_GeneralExtra()
        {
            simCarSpeed = 0;
           
            simCarSteer = 0;
            simCarPushCounter = 0;
            simCarPushDirection = new Vector3();
            simJumpTimer = 0;
            simHaveGotClingPos = false;
            simDrawClingPos = false;
            simClingPos = new CanvasInt3();
        }

        public static void InitialiseForModeChange_WalkAndJump()
        {
            LPM_Jump = 0;
            simGravity = 0;
            simSpeed = new Vector3();
            canSpiderCling = false;
            // Walkers react to special cubes but cannot cling.
            canReactToSpecialCubes = true;
            isTouchingGround = false;
            isTouchingWall = false;
            simDrawClingPos = false;
                       
            // spiders and walkers.
            InitialiseForModeChange_GeneralExtra();
        }
        public static void InitialiseForModeChange_Spidey()
        {
            LPM_Jump = 0;
            simGravity = 0;
            simSpeed = new Vector3();
            // Only the spider mode enables clinging, which changes gravity and wall handling in
            // Simulation and in the collision step.
            canSpiderCling = true;
            canReactToSpecialCubes = true;
            isTouchingGround = false;
            isTouchingWall = false;
            simJumpTimer = 0;
            simHaveGotClingPos = false;
            simClingPos = new CanvasInt3();
            simDrawClingPos = false;

            // spiders and walkers.
            InitialiseForModeChange_GeneralExtra();
        }
        /// <summary>
        /// Fly and drive share a reset; simCarSpeed goes to 0, which fly mode raises to its 0.09
        /// floor on its first frame.
        /// </summary>
        public static void InitialiseForModeChange_FlyDrive()
        {
            LPM_Jump = 0;
            simGravity = 0;
            simSpeed = new Vector3();

            simCarSteer = 0;
            simCarPushCounter = 0;
            simCarPushDirection = new Vector3();
            
            canSpiderCling = false;
            canReactToSpecialCubes = true;
            isTouchingGround = false;
            isTouchingWall = false;
            simDrawClingPos = false;
           
            // spiders and walkers.
            InitialiseForModeChange_GeneralExtra();
        }
        /// <summary>
        /// Auto and free cameras ignore special cubes, so flying through pickups has no effect.
        /// </summary>
        public static void InitialiseForModeChange_AutoAndFreeCam()
        {
            LPM_Jump = 0;
            simGravity = 0;
            simSpeed = new Vector3();
            canSpiderCling = false;
            canReactToSpecialCubes = false;
            isTouchingGround = false;
            isTouchingWall = false;
            simDrawClingPos = false;
            
            // spiders and walkers.
            InitialiseForModeChange_GeneralExtra();
        }
        public static void InitialiseForModeChange_StartScreen()
        {
            LPM_Jump = 0;
            simGravity = 0;
            simSpeed = new Vector3();
            canSpiderCling = false;
            canReactToSpecialCubes = false;
            isTouchingGround = false;
            isTouchingWall = false;
            simDrawClingPos = false;

            // Start-screen orbit: distance 49.28 and height 2.79. With pitch -0.28 the camera sits
            // about 13.6 units above the 2.79 centre height and about 47.4 units out horizontally,
            // turning 0.001 radians per frame.
            autoCamRotDist = 50 - 0.72f;
            autoCamRotHeight = 20 - 17.21f;
            autoCamRotPitch = -0.28f;

            autoCamRotSpeed = 0.001f; // more like 0.001 works well.
            autoCamRotHeading = 1.10f;

            // spiders and walkers.
            InitialiseForModeChange_GeneralExtra();
        }

        public static void GetHeadingAndPitchFromCameraRotation(ref float h_heading, ref float h_pitch)
        {
           // Derives the angles from the current forward vector, used after fly mode so the
           // angle-driven modes continue from the plane's attitude.
           Vector3 forw = GetDirection();

           // Heading comes from the forward vector's X and Z through MiscHelpers.CalculateAngle
           // offset by pi, and pitch from the horizontal length against Y offset by pi/2.
           float newHead = MiscHelpers.CalculateAngle(forw.X, forw.Z) - MathHelper.Pi;
           float newPitch = -(MiscHelpers.CalculateAngle((float)Math.Sqrt(forw.X * forw.X + forw.Z * forw.Z), forw.Y) - MathHelper.Pi/2);

           // The results go straight into headHeading and headPitch.
           headHeading = newHead;
           headPitch = newPitch;
        }

        public static void UpdateCollisionResponse_LittlePerson()
        {
            // In the collision step the second argument shifts the box vertically and the third is
            // the leg length, so the box sits 0.4 below the eye with a leg length of 1. Standing
            // on y = 0 the eye rests at 1.4.
            Vector3 dimen = new Vector3(0.25f, 0.50f, 0.25f); // As far as I remember this is not hugely important as we make the collision more sensitive.
            float legLength = -0.4f; // Another sensitivity variable hence the name legLength - 
            float offsetY = 1f;
            bool useLegLength = true;

            UpdateCollisionResponse_Test(dimen, legLength, offsetY, useLegLength);
        }

        public static void UpdateCollisionResponse_Car()
        {
            // Car: box 0.25 on each half-axis, no vertical shift, leg length 1.3, so the eye rests
            // 1.3 above the ground plane.
            Vector3 dimen = new Vector3(0.25f);
            float legLength = 0; // Another sensitivity variable hence the name legLength - 
            float offsetY = 1.3f;
            bool useLegLength = true;

            UpdateCollisionResponse_Drive(dimen, legLength, offsetY, useLegLength);
        }
        public static void UpdateCollisionResponse_Plane()
        {
            // Plane: no shift and no legs, so only the 0.25 box half-height keeps it above y = 0.
            Vector3 dimen = new Vector3(0.25f);
            float legLength = 0; // Another sensitivity variable hence the name legLength - 
            float offsetY = 0f;
            bool useLegLength = false;

            UpdateCollisionResponse_Test(dimen, legLength, offsetY, useLegLength);
        }

        public static void UpdateCollisionResponse_Test(Vector3 dimen, float collisionPrimOffsetYFromCamera, float legLengthDistanceToGroundCentreOfCollisionPrim, bool useLegLength)
        {   
            // Order matters: the ground probe fires cube callbacks, the wall test sets
            // isTouchingWall, the cube response pushes the camera out, and only then are falling
            // and the ground plane handled with the updated flags.
            Vector3 response = new Vector3();

            Vector3 pos = GetPosition();
            // pos is a working copy; moves below go to the camera position, and pos keeps its
            // pre-push value for the ground-plane test.
            pos.Y += collisionPrimOffsetYFromCamera;


            // This call matters here for the Callback_IsDirectlyOverCubeType it raises on the
            // first supporting cube; isTouchingGround is set by the response call below.
            if (useLegLength)
            {
                // so we implement have a feeling of "legs" per se.
                Sim_CollisionDetection_SelfVsCubes_IsTouchingGround(pos, dimen,
                    legLengthDistanceToGroundCentreOfCollisionPrim);
            }

            
            // The box is grown by 0.05 on each side, so a cube counts as a wall just before actual
            // contact, and every such cube gets a callback.
            isTouchingWall = Sim_CollisionDetection_SelfVsCubes_IsWithinProximity(pos, dimen, 0.05f);



            // When cubes overlap, the returned world push moves the camera out, and horizontal
            // velocity is zeroed so it does not press straight back in next frame.
            if (CanvasTools.CollisionResponse_SelfVsCubes(pos, dimen, useLegLength, legLengthDistanceToGroundCentreOfCollisionPrim, 
                ref response, ref isTouchingGround))
            {
              
                MoveInWorldAxes(ref response);
                Sim_HaltSidewaysAndForwardMotion();
            }

            // Standing on a cube cancels downward speed, but upward speed from a jump or bounce is
            // kept.
            if (isTouchingGround)
            {
                Sim_HaltFalling();               
            }

            // The ground plane at y = 0 is a floor under the whole world, independent of cubes.
            if (Sim_RestrictByGroundPlane(pos, dimen, useLegLength, legLengthDistanceToGroundCentreOfCollisionPrim))
            {
                isTouchingGround = true;
            }


            // prevent starting jumping to early
            if (canSpiderCling && isTouchingWall && simJumpTimer == 0 && !isTouchingGround && !simHaveGotClingPos)
            {
                // A clinging spider in contact with a wall, not on ground, not just after a jump
                // and not anchored stops dead, which keeps it stuck to the wall.
                Sim_StopAllMomentum();
            }
        }

        /// <summary>
        /// The same steps as the general collision step, plus the push flag from the drive
        /// response, which starts a short knock-back.
        /// </summary>
        public static void UpdateCollisionResponse_Drive(Vector3 dimen, float collisionPrimOffsetYFromCamera, float legLengthDistanceToGroundCentreOfCollisionPrim, bool useLegLength)
        {
            Vector3 response = new Vector3();

            Vector3 pos = GetPosition();
            bool push = false;
            pos.Y += collisionPrimOffsetYFromCamera;


            if (useLegLength)
            {
                // so we implement have a feeling of "legs" per se.
                Sim_CollisionDetection_SelfVsCubes_IsTouchingGround(pos, dimen,
                    legLengthDistanceToGroundCentreOfCollisionPrim);
            }

           
            isTouchingWall = Sim_CollisionDetection_SelfVsCubes_IsWithinProximity(pos, dimen, 0.05f);



            if (CanvasTools.CollisionResponse_SelfVsCubes_DriveVersion(pos, dimen, useLegLength, legLengthDistanceToGroundCentreOfCollisionPrim,
                ref response, ref isTouchingGround, ref push))
            { 
                MoveInWorldAxes(ref response);
                Sim_HaltSidewaysAndForwardMotion();
            }

            if (isTouchingGround)
            {
                Sim_HaltFalling();
            }


            // A push stores a 5 frame countdown and the unit direction of the response.
            if (push)
            {
                simCarPushCounter = 5;
                simCarPushDirection = response;
                // SafeNormalize is given a zero vector as the fallback, so a zero response gives
                // no push direction.
                GeneralMathsHelpers.SafeNormalize(ref simCarPushDirection, new Vector3());
            }

            if (Sim_RestrictByGroundPlane(pos, dimen, useLegLength, legLengthDistanceToGroundCentreOfCollisionPrim))
            {
                isTouchingGround = true;
            }
        }

        

        /// <summary>
        /// Orbits the point (50, height, 50), with sticks and triggers adjusting the orbit rather
        /// than the camera directly.
        /// </summary>
        public static void UpdatePosition_AutoCamera()
        {
            Vector2 leftAnalogue = UserInput.GetLeftAnalogue_ProcessedForEditor();
            Vector2 rightAnalogue = UserInput.GetRightAnalogue_ProcessedForEditor();

            float triggerR = UserInput.EI_GetRightTrigger();
            float triggerL = UserInput.EI_GetLeftTrigger();

            // On the start screen all input is zeroed so the orbit runs on its own, while the
            // clamps below still apply.
            if (EditorState.activeCameraMode == EditorStateCameraMode.Inactive)
            {
                leftAnalogue = new Vector2();
                rightAnalogue = new Vector2();
                triggerR = 0;
                triggerL = 0;
            }

            

            float headP = rightAnalogue.Y;
            float headH = leftAnalogue.Y;

            float headPl = leftAnalogue.X;

            // Holding the right trigger fully gives 0.5 and pulls the camera in 2.5 units per
            // frame; the left trigger pushes it out.
            float headAddRot = (triggerR - triggerL) * 0.5f;

            
            {

                autoCamRotDist -= headAddRot * 5;
                // Range is given 10 and 249 as the distance limits.
                autoCamRotDist = GeneralMathsHelpers.Range(autoCamRotDist, 10, 100 + 50 + 100 - 1);

                // Right stick Y raises or lowers the orbit centre by up to 2 units per frame,
                // between 2 and 100.
                autoCamRotHeight += headP * 2;
                autoCamRotHeight = GeneralMathsHelpers.Range(autoCamRotHeight, 2, 100);

                // Left stick X changes the turn speed by up to 0.0005 radians per frame per frame,
                // between 0.001 and 0.03.
                autoCamRotSpeed += (headPl ) * 0.5f / 1000;
                autoCamRotSpeed = GeneralMathsHelpers.Range(autoCamRotSpeed, 0.001f, 0.03f);

                // Left stick Y changes the pitch by up to 0.02 radians per frame, within plus or
                // minus 70 degrees.
                autoCamRotPitch += -headH * 20f / 1000;
                autoCamRotPitch = GeneralMathsHelpers.Range(autoCamRotPitch, MathHelper.ToRadians(-70f), MathHelper.ToRadians(70));
            }
            {
                // The offset starts on +Z at the orbit distance and is turned by pitch and then
                // heading.
                Vector3 dist1 = new Vector3(0, 0, autoCamRotDist);
                Vector3 cent = new Vector3(50, autoCamRotHeight, 50);

                autoCamRotHeading += autoCamRotSpeed;
                // WrapAngle keeps the heading within -pi..pi so it cannot grow without bound over
                // a long orbit.
                autoCamRotHeading = MathHelper.WrapAngle(autoCamRotHeading);

                headPitch = (autoCamRotPitch);
                headHeading = (autoCamRotHeading);

                // At heading 0 the camera sits on the +Z side of the centre and Forward is
                // (0,0,-1), so it faces the centre. A negative pitch raises the offset and also
                // tilts the view down by the same angle.
                Vector3 pos1 = cent + Vector3.Transform(dist1, Matrix.CreateRotationX(autoCamRotPitch) * Matrix.CreateRotationY(autoCamRotHeading));

                // The camera angles equal the orbit angles, which keeps the centre in the middle
                // of the view.
                rotation = Matrix.CreateFromYawPitchRoll(headHeading, headPitch, headBank);
                SetPosition(ref pos1);
            }
        }

        /// <summary>
        /// T - this mode is used when moving about
        /// </summary>
        public static void UpdatePosition_UserInput_LittlePersonMode()
        {
            // Walk mode: free look like the editor, movement on a heading-only ground plane,
            // gravity and jumps, then collision.
            bool b_isYAxisInverted = EditorState.isYAxisInverted;
            float multiH = b_isYAxisInverted ? -1 : 1;

            float speeed = 1;

            float forward_back = 0, side_ways = 0;

            #region pitch head thing

            // Walk speed per frame at full stick deflection, 1/9 of a unit.
            speeed = 0.11111111f; // WALK SPEED.

            Vector2 leftAnalogue = UserInput.GetLeftAnalogue_ProcessedForEditor();
            Vector2 rightAnalogue = UserInput.GetRightAnalogue_ProcessedForEditor();
            bool jumpPressed = UserInput.EI_IsButtonPressed(Buttons.A);

            // Fixed look rate of 0.13 radians per frame, not scaled by the editor sensitivity.
            float rs = 0.13f; // Right Stick adjust.
            headPitch += (rightAnalogue.Y) * -rs * multiH;
            headHeading += (rightAnalogue.X) * -rs;

            if (headPitch > MathHelper.PiOver2)
            {
                headPitch = MathHelper.PiOver2;
            }
            else if (headPitch < -MathHelper.PiOver2)
            {
                headPitch = -MathHelper.PiOver2;
            }

            if (headHeading > MathHelper.TwoPi)
            {
                headHeading = headHeading - MathHelper.TwoPi;
            }
            else if (headHeading < -MathHelper.TwoPi)
            {
                headHeading = headHeading + MathHelper.TwoPi;
            }

            rotation = Matrix.CreateFromYawPitchRoll(headHeading, headPitch, headBank);
#endregion

            // Movement uses heading only, so looking up or down does not slow walking; forw is
            // Backward turned by the heading, (0,0,1) at heading 0.
            Matrix m = Matrix.CreateRotationY(headHeading);
            Vector3 forw = Vector3.Transform(Vector3.Backward, m);
            Vector3 side = Vector3.Transform(Vector3.Right, m);


            // On the ground without a jump, horizontal velocity is cleared so the walker never
            // slides.
            if (!jumpPressed && isTouchingGround)
            {
                Sim_HaltSidewaysAndForwardMotion();
            }

            // A jump only sets the vertical speed.
            if (jumpPressed && isTouchingGround)
            {
                Sim_AddJumpForce(forw, leftAnalogue.Y);
            }
            

            float mult_forwback = 1f;
            float mult_sideways = 1f;
            // if this isnt an airplane - I always reset it.
            if (Sim_LittleManIncreaseSpeedWhilstAirborne(false))
            {
                mult_forwback = 1.6f;
                mult_sideways = 1.2f;
            }

            float forwad2 = 1;
            float side2 = 1;

            // Stick X moves along side; stick Y is negated onto forw, which points backward, so a
            // positive Y moves the walker forward.
            forward_back = leftAnalogue.X * forwad2 * speeed * mult_sideways;
            side_ways = leftAnalogue.Y * -side2 * speeed * mult_forwback;


            // Gravity is applied before the move, so a jump's first step is already 0.383 - 0.0327
            // = 0.351 units.
            Simulation();


            Vector3 positionToMove = forward_back * side + side_ways * forw;

            MoveInWorldAxes(ref positionToMove);
            // Stick movement and simulated velocity are added separately; only simSpeed carries
            // over to the next frame.
            MoveInWorldAxes(ref simSpeed);
            // Collision runs last so the pose passed to the view is free of cubes and above the
            // ground plane.
            UpdateCollisionResponse_LittlePerson();
        }


        /// <summary>
        /// Spider mode: walk controls plus an anchor that pulls the spider toward a cube while the
        /// right trigger is held, wall jumps and wall crawling.
        /// </summary>
        public static void UpdatePosition_UserInput_Spidey()
        {
            bool b_isYAxisInverted = EditorState.isYAxisInverted;
            float multiH = b_isYAxisInverted ? -1 : 1;

            float speeed = 1;

            float forward_back = 0, side_ways = 0;

            #region pitch head thing

            speeed = 0.11111111f; // WALK SPEED.

            Vector2 leftAnalogue = UserInput.GetLeftAnalogue_ProcessedForEditor();
            Vector2 rightAnalogue = UserInput.GetRightAnalogue_ProcessedForEditor();
            bool jumpPressed = UserInput.EI_IsButtonPressed(Buttons.A);

            // The right trigger is read twice: the press frame picks the anchor and holding it
            // keeps the anchor.
            bool isButton_Xbox360_Y = UserInput.EI_IsButtonPressed(Buttons.RightTrigger);
            bool isButton_Xbox360_Y_isLongPressed = UserInput.EI_IsButtonDown(Buttons.RightTrigger);

            // A new anchor is cast along the view up to 40 units only on the press frame.
            if (isButton_Xbox360_Y)
            {
                simHaveGotClingPos = GetSpideySlingshotAnchor(ref simClingPos);
            }
            // Checked every frame, so an anchor cube removed while held is dropped on the same
            // frame.
            bool isEmpty = Canvas.IsSpaceEmpty(simClingPos);
          
            // Releasing the trigger drops the anchor and stops it being drawn; holding it keeps
            // the anchor only while its cell still contains a cube.
            if (!isButton_Xbox360_Y_isLongPressed)
            {
                simHaveGotClingPos = false;
                simDrawClingPos = false;
            }
            else
            {
                simDrawClingPos = true;
                if (isEmpty)
                {
                    simHaveGotClingPos = false;
                }
            }

            // The pull is added before the look update and gravity, and collision is checked at
            // the end of the frame.
            if (simHaveGotClingPos)
            {
                Sim_AddSlingShotForce();
            }

            // DO THIS AFTER
            float rs = 0.13f; // Right Stick adjust.
            // Same look handling as walk mode: fixed 0.13 rate, pitch clamp and heading wrap.
            headPitch += (rightAnalogue.Y) * -rs * multiH;
            headHeading += (rightAnalogue.X) * -rs;

            if (headPitch > MathHelper.PiOver2)
            {
                headPitch = MathHelper.PiOver2;
            }
            else if (headPitch < -MathHelper.PiOver2)
            {
                headPitch = -MathHelper.PiOver2;
            }

            if (headHeading > MathHelper.TwoPi)
            {
                headHeading = headHeading - MathHelper.TwoPi;
            }
            else if (headHeading < -MathHelper.TwoPi)
            {
                headHeading = headHeading + MathHelper.TwoPi;
            }

            rotation = Matrix.CreateFromYawPitchRoll(headHeading, headPitch, headBank);
            #endregion

            Matrix m = Matrix.CreateRotationY(headHeading);
            Vector3 forw = Vector3.Transform(Vector3.Backward, m);
            Vector3 side = Vector3.Transform(Vector3.Right, m);


            // An anchored spider is not braked on the ground, so the pull can drag it along.
            if (!jumpPressed && isTouchingGround && !simHaveGotClingPos)
            {
                Sim_HaltSidewaysAndForwardMotion();
            }

            // Jumps work off walls as well as ground, and the 5 frame timer stops wall contact
            // from freezing the spider before it leaves the wall.
            if (jumpPressed)
            {
                if (isTouchingGround || isTouchingWall)
                {
                    Sim_AddJumpForce(forw, leftAnalogue.Y);
                    simJumpTimer = 5;
                }
            }

            float mult_forwback = 1f;
            float mult_sideways = 1f;
            // if this isnt an airplane - I always reset it.
            if (Sim_LittleManIncreaseSpeedWhilstAirborne(true))
            {
                mult_forwback = 1.6f;
                mult_sideways = 1.2f;
            }

            float forwad2 = 1;
            float side2 = 1;

            forward_back = leftAnalogue.X * forwad2 * speeed * mult_sideways;
            side_ways = leftAnalogue.Y * -side2 * speeed * mult_forwback;


            Simulation();


            Vector3 positionToMove = forward_back * side + side_ways * forw;
            // On a wall, movement follows the full view, pitch included, at 0.15 of walk speed, so
            // looking up and pushing forward climbs.
            if (isTouchingWall)
            {
                float se = 0.15f;
                MoveInLocalAxes(forward_back * se, 0, side_ways * se);
            }
            else
            {
                MoveInWorldAxes(ref positionToMove);
            }

            MoveInWorldAxes(ref simSpeed);
            UpdateCollisionResponse_LittlePerson();

            // The jump timer runs down once per frame after collision, so it clears after five
            // frames.
            if (simJumpTimer > 0)
            {
                simJumpTimer--;
            }
        }


        /// <summary>
        /// T - this mode is used when flying as an airplane
        /// PROC_USERINPUT_CAMERA_MODE_FLY
        /// </summary>
        public static void UpdatePosition_UserInput_FlyMode()
        {
            // Fly mode: the sticks rotate the camera matrix directly in local axes, speed builds
            // along the view, and heading and pitch are derived afterwards.
            bool b_isYAxisInverted = EditorState.isYAxisInverted;
            float multiH = b_isYAxisInverted ? -1 : 1;


            Vector2 leftAnalogue = UserInput.GetLeftAnalogue_ProcessedForEditor();
            Vector2 rightAnalogue = UserInput.GetRightAnalogue_ProcessedForEditor();


            float amount = 0.07f;

            Vector3 forw = GetDirection();

            float amY, amX, amZ;
            // Right stick X both rolls (0.056 per frame) and yaws (0.049 per frame), and left
            // stick X adds a rudder yaw of up to 0.021, all in radians at full deflection.
            amX = rightAnalogue.X * -amount * 0.8f;
            amY = rightAnalogue.X * -amount * 0.7f;
            amZ = leftAnalogue.X * -amount * 0.3f;


            // ----
            // Reduce M!
            float M = 1f / 30;
            // Skipped when the nose points nearly straight up or down, where forward and world up
            // cannot define a plane.
            if (!MiscHelpers.DirectionIsRoughlyUpOrDown(forw))
            {
                // The plane through the origin, forward and world up is the vertical plane
                // containing the nose; DotCoordinate of the camera's up measures how far that up
                // leans out of it, which is the bank.
                Plane p = new Plane(Vector3.Zero, forw, Vector3.Up);
                float dd = p.DotCoordinate(rotation.Up);
                // The extra roll is 1/30 radian scaled by that lean, so it is zero when level and
                // grows with bank; its sign follows the side the up vector leans to.
                M *= MathHelper.Lerp(0, 1, Math.Abs(dd));
                if (dd > 0)
                {
                    amX += M;
                }
                else if (p.DotCoordinate(rotation.Up) < 0)
                {
                    amX -= M;
                }
            }
 

            // Pitch goes first, then yaw, then roll, each premultiplied so it turns about the
            // plane's current local axes.
            RotateAroundLocalXAxis(rightAnalogue.Y * -amount * multiH * 0.8f);
            RotateAroundLocalYAxis(amY + amZ);
            RotateAroundLocalZAxis(amX);
         

            // ----
            // IMPORTANT!

            Vector3 forw2 = GetDirection();

            // Left stick Y adds up to 1/60 per frame and drag removes speed squared over 50. Full
            // throttle would balance near 0.91, so the 0.45 cap is reached first, while with no
            // input the speed decays to the 0.09 floor.
            simCarSpeed += leftAnalogue.Y * 1f / 60;
            simCarSpeed -= (simCarSpeed * simCarSpeed) / 50;
            if (simCarSpeed < 0.09f)
            {
                simCarSpeed = 0.09f;
            }
            else if (simCarSpeed > 0.45)
            {
                simCarSpeed = 0.45f;
            }


            // Movement uses the forward vector after this frame's rotation, so the plane flies
            // where it now points.
            Vector3 positionToMove = forw2 * simCarSpeed;
            MoveInWorldAxes(ref positionToMove);
            

            UpdateCollisionResponse_Plane();

            // The angles are derived so modes built on heading and pitch can carry on from the
            // plane's attitude.
            GetHeadingAndPitchFromCameraRotation(ref headHeading, ref headPitch);
        }


        /// <summary>
        /// Drive mode: triggers set speed along a level heading, the stick steers while grounded,
        /// and a stop with the left trigger held reverses.
        /// </summary>
        public static void UpdatePosition_UserInput_DriveMode()
        {
            float dheadHeading = 0;
            Vector2 leftAnalogue = UserInput.GetLeftAnalogue_ProcessedForEditor();
            float triggerR = UserInput.EI_GetRightTrigger();
            float triggerL = UserInput.EI_GetLeftTrigger();

            // With both triggers held, acceleration is scaled down by the brake, down to zero at
            // full brake.
            triggerR *= 1 - triggerL;
            bool isButton_A_IsPressed = UserInput.EI_IsButtonPressed(Buttons.A);


            // Full right trigger adds 0.01 per frame. Drag is speed squared over 31, but never
            // less than 0.001, so an idle car always slows; at full throttle the balance is near
            // 0.557, so the 0.55 cap applies.
            simCarSpeed += triggerR * 0.1f / 10;

            float flow = (simCarSpeed * simCarSpeed) / 31;

            simCarSpeed -= Math.Max(flow,0.001f);

            simCarSpeed -= triggerL * 0.004f;


            // Speed never goes below 0: the left trigger brakes to a stop, and reversing is
            // handled separately.
            float maxSpeed = 0.55f;
            if (simCarSpeed < 0)
            {
                simCarSpeed = 0;
            }
            else if (simCarSpeed > maxSpeed)
            {
                simCarSpeed = maxSpeed;
            }

            // Jumps only from the ground and only set vertical speed.
            if (isButton_A_IsPressed)
            {
                if (isTouchingGround)
                {
                    Sim_AddJumpForce();
                }
            }

            float aEf = 0.045f;
            // Steering is latched while airborne, so the car keeps the last grounded stick value
            // in the air.
            if (isTouchingGround)
            {
                simCarSteer = leftAnalogue.X;
            }
            // From their arguments the two MapTo helpers weaken steering as speed rises toward
            // 0.45 and fade it out near standstill, so a parked car does not turn.
            float a3Ef = GeneralMathsHelpers.MapTo(0, 0.45f, 1f, 0.60f, simCarSpeed);
            a3Ef *= GeneralMathsHelpers.MapToBetween0And1(0.005f, 0.05f, simCarSpeed);

            float braking = 0;
            // Stopped with the left trigger past 0.25, the car reverses at up to 0.1 per frame,
            // and the negative factor inverts steering as in reverse gear.
            if (simCarSpeed == 0 && triggerL > 0.25f)
            {
                braking = triggerL * 0.1f;
                a3Ef = -0.5f;
            }

            // The left trigger boosts steering by up to 1.3 times at full press.
            float aAddB = GeneralMathsHelpers.MapTo(0, 1, 1, 1.3f, triggerL);

            headHeading += simCarSteer * -aEf * a3Ef * aAddB;


            // Rotation is yaw only, so the car body and camera stay level even on slopes.
            rotation = Matrix.CreateRotationY(headHeading);

            // Despite the name this is a distance along local z, whose positive direction is
            // backward, so forward speed is negated and reverse braking is positive.
            dheadHeading = -simCarSpeed + braking;


            Simulation();

            // The knock-back is added only to this frame's move and is not stored in simSpeed.
            Vector3 simCarSpeedBonus = simSpeed;

            if (simCarPushCounter > 0)
            {
                simCarSpeedBonus += simCarPushDirection / 6;
            }

            // After a push sets the counter to 5, it is already 4 by the next frame, so speed is
            // halved once on the first frame after the hit and the bonus applies for four frames.
            if (simCarPushCounter == 4)
            {
                simCarSpeed *= 0.5f;
            }



            // Moving along the heading-only rotation keeps travel horizontal; vertical motion
            // comes from simSpeed alone.
            MoveInLocalAxes(0, 0, dheadHeading);



            MoveInWorldAxes(ref simCarSpeedBonus);
            UpdateCollisionResponse_Car();
            // The countdown runs after collision, so a push raised this frame starts at 4 on the
            // next one.
            if (simCarPushCounter > 0)
            {
                simCarPushCounter--;
            }
            else
            {
                simCarPushCounter = 0;
            }
        }

        /// <summary>
        /// Speed per frame times 180, truncated; the 0.55 cap reads 99.
        /// </summary>
        public static int Sim_GetSpeedDeciBlocksPerMinute()
        {
            int speed12 = (int)(simCarSpeed * 30 * 6);
            if (speed12 < 0)
            {
                speed12 = 0;
            }
            return speed12;
        }

        /// <summary>
        /// Gravity is skipped only for a clinging spider touching a wall, which is what lets it
        /// hang; everything else falls by 0.0327 per frame squared.
        /// </summary>
        private static void Simulation()
        {
            if (canSpiderCling && isTouchingWall)
            {
                return;
            }

            simGravity = 0.03266667f;

            simSpeed.Y -= simGravity;
        }

        /// <summary>
        /// Clears every component, including vertical speed from a jump.
        /// </summary>
        private static void Sim_StopAllMomentum()
        {
            simSpeed = new Vector3();
        }

        /// <summary>
        /// Only downward speed is cancelled, so a jump starting from the ground survives.
        /// </summary>
        private static void Sim_HaltFalling()
        {

            if (simSpeed.Y < 0)
            {
                simSpeed.Y = 0;
            }
        }
        /// <summary>
        /// Horizontal velocity only; vertical speed is kept.
        /// </summary>
        private static void Sim_HaltSidewaysAndForwardMotion()
        {
                simSpeed.X = 0;
                simSpeed.Z = 0;
        }

        /// <summary>
        /// A jump of 0.383 against 0.0327 gravity peaks after about 11 frames, roughly 2 units up.
        /// </summary>
        private static void Sim_AddJumpForce()
        {
            float upSpeed = 0.38333333f;
            simSpeed.Y = upSpeed;
        }

        private static void Sim_AddJumpForce_Original(Vector3 forw, float forwSpe)
        {
            simSpeed += forw * (-forwSpe * 1f * 0.1f);
            float upSpeed = 0.38333333f;
            simSpeed.Y = upSpeed;
        }

        /// <summary>
        /// Replaces vertical speed outright, so a jump while falling still gives the full 0.383
        /// upward.
        /// </summary>
        private static void Sim_AddJumpForce(Vector3 forw, float forwSpe)
        {
            float upSpeed = 0.38333333f;
            simSpeed.Y = upSpeed;
        }

        /// <summary>
        /// Returns true when the body is airborne, meaning not on ground and, for clingers, also
        /// not on a wall.
        /// </summary>
        private static bool Sim_LittleManIncreaseSpeedWhilstAirborne(bool can_cling)
        {
            bool cantChangeSpeed = false;
            if (can_cling)
            {
                cantChangeSpeed = !isTouchingGround && !isTouchingWall;
            }
            else
            {
                cantChangeSpeed = !isTouchingGround;
            }
            return cantChangeSpeed;
        }


        /// <summary>
        /// Pulls toward the centre of the anchor cube. The unit direction is scaled by 1.1, which
        /// always exceeds the 0.5 speed cap, so while anchored the spider moves straight at the
        /// anchor at full capped speed.
        /// </summary>
        private static void Sim_AddSlingShotForce()
        {
            Vector3 curPos = GetPosition();
            Vector3 collPos = simClingPos.GetCenteOfCubeVec3();

            Vector3 distance = collPos - curPos;
            float length = distance.Length();
            // Within 0.01 of the anchor centre no pull is added, which also avoids dividing by a
            // near-zero length.
            if (length <= 0.01f) return;

            distance /= length;


            simSpeed += distance * 1.1f;

            Sim_RestrictSimSpeed(0.5f);
        }
        private static void Sim_AddSlingShotForce_NoGood()
        {
            Vector3 curPos = GetPosition();
            Vector3 collPos = simClingPos.GetCenteOfCubeVec3();

            Vector3 distance = collPos - curPos;
            float length = distance.Length();
            if (length <= 0.01f) return;
            
            distance /= length;

            float max = 0.9f;
            distance *= 0.7f;

            Vector3 n = simSpeed + distance;
            float i2 = n.Length();
            if (i2 <= max)
            {
                simSpeed = n;
            }
           

        }

        /// <summary>
        /// MiscHelpers.SafeNormalize gives back the unit vector in n and the length in dummy as
        /// used here; only speeds above max are scaled down, keeping their direction.
        /// </summary>
        private static void Sim_RestrictSimSpeed(float max)
        {
            float dummy = 0;
            Vector3 n = simSpeed;
            MiscHelpers.SafeNormalize(ref n, out dummy);

            if (dummy > max)
            {
                simSpeed = n * max;
            }
        }

        /// <summary>
        /// A bounce sets vertical speed to 0.9, or 0.6 while driving, versus 0.383 for a jump.
        /// </summary>
        private static void Sim_AddBounceBlockForce()
        {
            float v = 0.9f;

            if (EditorState.activeCameraMode == EditorStateCameraMode.Drive)
            {
                v = 0.6f;
            }

            simSpeed.Y = v;
        }


        /// <summary>
        /// The body's lowest point is pos.Y minus the larger of half-height and leg length, or just
        /// half-height without legs.
        /// </summary>
        public static bool Sim_RestrictByGroundPlane(Vector3 selfPos, Vector3 selfDimensions, bool useLegLength, float legLength)
        {
            Vector3 poshitch = (selfPos);
            if (useLegLength)
            {
                poshitch.Y -= Math.Max(selfDimensions.Y, legLength);
            }
            else
            {
                poshitch.Y -= selfDimensions.Y;
            }

            // At or below y = 0 the camera is raised by the overshoot so the lowest point sits
            // exactly on 0, and downward speed is cancelled.
            if (poshitch.Y <= 0)
            {
                MoveInWorldAxes(0, -poshitch.Y, 0);
                Sim_HaltFalling();
                
                return true;
            }

            return false;
        }


        /// <summary>
        /// Returns if touching
        /// </summary>
        /// <param name="selfPos"></param>
        /// <param name="selfDimensions"></param>
        /// <param name="legLength"></param>
        /// <returns></returns>
        public static bool Sim_CollisionDetection_SelfVsCubes_IsTouchingGround(Vector3 selfPos, Vector3 selfDimensions, float legLength)
        {
            // The search cube extends the largest of the half-sizes and the leg length plus one
            // cell on every side, so supporting cubes below the legs are included.
            float maxSize = Math.Max(GeneralMathsHelpers.Max(selfDimensions.X, selfDimensions.Y, selfDimensions.Z), legLength);
            Vector3 size = new Vector3(maxSize + 1);

            CanvasInt3 pos = new CanvasInt3(selfPos - size);
            CanvasInt3 dim = new CanvasInt3(selfPos + size);

            Vector3 response = new Vector3();
            CanvasBlockTypeNameReMap blocktype = CanvasBlockTypeNameReMap.PlainBlockPattern;
            // Despite the loop variable names, the outer loop runs over X, then Y, then Z;
            // out-of-canvas and empty cells are skipped.
            for (int z = pos.iX; z <= dim.iX; z++)
            {
                for (int z2 = pos.iY; z2 <= dim.iY; z2++)
                {
                    for (int z3 = pos.iZ; z3 <= dim.iZ; z3++)
                    {
                        if (Canvas.IsValidIndex(z, z2, z3) && Canvas.IsSpaceFullGetCubeType(z, z2, z3, ref blocktype))
                        {
                            // Only the first cube that the suspension test accepts triggers a
                            // callback, and the search stops there.
                            if (CDHelpers.CollisionResponseSelfVsCubePushUp_Suspension(new CanvasInt3(z, z2, z3), selfPos, legLength, ref response))
                            {
                                Callback_IsDirectlyOverCubeType(z, z2, z3, blocktype);


                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns if within the proximity border of any cube
        /// </summary>
        /// <param name="selfPos"></param>
        /// <param name="selfDimensions"></param>
        /// <param name="proximityBorder"></param>
        /// <returns></returns>
        public static bool Sim_CollisionDetection_SelfVsCubes_IsWithinProximity(Vector3 selfPos, Vector3 selfDimensions, float proximityBorder)
        {
            // Like the ground probe's search, but sized from the box plus the proximity border
            // plus one cell.
            Vector3 size = selfDimensions + new Vector3( proximityBorder + 1);

            CanvasInt3 pos = new CanvasInt3(selfPos - size);
            CanvasInt3 dim = new CanvasInt3(selfPos + size);
            
            bool foundSomething = false;

            CanvasBlockTypeNameReMap blocktype = CanvasBlockTypeNameReMap.PlainBlockPattern;
            for (int z = pos.iX; z <= dim.iX; z++)
            {
                for (int z2 = pos.iY; z2 <= dim.iY; z2++)
                {
                    for (int z3 = pos.iZ; z3 <= dim.iZ; z3++)
                    {
                        if (Canvas.IsValidIndex(z, z2, z3) && Canvas.IsSpaceFullGetCubeType(z, z2, z3, ref blocktype))
                        {
                            // Unlike the ground probe, every cube within the grown box gets a
                            // callback, so a per-frame effect such as health drain applies once
                            // for each nearby cube.
                            if (CDHelpers.CollisionDetection_SelfVsCube(new CanvasInt3(z, z2, z3), selfPos, selfDimensions + new Vector3(proximityBorder)))
                            {
                                Callback_IsCloseToCubeType(z, z2, z3, blocktype);

                                foundSomething = true;
                            }
                        }
                    }
                }
            }

            return foundSomething;
        }


        /// <summary>
        /// Runs the shared reactions for a nearby cube; trampolines are excluded here so they
        /// bounce only from below the body.
        /// </summary>
        public static void Callback_IsCloseToCubeType(int iX, int iY, int iZ, CanvasBlockTypeNameReMap blocktype)
        {
            if (canReactToSpecialCubes == false)
            {
                return;
            }

            SpecialBlockReactions_CheckForUnlock(blocktype);

            SpecialBlockReactions_V1(blocktype, iX, iY, iZ);
            SpecialBlockReactions_V2(blocktype);
            SpecialBlockReactions_V3(blocktype);
        }


        /// <summary>
        /// The same reactions as proximity, plus the bounce, which applies only to a cube found by
        /// the ground probe.
        /// </summary>
        public static void Callback_IsDirectlyOverCubeType(int iX, int iY, int iZ, CanvasBlockTypeNameReMap blocktype)
        {
            if (canReactToSpecialCubes == false)
            {
                return;
            }
            SpecialBlockReactions_CheckForUnlock(blocktype);

            SpecialBlockReactions_V1(blocktype, iX, iY, iZ);
            SpecialBlockReactions_V2(blocktype);
            SpecialBlockReactions_V3(blocktype);

            // Trampolines bounce in every reacting mode, with a lower bounce while driving.
            if (blocktype == CanvasBlockTypeNameReMap.Trampoline)
            {
                Sim_AddBounceBlockForce();
            }
        }




        /// <summary>
        /// Pickups vanish on first contact, so they pay out once; Score_SmallIncrease adds 5 and
        /// Score_LargeIncrease adds 20.
        /// </summary>
        public static void SpecialBlockReactions_V1(CanvasBlockTypeNameReMap blocktype, int iX, int iY, int iZ)
        {
            if (blocktype == CanvasBlockTypeNameReMap.Score_SmallIncrease
                || blocktype == CanvasBlockTypeNameReMap.Score_LargeIncrease
                || blocktype == CanvasBlockTypeNameReMap.Health_Increase)
            {
                // A Health_Increase cube is removed here too, and its +5 health comes from
                // SpecialBlockReactions_V3, which runs with the same block type after this.
                SpecialBlock_Remove(iX, iY, iZ);

                if (blocktype == CanvasBlockTypeNameReMap.Score_SmallIncrease)
                {
                    Game_AddScore(5);
                }
                else if (blocktype == CanvasBlockTypeNameReMap.Score_LargeIncrease)
                {
                    Game_AddScore(20);
                }
            }
        }


        /// <summary>
        /// Touching the start or stop blocks starts or stops the game timer.
        /// </summary>
        public static void SpecialBlockReactions_V2(CanvasBlockTypeNameReMap blocktype)
        {
            if (blocktype == CanvasBlockTypeNameReMap.TimerStart)
            {
                EditorState.Game_StartTimer();
            }
            else if (blocktype == CanvasBlockTypeNameReMap.TimerStop)
            {
                EditorState.Game_StopTimer();
            }
        }

        /// <summary>
        /// Health drain is -0.5 per call, applied for each drain cube in contact every frame.
        /// </summary>
        public static void SpecialBlockReactions_V3(CanvasBlockTypeNameReMap blocktype)
        {
            if (blocktype == CanvasBlockTypeNameReMap.Health_Drain)
            {
                EditorState.Game_AddOrDecreaseHealth(-0.5f);
            }
            else if (blocktype == CanvasBlockTypeNameReMap.Health_Increase)
            {
                EditorState.Game_AddOrDecreaseHealth(5f);
            }
        }

        /// <summary>
        /// The first contact with a locked block type opens a confirmation window, unlocks the type
        /// and saves settings, so each type triggers this only once.
        /// </summary>
        public static void SpecialBlockReactions_CheckForUnlock(CanvasBlockTypeNameReMap blocktype)
        {
            if (EditorState.BlockType_IsBlockUnlocked(blocktype) == false)
            {
                EditorState.Action_OpenConfirmWindow(ConfirmChoiceWindowType.NewBlockTypeFound);
                EditorState.BlockType_UnlockBlock(blocktype);
                EditorState.LoadAndSave_SaveUserAndGameSettings();
            }   
        }
        public static void SpecialBlockReactions(CanvasBlockTypeNameReMap blocktype)
        {
            switch (EditorState.activeCameraMode)
            {
                case EditorStateCameraMode.Fly:
                    break;
                case EditorStateCameraMode.WalkAndJump:
                    break;
                case EditorStateCameraMode.Drive:
                    break;
                case EditorStateCameraMode.Spidey:
                    break;
            }
        }


        /// <summary>
        /// Removes the voxel from the canvas and notifies EditorState through
        /// Game_UndosForGameModeAreRequired.
        /// </summary>
        public static void SpecialBlock_Remove(int iX, int iY, int iZ)
        {
            Canvas.RemoveVoxel(iX, iY, iZ);
            EditorState.Game_UndosForGameModeAreRequired();           // hmm this is requuired for the trampoline dont delete
        }
        /// <summary>
        /// Forwards to EditorState, which holds the score.
        /// </summary>
        public static void Game_AddScore(int amount)
        {
            EditorState.Game_AddScore(amount);
        }
    }
}
