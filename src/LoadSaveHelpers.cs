using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;

namespace VelsaTix
{
    /// <summary>
    /// Reads and writes scene and settings files in per-user isolated storage. Every public entry
    /// point catches all exceptions and disposes the store in finally, so a failed load or save
    /// never crashes the editor.
    /// </summary>
    public class LoadSaveHelpers
    {
        /// <summary>
        /// Header is 7 ints plus 5 floats, 48 bytes, so 304 leaves 256 bytes, which matches 64
        /// swatches at 4 bytes each. Any file shorter than this is rejected before anything is
        /// read.
        /// </summary>
        const int MinimumFileLengthWithHeaderAndSwatches = 304;

        /// <summary>
        /// Upper bound on cube count, enforced on both save and load. IsThereEnoughSpace sizes its
        /// check from this same figure.
        /// </summary>
        const int SafeMaxNumCubes = 200000;

        /// <summary>
        /// Load rejects any file whose first int is not exactly this, so changing the layout means
        /// bumping it and dropping old files.
        /// </summary>
        const int FileVersionNum = 101;

        public const int FileVersion101_NumSwatches = 64;

        static LoadSaveHelpers()
        {
        }

        static IsolatedStorageFile GetIsolatedStorageFile()
        {
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();

            return isoFile;
        }

