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
    public class CanvasSceneGen
    {        
        #region VARS/CONSTS

        const int StreetBlockRoadWidth = 2;
        const int StreetBlock_X = 6;
        const int StreetBlock_Z = 3;

        // Terrain:
        // Terrain is generated from a terrain texture loaded from content:

        // Terrain Peaks Generation:
        int terrainTexWidth;                //Used to Store Width/Height of Terrain Texture
        int terrainTexHeight;               //Used to Store Width/Height of Terrain Texture

        byte[] heightMap;                   //A 'HeightMap' from Terrain Texture, this is used to avoid processing colours each time...
        int minHeightSoFar;                 //Stores Smallest Height from all Heights in the Terrain...
        int maxHeightSoFar;                 //Stores Largest Height from all Heights in the Terrain...
                
        Curve terrainCurve;                 //Curve Object for Terrain Generation Control
        #endregion //-- VARS/CONSTS

        public CanvasSceneGen()
        {
            terrainCurve = 
                EddsXNAPatternsV2.CurveHelpers.CreateCurveFromString(
                    CurveLoopType.Constant, 
                    CurveLoopType.Constant, 
                    new CurveKey[]
                    {
                        new CurveKey(0.0f, 0.0f, 0.0f, 0.27f, CurveContinuity.Smooth),
                        new CurveKey(0.14f, 0.27f, 0.43f, 0.37f, CurveContinuity.Smooth),
                        new CurveKey(0.25f, 0.8f, 0.09f, 0.43f, CurveContinuity.Smooth),
                        new CurveKey(0.79f, 0.8f, -0.48f, -0.1f, CurveContinuity.Smooth),
                        new CurveKey(0.89f, 0.22f, -0.4f, -0.4f, CurveContinuity.Smooth),
                        new CurveKey(1.0f, 0.0f, -0.22f, 0.0f, CurveContinuity.Smooth)
                    });
        }

        /// <summary>Loads the terrain image.</summary>
        public void LoadContent(GraphicsDevice graphicsDev, ContentManager content)
        {
            // Load Terrain Noise image for loading a pre-defined terrain...:
            LoadTerrainStuff(content);
        }

        #region Terrain

        /// <summary>Load Terrain Image...</summary>
        void LoadTerrainStuff(ContentManager content)
        {
            Texture2D terrainTex = content.Load<Texture2D>("TerrainNoise1");
            terrainTexWidth = terrainTex.Width;
            terrainTexHeight = terrainTex.Height;

            heightMap = new byte[terrainTexWidth * terrainTexHeight];

            Color[] heightMapData = new Color[terrainTexWidth * terrainTexHeight];
            terrainTex.GetData(heightMapData);

            for (int i = 0; i < heightMap.Length; i++)
                heightMap[i] = heightMapData[i].R;

            terrainTex.Dispose();
        }

        /// <summary>
        /// FUNCTION TO GENERATE TERRAIN
        /// </summary>
        public void GenerateTerrain(bool addMissingLockedBlocks)
        {
            // Work out where to generate terrain:
            int startTextureCoordsX = 2 + EddsXNAPatternsV2.GenerateRandom.Integer(0, 895);
            int startTextureCoordsZ = 2 + EddsXNAPatternsV2.GenerateRandom.Integer(0, 895);

            GenerateTerrain(addMissingLockedBlocks, startTextureCoordsX, startTextureCoordsZ);
        }

        /// <summary>
        /// FUNCTION TO GENERATE TERRAIN
        /// </summary>
        public void GenerateTerrain(bool addMissingLockedBlocks, int stX, int stZ)
        {
            // Generate Terrain Using Terrain Texture / HeightMap Data:
            minHeightSoFar = 1000;
            maxHeightSoFar = 0;

            int TERRAIN_SIZE = 100; //size in cubes

            //Define the Colour for the Terrain:
            Vector4 vegColor = new Vector4(1f, 1f, 1f, 1f);

            int NewTerrainX;
            int NewTerrainZ;

            for (int i = 0; i < TERRAIN_SIZE; i++)
            {
                // Loop through Terrain, Look for Heighmap Peaks, Saving Min and Max heights in the map for later use:
                for (int j = 0; j < TERRAIN_SIZE; j++)
                {
                    NewTerrainX = stX + i;
                    NewTerrainZ = stZ + j;

                    FindMaximumAndMinimumHeights(NewTerrainX, NewTerrainZ);
                }
            }

            {

                // Loop Again, Generate Terrain Based On Maximum and Minimum heights and Calculate Heights to the required height at the required (X,Z) position:
                bool is_v;
                for (int i = 0; i < TERRAIN_SIZE; i++)
                {
                    for (int j = 0; j < TERRAIN_SIZE; j++)
                    {
                        is_v = true;

                        NewTerrainX = stX + i;
                        NewTerrainZ = stZ + j;

                        int min_height = GetHeightmap_SurroundingHeightmapMinimumHeight(NewTerrainX, NewTerrainZ, i, j);
                        int result = GetHeightmapHeight(NewTerrainX, NewTerrainZ, i, j, ref is_v);

                        if (is_v)
                            WriteTerrainPosition(i, j, min_height, result, vegColor, 4);
                    }
                }
            }

            if (addMissingLockedBlocks) // FINDS SOME LOCKED BLOCKED AND ADDS THEM TO THE 2D TEST SCENE FOR EDITING PURPOSES
                AddMissingLockedBlocksToTheScene();

            // Clear all undo history:
            Canvas.ClearAllUndoActions();
        }

        void DebugCheclHeights()
        {
            int hMin = 1000;
            int hMax = 0;

            for (int i = 0; i < heightMap.Length; i++)
            {
                int y = (int)(heightMap[i]);

                hMin = Math.Min(hMin, y);
                hMax = Math.Max(hMax, y);
            }
        }
        /// <summary>
        /// Function to Write Blocks Representing the Terrain - Adds a voxel for each height to make a tower up in the Y Axis
        /// </summary>
        void WriteTerrainPosition(int iX, int iZ, int minY, int maxYInclusive, Vector4 rgba, int iPattern)
        {
            for (int iY = minY; iY <= maxYInclusive; ++iY)
            {
                // Last Loop?
                if (iY != (maxYInclusive)) // not the top block, fill in below...
                    iPattern = 2;

                else // top block
                    iPattern = 4;

                Canvas.AddVoxel(iX, iY, iZ, rgba, iPattern);
            }
        }

        /// <summary>
        /// GET HEIGHTMAP HEIGHT
        /// 
        /// </summary>
        /// <param name="iX">Heightmap Info X Position</param>
        /// <param name="iZ">Heightmap Info Z Position</param>
        /// <param name="iXNewTerrain">New Terrain X Position</param>        
        ///<param name="iZNewTerrain">New Terrain Z Position</param>
        int GetHeightmapHeight(int iX, int iZ, int iXNewTerrain, int iZNewTerrain, ref bool writeVox)
        {
            int iHeightmapTextureIndex = iX + (iZ * this.terrainTexWidth);

            if (iHeightmapTextureIndex <= 0 || iHeightmapTextureIndex >= terrainTexWidth * terrainTexHeight)
                return 0; // if the index is out of range, clamp it!

            float terrain_height = this.heightMap[iHeightmapTextureIndex];
            terrain_height -= minHeightSoFar;                                           // Calculate offset for Heightmap minimum value:
            terrain_height /= 256.0f;                                                   // Normalise the Terrain, since the maximum value of each element is 255 (All Send In Heigtmap Is Byte)                                                         
            terrain_height *= GetScaler(iXNewTerrain, iZNewTerrain);                    // Adjust the target terrain height based on pre-defined math/setup in this class (GetScaler())        
            terrain_height *= 0.5f;                                                     // Normalise Terrain to keep slopes in manageable levels...

            // IF Terrain Height Really Low From Slope Curve Calc, Don't Write Anything...
            if ((terrain_height * 100.0f) < 0.50f)
            {
                writeVox = false;
            }
            else
            {
                writeVox = true;
            }

            int terrainHeightReturnValue = (int)(terrain_height * 100.0f);

            if (terrainHeightReturnValue < 0)
                terrainHeightReturnValue = 0;
            else if (terrainHeightReturnValue >= 99)
                terrainHeightReturnValue = 99;

            return terrainHeightReturnValue;
        }

        private int GetHeightmap_SurroundingHeightmapMinimumHeight(int iX, int iZ, 
                                                     int iXNewTerrain, int iZNewTerrain)
        {
            bool evenit = false;

            int final_min_height = GetHeightmapHeight(iX, iZ, iXNewTerrain, iZNewTerrain, ref evenit);

            // Take the lowest height of the eight surrounding positions:
            final_min_height = Math.Min(final_min_height, GetHeightmapHeight(iX - 1, iZ - 1, iXNewTerrain - 1, iZNewTerrain - 1, ref evenit));
            final_min_height = Math.Min(final_min_height, GetHeightmapHeight(iX + 1, iZ - 1, iXNewTerrain + 1, iZNewTerrain - 1, ref evenit));
            final_min_height = Math.Min(final_min_height, GetHeightmapHeight(iX - 1, iZ + 1, iXNewTerrain - 1, iZNewTerrain + 1, ref evenit));
            final_min_height = Math.Min(final_min_height, GetHeightmapHeight(iX + 1, iZ + 1, iXNewTerrain + 1, iZNewTerrain + 1, ref evenit));
            final_min_height = Math.Min(final_min_height, GetHeightmapHeight(iX - 1, iZ, iXNewTerrain - 1, iZNewTerrain, ref evenit));
            final_min_height = Math.Min(final_min_height, GetHeightmapHeight(iX + 1, iZ, iXNewTerrain + 1, iZNewTerrain, ref evenit));
            final_min_height = Math.Min(final_min_height, GetHeightmapHeight(iX, iZ - 1, iXNewTerrain, iZNewTerrain - 1, ref evenit));
            final_min_height = Math.Min(final_min_height, GetHeightmapHeight(iX, iZ + 1, iXNewTerrain, iZNewTerrain + 1, ref evenit));

            return final_min_height;
        }


        /// <summary>
        /// Function to iterate through the terrain and find the maximum and minimum heights of the terrain
        /// </summary>
        byte FindMaximumAndMinimumHeights(int iX, int iZ)
        {
            int iHeightmapTextureIndex = iX + (iZ * this.terrainTexWidth);

            if (iHeightmapTextureIndex <= 0 || iHeightmapTextureIndex >= terrainTexWidth * terrainTexHeight)
                return 0; // if the index is out of range, clamp it!

            int terrain_height = this.heightMap[iHeightmapTextureIndex];

            this.minHeightSoFar = Math.Min(this.minHeightSoFar, terrain_height);
            this.maxHeightSoFar = Math.Max(this.maxHeightSoFar, terrain_height);

            return (byte)terrain_height;

        }

        /// <summary>
        /// function to calculate terrain height scaler based on (X,Z) position on the terrain...
        /// </summary>
        float GetScaler(int iX, int iZ)
        {
            float curveX_pos = iX / 100.0f; // Normalise curve_x to the range of the curve (0..1)
            float curveZ_pos = iZ / 100.0f; // Normalise curve_z to the range of the curve (0..1)

            // Evaluate the curve at the calculated (X,Z positions) and multiply the results to calculate the scaler ready to use for 'raising' the heightmap detail...
            float scaler = (terrainCurve.Evaluate(curveX_pos) * terrainCurve.Evaluate(curveZ_pos));

            return scaler;
        }
        #endregion

        #region Cityscape

        /// <summary>
        /// FUNCTION TO CREATE A CITYSCAPE
        /// </summary>
        public void GenerateCityscape(bool addMissingLockedBlocks)
        {
            GenerateCityscape_Platform();

            int width = 100;                     // X / Z Size of Map...
            int streetWidth = StreetBlock_X + StreetBlockRoadWidth;
            int streetZ = StreetBlock_Z + StreetBlockRoadWidth;
            int roadLength = 6;

            for (int i = 0; i < width - streetWidth; i += streetWidth)
            {
                for (int j = 0; j < width - streetZ; j += streetZ)
                {
                    // Border space:
                    if ((i > (roadLength)) && (i < (100 - (roadLength))) &&
                        (j > (roadLength)) && (j < (100 - (roadLength))))
                        GenerateCityscape_Block(i, j);
                }
            }

            if (addMissingLockedBlocks)
                AddMissingLockedBlocksToTheScene();

            // Clear all undo history:
            Canvas.ClearAllUndoActions();
        }

        /// <summary>
        /// FUNCTION TO CREATE CITY PLATFORM FOR THIS CANVAS WORLD GEN
        /// </summary>
        void GenerateCityscape_Platform()
        {
            // Generate City Platform Underneath Building:
            int terrainSize = 100;

            // Fill in Cityscape Platform:
            Vector4 platform = new Vector4(0.2f, 0.2f, 0.2f, 1.0f);
            for (int x = 0; x < terrainSize; ++x)
            {
                for (int z = 0; z < terrainSize; ++z)
                {
                    //Write Voxel Information for current voxel block position [x,y,z]
                    Canvas.AddVoxel(x, 0, z, platform, 0);
                }
            }
        }

        /// <summary>
        /// FUNCTION TO GENERATE BUILDING
        /// </summary>
        void GenerateCityscape_Block(int iSBX, int iSBZ)
        {
            int height;

            // Different geometry is created based on these random numbers... 
            if (EddsXNAPatternsV2.GenerateRandom.Float() > 0.8f)
                height = EddsXNAPatternsV2.GenerateRandom.Integer(20, 45);
            else
                height = EddsXNAPatternsV2.GenerateRandom.Integer(5, 10);

            // Begin looping from the bottom of the Y axis and add floors up till the height is satisfied
            for (int j = 0; j < height; j++)
                GenerateCityscape_BlockPattern(iSBX, iSBZ, j, 0, 0, j == height - 1); // 0 - cutoff, 0 - shape can be random or set
        }

        /// <summary> FUNCTION TO GENERATE BUILDING </summary>
        void GenerateCityscape_BlockPattern(int iSBX, int iSBZ, int iY, int cutoff, int shape, bool solid)
        {
            // Voxel Space is 6 long 3 deep:
            for (int i = 0; i < StreetBlock_X; i++)
                for (int j = 0; j < StreetBlock_Z; j++)
                {
                    if ((i != 0) && (i != 5) && ((j != 0) && j != 2))
                    {
                        if (solid == false)
                            continue;
                    }

                    Canvas.AddVoxel_SkyscraperBlock(iSBX + i, iY, iSBZ + j);
                }
        }



        /// <summary> FUNCTION TO GENERATE BUILDING </summary>
        void GenerateCityscape_BlockPattern2(int iSBX, int iSBZ, int iY, int cutoff, int shape)
        {
                    Canvas.AddVoxel_SkyscraperBlock(iSBX, iY, iSBZ);
                    Canvas.AddVoxel_SkyscraperBlock(iSBX + 1, iY, iSBZ);
                    Canvas.AddVoxel_SkyscraperBlock(iSBX, iY, iSBZ + 1);
                    Canvas.AddVoxel_SkyscraperBlock(iSBX + 1, iY, iSBZ + 1);
        }
        #endregion

        void AddMissingLockedBlocksToTheScene()
        {
            Vector4 vrgba = new Vector4();
            int iPattern = 0;
            //--------------------
            // find a locked block

            CanvasBlockTypeNameReMap bt = EditorState.BlockType_GetBlockTypeThatIsStillLocked();

            if (bt != CanvasBlockTypeNameReMap.PlainBlockPattern)
            {
                EditorState.BlockType_GetBlockTypeColourAndPattern(bt, ref vrgba, ref iPattern);
                for (int i = 0; i < 5; i++) // add 5 locked blocks randomly to the scene if this trigger (from the test canvas) is on...
                    Canvas.RandomlyChangeVoxel(vrgba, iPattern);
            }
        }
    }
}
#if WINDOWS_PHONE || ANDROID
}
#endif