        public static void LoadCanvasFile(string file_name, bool isUserAndGameSettings)
        {
            IsolatedStorageFile isoFile = null;
            BinaryReader fileStream = null;

            try
            {
                isoFile = GetIsolatedStorageFile();

                if (isoFile.FileExists(file_name))
                {
                    // The reader is opened only after FileExists, so a missing slot loads nothing
                    // and leaves the current scene untouched.
                    fileStream = new BinaryReader(isoFile.OpenFile(file_name, FileMode.Open));

                    if (fileStream != null)
                    {
                        if (isUserAndGameSettings)
                        {
                            EditorState.LoadAndSavePart_LoadUserAndGameSettings(fileStream);
                        }
                        else
                        {
                            int numCubes = 0;
                            // Header, then palette, then cubes must stay in the same order as
                            // SaveCanvasFile writes them. Palette and cubes are read only if the
                            // header passed its checks.
                            if (LoadAndSavePart_LoadFileInfo(fileStream, ref numCubes))
                            {
                                EditorState.LoadAndSavePart_LoadPalette(fileStream);
                                Canvas.LoadSave_LoadCubes(fileStream, numCubes);
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // Some sort of exceptions occasionally happens when accessing the file system. Eat it and move on, as we prefer the prototype not to crash during a file load/save.
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }

                if (isoFile != null)
                {
                    isoFile.Dispose();
                }
            }
        }

        public static bool SaveCanvasFile(string file_name, bool isUserAndGameSettings)
        {
            IsolatedStorageFile isoFile = null;
            BinaryWriter fileStream = null;

            try
            {
                isoFile = GetIsolatedStorageFile();

                if (!IsThereEnoughSpace(isoFile))
                {
                    // A save that throws partway or fails its header check also returns false; the
                    // file may then be left truncated, because FileMode.Create already emptied it.
                    return false;
                }

                fileStream = new BinaryWriter(isoFile.OpenFile(file_name, FileMode.Create));
                if (fileStream != null)
                {

                    if (isUserAndGameSettings)
                    {
                        EditorState.LoadAndSavePart_SaveUserAndGameSettings(fileStream);
                    }
                    else
                    {
                        // Writes nothing past the header check if the count is negative or above
                        // SafeMaxNumCubes. The file is then left empty, and this returns false.
                        if (LoadAndSavePart_SaveFileInfo(fileStream, Canvas.GetNumberOfCubesToDrawThisFrame()))
                        {
                            EditorState.LoadAndSavePart_SavePalette(fileStream);
                            Canvas.LoadSave_SaveCubes(fileStream);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

            }
            catch (System.Exception)
            {
                // Some sort of exceptions occasionally happens when accessing the file system. Eat it and move on, as we prefer the prototype not to crash during a file load/save.
                return false;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }

                if (isoFile != null)
                {
                    isoFile.Dispose();
                }
            }

            return true;
        }

        public static void SaveFile_SaveUserAndGameSettings(string file_name)
        {
            IsolatedStorageFile isoFile = null;
            BinaryWriter fileStream = null;

            try
            {
                isoFile = GetIsolatedStorageFile();

                // Settings files are small, so only 1024 bytes plus the safety margin is required
                // instead of room for a full scene.
                if (!IsThereEnoughSpace(isoFile, 1024))
                {
                    return;
                }

                fileStream = new BinaryWriter(isoFile.OpenFile(file_name, FileMode.Create));
                if (fileStream != null)
                {
                    EditorState.LoadAndSavePart_SaveUserAndGameSettings(fileStream);
                }

            }
            catch (System.Exception)
            {
                // Some sort of exceptions occasionally happens when accessing the file system. Eat it and move on, as we prefer the prototype not to crash during a file load/save.
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }

                if (isoFile != null)
                {
                    isoFile.Dispose();
                }
            }
        }

        public static void DeleteFile(string file_name)
        {
            IsolatedStorageFile isoFile = null;

            try
            {
                isoFile = GetIsolatedStorageFile();

                bool fileExists = isoFile.FileExists(file_name);
                if (fileExists)
                {
                    isoFile.DeleteFile(file_name);
                }
            }
            catch (System.Exception)
            {
                // Some sort of exceptions occasionally happens when accessing the file system. Eat it and move on, as we prefer the prototype not to crash during a file load/save.
            }
            finally
            {
                if (isoFile != null)
                {
                    isoFile.Dispose();
                }
            }
        }

        public static bool IsThereEnoughSpace(IsolatedStorageFile isoFile)
        {
            // Worst case is SafeMaxNumCubes at 8 bytes each plus the 304-byte header and swatches:
            // 1,600,000 + 304 = 1,600,304 bytes.
            long spaceNeeded = (200000 * 8) + 304; // 200,000 (* 8 bytes) + header, palette & user settings;

            return IsThereEnoughSpace(isoFile, spaceNeeded);
        }

        public static bool IsThereEnoughSpace(IsolatedStorageFile isoFile, long spaceNeeded)
        {
            long extraSafetyMargin = 200 * 384; // 76,800 bytes of extra which I think should be enough to accomodate some enlargement if needed

            long availableStorage = isoFile.AvailableFreeSpace;

            // For a full scene: 1,600,304 + 76,800 = 1,677,104 bytes must be free, or the save is
            // refused.
            long totalSpaceNeeded = spaceNeeded + extraSafetyMargin;

            if (availableStorage < totalSpaceNeeded)
            {
                return false;
            }

            return true;

        }

        public static bool LoadAndSavePart_SaveFileInfo(BinaryWriter fileStream, int numCubes)
        {
            if (numCubes < 0)
            {
                return false;
            }

            if (numCubes > SafeMaxNumCubes)
            {
                return false;
            }

            if (!fileStream.BaseStream.CanWrite)
            {
                return false;
            }

            int version = FileVersionNum;
            int reserved = 0;
            int numSwatches = FileVersion101_NumSwatches;
            int MASKnumUndoOpsForCanvas = 0;
            int DEBUGnumCubesDrawn = numCubes;
            int reservedUnused = 0;

            int intSceneSetting = (int)EditorState.activeSceneSetting;
            float cam_pos_x = 0;
            float cam_pos_y = 0;
            float cam_pos_z = 0;
            float cam_heading = 0;
            float cam_pitch = 0;

            SceneCamera.FileHelper_GetPositionHeadingAndPitch(ref cam_pos_x, ref cam_pos_y, ref cam_pos_z, ref cam_heading, ref cam_pitch);

            // Field order here is the file format. LoadAndSavePart_LoadFileInfo reads them back in
            // exactly this order, 48 bytes in all.
            fileStream.Write(version);
            fileStream.Write(reserved);
            fileStream.Write(numSwatches);
            fileStream.Write(MASKnumUndoOpsForCanvas);
            fileStream.Write(DEBUGnumCubesDrawn);
            fileStream.Write(reservedUnused);
            fileStream.Write(intSceneSetting);

            fileStream.Write(cam_pos_x);
            fileStream.Write(cam_pos_y);
            fileStream.Write(cam_pos_z);
            fileStream.Write(cam_heading);
            fileStream.Write(cam_pitch);

            return true;
        }

        public static bool LoadAndSavePart_LoadFileInfo(BinaryReader fileStream, ref int numCubes)
        {
            // The length check runs before any read, so a short file fails cleanly rather than
            // throwing EndOfStreamException inside the header.
            if (fileStream.BaseStream.Length < MinimumFileLengthWithHeaderAndSwatches)
            {
                return false;
            }

            if (!fileStream.BaseStream.CanRead)
            {
                return false;
            }

            int version = fileStream.ReadInt32();
            if (version != FileVersionNum)
            {
                return false;
            }

            int reserved = fileStream.ReadInt32();
            int numSwatches = fileStream.ReadInt32();
            int MASKnumUndoOpsForCanvas = fileStream.ReadInt32();
            int numCubesRead = fileStream.ReadInt32();
            int reservedUnused = fileStream.ReadInt32();
            int intSceneSetting = fileStream.ReadInt32();

            float cam_pos_x = fileStream.ReadSingle();
            float cam_pos_y = fileStream.ReadSingle();
            float cam_pos_z = fileStream.ReadSingle();
            float cam_heading = fileStream.ReadSingle();
            float cam_pitch = fileStream.ReadSingle();


            // Needs 8 bytes per cube beyond the minimum, e.g. 1000 cubes need 304 + 8000 = 8304
            // bytes. A negative count passes this check and the max check below.
            if (fileStream.BaseStream.Length < MinimumFileLengthWithHeaderAndSwatches + (numCubesRead * 4 * 2))
            {
                return false;
            }

            if (numCubesRead > SafeMaxNumCubes)
            {
                return false;
            }

            // numCubes is written only after all checks pass, so on failure the caller keeps its
            // own value.
            numCubes = numCubesRead;

            // Scene Setting
            EditorStateSceneSetting sceneSetting = EditorStateSceneSetting.SettingSterile; ;
            if (intSceneSetting == 0)
            {
                sceneSetting = EditorStateSceneSetting.SettingEarth;
            }
            else if (intSceneSetting == 1)
            {
                sceneSetting = EditorStateSceneSetting.SettingAlien;
            }
            else if (intSceneSetting == 2)
            {
                sceneSetting = EditorStateSceneSetting.SettingSterile;
            }

            // Camera Pos
            SceneCamera.FileHelper_SetPositionHeadingAndPitch(cam_pos_x, cam_pos_y, cam_pos_z, cam_heading, cam_pitch);

            EditorState.Action_SetSceneSettingInitialiseForFileLoad(sceneSetting);

            return true;
        }

        public static string GetCanvasFilenameFrom(int file_number)
        {
            // Slot 3 gives "MoScene3". Invariant culture keeps the name the same on every locale,
            // so saved slots are found again.
            string canvasFilename = "MoScene" + file_number.ToString(CultureInfo.InvariantCulture);
            return canvasFilename;
        }

    }
}
