/*
 * Builds a five-lane level from the dataCapsule grid levelMemory and makes each piece a child of
 * this object. Index x is a lane shown at world x of x - 2, and index z is a row along world z.
 * SetValues or Restart builds the first thirty rows from starterPos through RunTiles. After that,
 * Update builds one more row whenever levelProgress gets within spawnOffset of creationStep, until
 * creationStep reaches levelLength - 1. GenerateStaticTile sends each cell by ID to a ground,
 * slider, leaning, mover or fragile builder, and each built piece then goes through GenerateEnemy.
 * levelVisuals records the objects per cell, and checkedTile stops multi-cell groups from being
 * built twice.
 */
using UnityEngine;

public class TileGenerator : MonoBehaviour
{
    //Variables / References
    public Texture2D levelHolder;

    //script-related parameters
    public GameObject[] ends;
    /// <summary>
    /// Ground sets matched by TileSet.ID in GenerateStaticTile. tiles[0] also supplies the pieces
    /// of mover, fragile and slider groups, and its tile[16] is the body of the custom enemies with
    /// IDs 18 to 27.
    /// </summary>
    public TileSet[] tiles;
    /// <summary>
    /// Enemy sets looked up one-based: enemyID n uses objs[n - 1].
    /// </summary>
    public EnemySet[] objs;
    public ThemeCapsule themes;

    /// <summary>
    /// Row look-ahead: a row is built once levelProgress z plus this value passes creationStep, so
    /// with 3 the next row appears while the player is still 3 units short of it.
    /// </summary>
    public float spawnOffset = 3;

    /// <summary>
    /// Instantiated as the parent object for slider, leaning, mover and fragile groups, which then
    /// get their behaviour component added at runtime.
    /// </summary>
    public GameObject reference;
    /// <summary>
    /// Index 0 is the road-up piece (cell ID 28) and index 1 the tile extender (cell ID 29).
    /// </summary>
    public GameObject[] groundObjs;
    /// <summary>
    /// Index 1 colours fragile groups, index 2 mover groups and index 3 auto mover groups and their
    /// activator visuals.
    /// </summary>
    public Material[] materials;
    /// <summary>
    /// Index 0 is the mover direction visual; indexes 1 to 4 are the turret, button plate, laser
    /// block and door gate placed by GenerateEnemy.
    /// </summary>
    public GameObject[] main;

    /// <summary>
    /// Handed to every ManagerDynamicGroups this class creates.
    /// </summary>
    public LevelDecompiler ld;
    /// <summary>
    /// Given only to fragile groups in GenerateFragileBase.
    /// </summary>
    public Material activeMaterial;

    /// <summary>
    /// Highest row already built. UpdateTile raises it by one each time it builds a row, and
    /// SetValues and Restart reset it to starterPos + 29, the last row RunTiles builds.
    /// </summary>
    int creationStep = 29;

    /// <summary>
    /// Set for every cell already taken into a mover or fragile group, so later calls for other
    /// cells of that group skip it. Sized to the five lanes and 8192 rows.
    /// </summary>
    bool[,] checkedTile = new bool[5,8192];

    /// <summary>
    /// Built tile and enemy per cell, stored at column x + 1, so lanes 0 to 4 fill columns 1 to 5.
    /// Every entry must be filled with a Storage before building, because the builders write into
    /// the entries' fields.
    /// </summary>
    public Storage[,] levelVisuals = new Storage[7, 8192];

    /// <summary>
    /// Transform whose z position drives row generation and is handed to every DestroyObj.
    /// </summary>
    Transform levelProgress;
    /// <summary>
    /// First row built, rounded from GlobalValues startPos in SetValues.
    /// </summary>
    int starterPos;
    /// <summary>
    /// Level layout indexed [lane, row]. Its last row is never built, because every builder stops
    /// at GetLength(1) - 1.
    /// </summary>
    public dataCapsule[,] levelMemory;

    // Start is called before the first frame update
    void Start()
    {
        // Cached here and again in SetValues, so the reference is set whichever of the two runs
        // first.
        levelProgress = GlobalValues.MainValues.levelProgress;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTile();
    }

    /// <summary>
    /// Rebuilds the level from the levelMemory already stored, so SetValues must have run once
    /// before this is called.
    /// </summary>
    public void Restart()
    {
        // Cleared so that mover and fragile groups are built again rather than skipped as already
        // done.
        checkedTile = new bool[5, 8192];

        // Removes every built piece, end prefab included, before the rebuild below.
        foreach (Transform child in transform){Destroy(child.gameObject);}

        // A fresh array holds only nulls, so each entry is filled with a new Storage before the
        // builders write Tile and Enemy fields into it.
        levelVisuals = new Storage[7, 8192];

        for (int i = 0; i < levelVisuals.GetLength(0); i++)
        {
            for (int j = 0; j < levelVisuals.GetLength(1); j++)
            {
                levelVisuals[i, j] = new Storage();
            }
        }

        // The end piece is placed at GlobalValues levelLength here, while SetValues uses its
        // levelLength argument.
        Instantiate(ends[Random.Range(0, ends.Length)], new Vector3(0, 0, GlobalValues.MainValues.levelLength), Quaternion.identity, this.transform);

        // Set before RunTiles so that UpdateTile carries on from the row after the initial thirty.
        creationStep = 29 + starterPos;

        RunTiles();
    }

    /// <summary>
    /// Takes the layout and builds the first rows. loadOut is kept by reference, so the change to
    /// cell [2,2] below also lands in the caller's array and stays for later Restart calls.
    /// </summary>
    public void SetValues(dataCapsule[,] loadOut, int levelLength)
    {
        levelProgress = GlobalValues.MainValues.levelProgress;

        levelMemory = loadOut;

        // An empty cell at lane 2, row 2 is turned into ID 1, so that cell is never left without a
        // tile.
        if (levelMemory[2,2].ID == 0)
        {
            levelMemory[2, 2].ID = 1;
        }

        starterPos = Mathf.RoundToInt(GlobalValues.MainValues.startPos);

        // Fills the existing levelVisuals in place with new Storage objects; unlike Restart it
        // does not reallocate the array or clear checkedTile.
        for (int i = 0; i < levelVisuals.GetLength(0); i++)
        {
            for (int j = 0; j < levelVisuals.GetLength(1); j++)
            {
                levelVisuals[i, j] = new Storage();
            }
        }

        creationStep = 29 + starterPos;

        // Uses the levelLength argument for the end piece, while the row limits in UpdateTile and
        // RunTiles read GlobalValues levelLength.
        Instantiate(ends[Random.Range(0, ends.Length)], new Vector3(0, 0, levelLength), Quaternion.identity, this.transform);

        RunTiles();
    }
    
    /// <summary>
    /// Builds at most one row per frame: all five lanes of row creationStep + 1, once the player is
    /// close enough.
    /// </summary>
    void UpdateTile()
    {
        // Stops generating once the run is lost or the last row before the level end has been
        // reached.
        if(GlobalValues.MainValues.loose || creationStep >= GlobalValues.MainValues.levelLength - 1)
        {
            return;
        }

        // Example with spawnOffset 3 and creationStep 40: once levelProgress z passes 37, row 41
        // is built and creationStep becomes 41.
        if(levelProgress.position.z + spawnOffset > creationStep)
        {
            creationStep += 1;

            // The for loop below is the body of this if, so no lane is built for a row past
            // levelMemory's last usable index, even though creationStep still advances.
            if(creationStep < levelMemory.GetLength(1) - 1)
            for (int i = 0; i < 5; i++)
            {
                GenerateStaticTile(i, creationStep);
            }
        }
    }

    /// <summary>
    /// Builds rows starterPos to starterPos + 29 inclusive, thirty rows, lane by lane within each
    /// row.
    /// </summary>
    void RunTiles()
    {
        
        for (int i = starterPos; i <= starterPos + 29; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                // Skips rows past the level length and past levelMemory's second-to-last row, so a
                // short level builds fewer than thirty rows.
                if(i < GlobalValues.MainValues.levelLength + 1 && i < levelMemory.GetLength(1) - 1)
                {
                    GenerateStaticTile(j, i);
                }
            }
        }
        
    }

    /// <summary>
    /// Dispatches one cell by its ID. 0 is empty; 5 to 8 are whole-row slider or leaning strips; 9
    /// to 11 fragile groups; 12 to 17 mover groups; 18 to 27 moving custom enemies; 28 and 29
    /// special ground. Any ID is then also matched against the TileSet table, except where a branch
    /// returns first.
    /// </summary>
    void GenerateStaticTile(int x, int z)
    {
        int currentID = levelMemory[x, z].ID;

        if (currentID == 0) { return; }

        //Slider Down
        if (currentID == 5)
        {
            // hold marks every lane in this row that shares ID 5, so the whole strip is built in
            // one call.
            bool[] hold = new bool[5];

            for (int i = 0; i < 5; i++)
            {
                if(levelMemory[i, z].ID == 5)
                {
                    hold[i] = true;
                    // Only the leftmost lane of the strip builds it. With ID 5 in lanes 1 to 3,
                    // the call for lane 1 builds, and the calls for lanes 2 and 3 return on
                    // finding lane 1.
                    if (i < x) { return; }
                }
            }

            GenerateDynamicTile(hold, z, 1);
            return;
        }
        //Slider Up
        if (currentID == 6)
        {
            bool[] hold = new bool[5];

            // Scans from lane 4 down, but the leftmost matching lane still builds. Any call for a
            // lane to its right returns once the scan reaches a smaller matching lane.
            for (int i = 4; i >= 0; i--)
            {
                if (levelMemory[i, z].ID == 6)
                {
                    hold[i] = true;
                    if (i < x) { return; }
                }
            }

            GenerateDynamicTile(hold, z, 2);
            return;
        }

        //Slider Right
        if (currentID == 7)
        {
            bool[] hold = new bool[5];

            for (int i = 4; i >= 0; i--)
            {
                if (levelMemory[i, z].ID == 7)
                {
                    hold[i] = true;
                    if (i < x) { return; }
                }
            }

            GenerateDynamicTile(hold, z, 3);
            return;
        }

        //Slider Left
        if (currentID == 8)
        {
            bool[] hold = new bool[5];
            for (int i = 4; i >= 0; i--)
            {
                if (levelMemory[i, z].ID == 8)
                {
                    hold[i] = true;
                    if (i < x) { return; }
                }
            }

            GenerateDynamicTile(hold, z, 4);
            return;
        }

        // Fragile cells: the first unchecked cell reached starts the group, and
        // GenerateFragileBase marks every connected cell so later calls skip them.
        if (currentID > 8 && currentID < 12)
        {
            if (!checkedTile[x, z])
            {
                GenerateFragileBase(x, z, currentID);
            }
            return;
        }

        //Mover
        if (currentID > 11 && currentID < 18)
        {
            // Mover cells, grouped the same way as fragile cells; IDs 12 to 14 become plain movers
            // and 15 to 17 auto movers in GenerateMoverBase.
            if (!checkedTile[x, z])
            {
                GenerateMoverBase(x, z, currentID);
            }
            return;
        }

        //Custom Enemies
        if (currentID >= 18 && currentID <= 27)
        {
            // A moving enemy built from tiles[0].tile[16] with a Move component; the switch below
            // picks its starting direction vector from the ID.
            var spawnHold = Instantiate(tiles[0].tile[16], transform);
            spawnHold.transform.position = new Vector3(x - 2, 0, z);

            var actionHold = spawnHold.AddComponent<Move>();
            actionHold.anim = spawnHold.transform;
            actionHold.pos = new Vector3(x - 2, 0, z);

            // 18 and 19 set startPos along +z and -z, 20 and 21 along -x and +x, and 22 to 25
            // along the four diagonals. 26 and 27 are -x and +x with slider set.
            switch (currentID)
            {
                case (18):
                    actionHold.startPos = new Vector3(0, 0, 1);
                    break;

                case (19):
                    actionHold.startPos = new Vector3(0, 0, -1);
                    break;

                case (20):
                    actionHold.startPos = new Vector3(-1, 0, 0);
                    break;

                case (21):
                    actionHold.startPos = new Vector3(1, 0, 0);
                    break;

                case (22):
                    actionHold.startPos = new Vector3(1, 0, 1);
                    break;

                case (23):
                    actionHold.startPos = new Vector3(1, 0, -1);
                    break;

                case (24):
                    actionHold.startPos = new Vector3(-1, 0, -1);
                    break;

                case (25):
                    actionHold.startPos = new Vector3(-1, 0, 1);
                    break;

                case (26):
                    actionHold.startPos = new Vector3(-1, 0, 0);
                    actionHold.slider = true;
                    break;

                case (27):
                    actionHold.startPos = new Vector3(1, 0, 0);
                    actionHold.slider = true;
                    break;
            }

            // The enemy body itself is passed as the tile, so any enemyID on this cell is placed
            // under it and carries the DestroyObj.
            GenerateEnemy(x, z, spawnHold);

            return;
        }


        //Road Ups
        if(currentID == 28)
        {
            // Road-up piece at the cell's world position; RoadUp.pos receives the row number.
            var tileHold = Instantiate(groundObjs[0], new Vector3(x - 2, 0, z), Quaternion.identity, this.transform);
            var roadValues = tileHold.GetComponent<RoadUp>();
            roadValues.pos = z;

            // Enemies go under the RoadUp's anim object, while DestroyObj is added to the road-up
            // piece itself through forcedInstance. There is no return, so the TileSet loop below
            // still runs for ID 28.
            GenerateEnemy(x, z, roadValues.anim.gameObject, tileHold);
        }

        //Tile Extender
        if (currentID == 29)
        {
            var tileHold = Instantiate(groundObjs[1], new Vector3(x - 2, 0, z), Quaternion.identity, this.transform);
            var extAdd = tileHold.GetComponent<ExtendTile>();

            // Recorded as the cell's tile before SetUp, which receives the cell's Args with its
            // lane and row. The TileSet loop below also runs for ID 29.
            levelVisuals[x + 1, z].Tile = tileHold;

            extAdd.SetUp(levelMemory[x, z].Args, x, z);
        }

        // Every TileSet whose ID equals the cell's builds a ground piece, so two sets sharing an
        // ID would stack two pieces on one cell.
        foreach (var tileB in tiles)
        {
            if (tileB.ID == currentID)
            {
                var hold = SpawnGround(x, z, currentID, tileB, transform);
                levelVisuals[x + 1, z].Tile = hold;

                GenerateEnemy(x, z, hold);
            }
        }
    }

    /// <summary>
    /// Starts a mover group at the first unchecked cell found. The pivot sits at world (0, 0, z) of
    /// that cell, and the ManagerDynamicGroups type and material depend on the ID: 12 to 14 get
    /// mover with materials[2], and 15 to 17 get moverAuto with materials[3].
    /// </summary>
    void GenerateMoverBase(int x, int z, int baseId)
    {
        byte mType = 3;

        // mType is both the group type selector and the index into materials.
        if(baseId < 15) { mType = 2; }

        var masterHold = Instantiate(reference,
               new Vector3(0, 0, z),
               Quaternion.identity, this.transform);
        var refHold = masterHold.AddComponent<ManagerDynamicGroups>();

        refHold.tileGenerator = this;
        refHold.levelDecompiler = ld;

        if (mType == 3)
        {
            refHold.groupType = ManagerDynamicGroups.GroupType.moverAuto;
        }
        else if (mType == 2)
        {
            refHold.groupType = ManagerDynamicGroups.GroupType.mover;
        }

        // Marked before the flood fill starts, so the recursion never comes back into the starting
        // cell.
        checkedTile[x, z] = true;
        //Instantiate Inner Tile
        InstantiateMoverPieces(x, z, baseId, masterHold, materials[mType]);
    }

    /// <summary>
    /// Same as GenerateMoverBase but for IDs 9 to 11. It gives the group activeMaterial and
    /// materials[1] and leaves groupType at its default.
    /// </summary>
    void GenerateFragileBase(int x, int z, int baseId)
    {
        var masterHold = Instantiate(reference,
               new Vector3(0, 0, z),
               Quaternion.identity, this.transform);
        var refHold = masterHold.AddComponent<ManagerDynamicGroups>();

        refHold.tileGenerator = this;
        refHold.levelDecompiler = ld;
        refHold.activeMaterial = activeMaterial;

        checkedTile[x, z] = true;
        //Instantiate Inner Tile
        InstantiateMoverPieces(x, z, baseId, masterHold, materials[1]);
    }

    /// <summary>
    /// Flood fill over the four orthogonal neighbours that share baseId and are not yet checked. It
    /// places a ground piece for each cell under the shared pivot and then places that cell's
    /// enemy. The fill can reach rows ahead of creationStep, and UpdateTile later skips those rows
    /// through checkedTile.
    /// </summary>
    void InstantiateMoverPieces(int x, int z, int baseId, GameObject basePivot, Material mat)
    {
        checkedTile[x, z] = true;

        // Neighbour shapes are worked out against baseId, so the group's outline follows the cells
        // of the same ID. The piece keeps its world position and only takes the pivot as parent.
        var hold = SpawnGround(x, z, baseId, tiles[0], basePivot.transform);
        hold.GetComponent<MeshRenderer>().material = mat;

        GenerateEnemy(x, z, hold);

        // Recursion runs in this order: right, left, forward on z, back on z. Cells of the same ID
        // that touch join one group, even if the layout meant them as two.
        if (x < 4 && !checkedTile[x + 1, z] && levelMemory[x + 1, z].ID == baseId)
        {
            InstantiateMoverPieces(x + 1, z, baseId, basePivot, mat);
        }

        if (x > 0 && !checkedTile[x - 1, z] && levelMemory[x - 1, z].ID == baseId)
        {
            InstantiateMoverPieces(x - 1, z, baseId, basePivot, mat);
        }

        // The row limit matches the builders, which never build levelMemory's last row.
        if (z < 8192 && !checkedTile[x, z + 1] && levelMemory.GetLength(1) > z+2 && levelMemory[x, z + 1].ID == baseId)
        {
            InstantiateMoverPieces(x, z + 1, baseId, basePivot, mat);
        }

        if (z > 0 && !checkedTile[x, z - 1] && levelMemory[x, z - 1].ID == baseId)
        {
            InstantiateMoverPieces(x, z - 1, baseId, basePivot, mat);
        }
    }

    /// <summary>
    /// Builds the whole-row strips. id 1 and 2 become Sliding groups packed against the left or
    /// right edge, and 3 and 4 become Leaning groups, one per run of touching lanes, with angle 40
    /// or -40. trueTile holds the strip's lanes.
    /// </summary>
    void GenerateDynamicTile(bool[] trueTile, int z, byte id)
    {
        if(id == 1)//Slider Left
        {
            // Ends as the smallest strip lane, because lanes are visited in rising order; 255 is
            // only the starting value before any lane is found.
            byte tileCount = 255;

            var sliderHold =
                Instantiate(reference.transform,
                new Vector3(0, 0, z),
                Quaternion.identity, this.transform);

            for (byte i = 0; i < 5; i++)
            {
                if (trueTile[i])
                {
                    if(tileCount > i)
                    {
                        tileCount = i;
                    }

                    GameObject tileHold = reference;

                    // Shifts the strip so its leftmost piece sits at world x -2. Lanes 2 and 3
                    // give tileCount 2, and positions -2 and -1.
                    var pos = new Vector3(i-2 - tileCount, 0, z);

                    // With a full tile set, the piece shape comes from same-row neighbours only:
                    // none gives DownUpLeftRight; both give DownRight; only the left gives
                    // DownLeftRight turned 90; only the right gives DownLeftRight turned 270.
                    // These four cases cover all inputs, so tileHold is always replaced.
                    if (tiles[0].tile.Length > 1)
                    {
                        bool[] edgeTile = new bool[2];

                        if (i > 0) { edgeTile[0] = trueTile[i-1]; }
                        if (i < 5 - 1) { edgeTile[1] = trueTile[i + 1]; }

                        if (!edgeTile[0] && !edgeTile[1])
                        {
                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownUpLeftRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 0)), sliderHold);
                        }
                        else if (edgeTile[0] && edgeTile[1])
                        {

                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 0)), sliderHold);
                        }
                        else if (edgeTile[0])
                        {
                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownLeftRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 90)), sliderHold);
                        }
                        else if (edgeTile[1])
                        {
                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownLeftRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 270)), sliderHold);
                        }
                    }
                    else
                    {
                        tileHold = Instantiate(tiles[0].tile[0],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 0)), sliderHold);
                    }

                    // Enemies are read from the cell's own lane i and stored at that lane in
                    // levelVisuals, though the piece now sits shifted. Parenting to the piece
                    // makes them move with it.
                    GenerateEnemy(i, z, tileHold);
                }
            }

            // steps is the distance from lane 0 to the strip's leftmost lane, 2 in the example
            // above.
            var sliderScript = sliderHold.gameObject.AddComponent<Sliding>();
            sliderScript.steps = tileCount;
        }
        else if(id == 2)//Slider Right
        {
            // Ends as the largest strip lane, because lanes are visited from 4 down.
            int longestWide = 0;

            var sliderHold =
                Instantiate(reference.transform,
                new Vector3(0, 0, z),
                Quaternion.identity, this.transform);
            // The byte counter never goes below 0. After lane 0 it wraps to 255, and the i <= 4
            // test ends the loop.
            for (byte i = 4; i >= 0 && i <= 4; i--)
            {
                if (trueTile[i])
                {
                    if(longestWide < i)
                    {
                        longestWide = i;
                    }
                    GameObject tileHold = reference;

                    // Shifts the strip so its rightmost piece sits at world x 2. Lanes 1 and 2
                    // give longestWide 2, and positions 1 and 2.
                    var pos = new Vector3(i+2 - longestWide, 0, z);

                    if (tiles[0].tile.Length > 1)
                    {
                        bool[] edgeTile = new bool[2];

                        if (i > 0) { edgeTile[0] = trueTile[i - 1]; }
                        if (i < 5 - 1) { edgeTile[1] = trueTile[i + 1]; }

                        if (!edgeTile[0] && !edgeTile[1])
                        {
                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownUpLeftRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 0)), sliderHold);
                        }
                        else if (edgeTile[0] && edgeTile[1])
                        {

                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 0)), sliderHold);
                        }
                        else if (edgeTile[0])
                        {
                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownLeftRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 90)), sliderHold);
                        }
                        else if (edgeTile[1])
                        {
                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownLeftRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 270)), sliderHold);
                        }
                    }
                    else
                    {
                        tileHold = Instantiate(tiles[0].tile[0],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 0)), sliderHold);
                    }

                    GenerateEnemy(i, z, tileHold);
                }
            }
            var sliderScript = sliderHold.gameObject.AddComponent<Sliding>();
            // With longestWide 2 that is 2 steps.
            sliderScript.steps = (byte)(4 - longestWide);
            sliderScript.fromRight = true;
        }
        else if (id == 3 || id == 4)
        {
            
            // Replaced at the first lane of every run, which always finds its pieceBools entry
            // still true. So no piece is parented to reference itself.
            Transform parentHolder = reference.transform;

            // Cleared for lanes already taken into a run, so only a run's first lane makes a new
            // Leaning parent.
            bool[] pieceBools = new bool[] { true, true, true, true, true };

            // Leaning angle: 40 for id 3, -40 for id 4.
            float side = 40;

            if(id == 4) { side *= -1; }
            
            for (int x = 0; x < 5; x++)
            {
                if (trueTile[x])
                {
                    if (pieceBools[x])
                    {
                        bool canMove = true;
                        // Stays the run's middle when the run reaches lane 4: lanes 2 to 4 give 3,
                        // so the pivot sits at world x 1, and a whole row gives 2, world x 0.
                        float lengthHold = Mathf.Lerp(x, 4, 0.5f);

                        // Walks right from the run's first lane, clearing pieceBools, until an
                        // empty lane ends the run. The single & still tests canMove before each
                        // pass.
                        for (int i = x; i < trueTile.Length & canMove; i++)
                        {
                            if (trueTile[i])
                            {
                                pieceBools[i] = false;
                            }
                            else
                            {
                                canMove = false;
                                // When the run ends early, the pivot lane is the midpoint of x and
                                // the first empty lane i. Lanes 0 and 1 with lane 2 empty give 1,
                                // so the pivot sits at world x -1.
                                lengthHold = Mathf.Lerp(x, i, 0.5f);
                            }
                        }

                        // One Leaning parent per run. The pieces below keep their world lane
                        // positions and take it as parent.
                        Vector3 newPos = new Vector3(-2 + lengthHold, 0, z);
                        parentHolder = Instantiate(reference.transform, newPos, Quaternion.identity, this.transform);
                        parentHolder.gameObject.AddComponent<Leaning>().angle = side;
                    }
                    
                    // Same neighbour-based shape choice as the sliders, but pieces stay at their
                    // own lane's world x.
                    GameObject tileHold = reference;

                    var pos = new Vector3(x-2, 0, z);

                    if (tiles[0].tile.Length > 1)
                    {
                        bool[] edgeTile = new bool[2];

                        if (x > 0) { edgeTile[0] = trueTile[x - 1]; }
                        if (x < 5 - 1) { edgeTile[1] = trueTile[x + 1]; }

                        if (!edgeTile[0] && !edgeTile[1])
                        {
                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownUpLeftRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 0)), parentHolder);
                        }
                        else if (edgeTile[0] && edgeTile[1])
                        {

                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 0)), parentHolder);
                        }
                        else if (edgeTile[0])
                        {
                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownLeftRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 90)), parentHolder);
                        }
                        else if (edgeTile[1])
                        {
                            tileHold = Instantiate(tiles[0].tile[(int)tileType.DownLeftRight],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 270)), parentHolder);
                        }
                    }
                    else
                    {
                        tileHold = Instantiate(tiles[0].tile[0],
                            pos,
                            Quaternion.Euler(new Vector3(90, 0, 0)), parentHolder);
                    }

                    GenerateEnemy(x, z, tileHold);
                }
            }
        }
    }

    /// <summary>
    /// Adds a DestroyObj to the built piece (forcedInstance when given), then places what the
    /// cell's enemyID asks for. IDs 108 to 111 set an auto mover's direction; 64 to 67 and 104 to
    /// 107 are fixed prefabs from main; any other nonzero ID comes from objs[enemyID - 1].
    /// </summary>
    void GenerateEnemy(int x, int z, GameObject tile, GameObject forcedInstance = null)
    {
        int enemyID = levelMemory[x, z].enemyID;

        GameObject tileRef = tile;

        if(forcedInstance != null)
        { tileRef = forcedInstance; }

        // Added even when the cell has no enemy, so every built piece is removed once it falls
        // behind levelProgress.
        var destroyPoint = tileRef.AddComponent<DestroyObj>();
        destroyPoint.progressPos = levelProgress;
        destroyPoint.deletePos = GlobalValues.MainValues.deletePos;

        // 108 to 111 take effect only on a piece whose parent is a moverAuto group. They set the
        // direction (-1,0), (0,1), (1,0) or (0,-1) and place the activator with yaw 270, 0, 90 or
        // 180. On any other piece these IDs fall through to the objs lookup below.
        if (enemyID > 107 && enemyID < 112)
        {
            var mover = tile.transform.parent.GetComponent<ManagerDynamicGroups>();

            if (mover != null && mover.groupType == ManagerDynamicGroups.GroupType.moverAuto)
            {
                if(enemyID == 108)
                {
                    mover.autoX = -1;
                    mover.autoY = 0;
                    // The activator is stored on the group, so the last such cell built in a group
                    // wins.
                    mover.moverActivator 
                        = Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 270, 0), tile.transform).GetComponent<MoverVisual>();

                    mover.moverActivator.SetMaterial(materials[3]);
                    return;
                }
                else if(enemyID == 109)
                {
                    mover.autoX = 0;
                    mover.autoY = 1;
                    mover.moverActivator
                        = Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 0, 0), tile.transform).GetComponent<MoverVisual>();

                    mover.moverActivator.SetMaterial(materials[3]);
                    return;
                }
                else if (enemyID == 110)
                {
                    mover.autoX = 1;
                    mover.autoY = 0;
                    mover.moverActivator
                        = Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 90, 0), tile.transform).GetComponent<MoverVisual>();

                    mover.moverActivator.SetMaterial(materials[3]);
                    return;
                }
                else if (enemyID == 111)
                {
                    mover.autoX = 0;
                    mover.autoY = -1;
                    mover.moverActivator
                        = Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 180, 0), tile.transform).GetComponent<MoverVisual>();

                    mover.moverActivator.SetMaterial(materials[3]);
                    return;
                }
            }
        }

        // Fixed prefabs: each of 64 to 67 is stored as the cell's enemy and set up from the cell's
        // enemyArgs. Turret, LaserBlock and DoorGate also get the lane, row and this generator.
        switch (enemyID)
        {
            case (0):
                return;

            case (64):
                levelVisuals[x + 1, z].Enemy =
                    Instantiate(main[1], tile.transform.position, Quaternion.Euler(0, 0, 0), tile.transform);

                levelVisuals[x + 1, z].Enemy.GetComponent<Turret>().SetUp(levelMemory[x, z].enemyArgs, x, z, this);
                return;

            case (65):
                levelVisuals[x + 1, z].Enemy =
                    Instantiate(main[2], tile.transform.position, Quaternion.identity, tile.transform);

                levelVisuals[x + 1, z].Enemy.GetComponent<ButtonPlate>().SetUp(levelMemory[x, z].enemyArgs);
                return;

            case (66):
                levelVisuals[x + 1, z].Enemy =
                    Instantiate(main[3], tile.transform.position, Quaternion.Euler(0, 0, 0), tile.transform);

                levelVisuals[x+1, z].Enemy.GetComponent<LaserBlock>().SetUp(levelMemory[x, z].enemyArgs, x, z, this);
                return;

            case (67):
                levelVisuals[x + 1, z].Enemy =
                    Instantiate(main[4], tile.transform.position, Quaternion.Euler(0, 0, 0), tile.transform);

                levelVisuals[x + 1, z].Enemy.GetComponent<DoorGate>().SetUp(levelMemory[x, z].enemyArgs, x, z, this);
                return;

            // 104 to 107 place the mover direction visual with the same yaws as 108 to 111. They
            // change no group state and are not stored in levelVisuals.
            case (104)://Mover Auto 0
                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 270, 0), tile.transform);
                return;

            case (105)://Mover Auto 1
                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 0, 0), tile.transform);
                return;

            case (106)://Mover Auto 2
                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 90, 0), tile.transform);
                return;

            case (107)://Mover Auto 3
                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 180, 0), tile.transform);
                return;
        }


        // Only IDs inside objs and with an instance build anything here; an unknown ID falls out
        // with only the DestroyObj added.
        if (enemyID - 1 < objs.Length && objs[enemyID-1].instance != null)
        {
            var enemyArrangement = Instantiate(objs[enemyID-1].instance, tile.transform.position, Quaternion.identity, tile.transform);
            var enemyRoot = enemyArrangement.GetComponent<ObjDefinitions>();

            enemyArrangement.transform.rotation = Quaternion.Euler(Vector3.zero);

            enemyArrangement.transform.localScale = objs[enemyID - 1].mod.scaleModifier;
            enemyArrangement.transform.eulerAngles = objs[enemyID - 1].mod.rotationModifier;

            // The tile is recorded alongside the enemy, which also covers pieces that SpawnGround
            // does not record, such as slider and leaning pieces.
            levelVisuals[x + 1, z].Enemy = enemyArrangement;
            levelVisuals[x + 1, z].Tile = tile;

            // Rows start the enemy's Animation at its own z, with the set's animationOffset added
            // to focalOffset.
            Animation anim = enemyArrangement.GetComponent<Animation>();

            if (anim != null)
            {
                anim.focalOffset += objs[enemyID - 1].mod.animationOffset;
                anim.startPosition = z;
            }

            // The enemy's own delete distance replaces the global one set above on the tile's
            // DestroyObj.
            destroyPoint.deletePos = enemyRoot.enemySe.deletePos;

            // Each listed shadow renderer gets the tile's material in the slot named by
            // materialIndex[i]. That array must be at least as long as shadow.
            if (enemyRoot.enemySe.shadow.Length > 0 && tile.GetComponent<MeshRenderer>() != null)
            {
                for (int i = 0; i < enemyRoot.enemySe.shadow.Length; i++)
                {
                    var matHold = enemyRoot.enemySe.shadow[i].sharedMaterials;
                    matHold[enemyRoot.enemySe.materialIndex[i]] = tile.GetComponent<MeshRenderer>().sharedMaterial;
                    enemyRoot.enemySe.shadow[i].materials = matHold;
                }
            }
        }
    }

    /// <summary>
    /// Chooses a ground piece shape and rotation from which of the eight surrounding cells share
    /// id, spawns it at the cell's world position under parent, and records it as the cell's tile.
    /// </summary>
    private GameObject SpawnGround(int x, int z, int id, TileSet tile, Transform parent)
    {
        GameObject masterReference;
        
        var pos = new Vector3(x - 2, 0, z);

        // A set with a single piece always gets Base, so the neighbour test runs only for full
        // sets.
        if (tile.tile.Length > 1)
        {
            // Slots 0 to 2 are the row ahead (z + 1) at lanes x - 1, x, x + 1. Slots 3 and 4 are x
            // - 1 and x + 1 in this row, and slots 5 to 7 are the row behind at x - 1, x, x + 1.
            // Cells outside the grid count as different, and the row-ahead checks stop two rows
            // before the end.
            bool[] edgeTile = new bool[8];

            if (x > 0 && z < (levelMemory.GetLength(1) - 2) && id == levelMemory[x - 1, z + 1].ID) { edgeTile[0] = true; }
            if (z < (levelMemory.GetLength(1) - 2) && id == levelMemory[x, z + 1].ID) { edgeTile[1] = true; }
            if (x < levelMemory.GetLength(0) - 1 && z < (levelMemory.GetLength(1) - 2) && id == levelMemory[x + 1, z + 1].ID) { edgeTile[2] = true; }
            if (x > 0 && id == levelMemory[x - 1, z].ID) { edgeTile[3] = true; }
            if (x < levelMemory.GetLength(0) - 1 && id == levelMemory[x + 1, z].ID) { edgeTile[4] = true; }
            if (x > 0 && z > 0 && id == levelMemory[x - 1, z - 1].ID) { edgeTile[5] = true; }
            if (z > 0 && id == levelMemory[x, z - 1].ID) { edgeTile[6] = true; }
            if (z > 0 && x < levelMemory.GetLength(0) - 1 && id == levelMemory[x + 1, z - 1].ID) { edgeTile[7] = true; }

            // The first matching branch wins, so order matters. Base comes first for a cell fully
            // surrounded by its own ID, and last as the fallback.
            if (edgeTile[0] && edgeTile[1] && edgeTile[2] && edgeTile[3] && edgeTile[4] && edgeTile[5] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.Base],
                   pos, Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (!edgeTile[1] && !edgeTile[3] && !edgeTile[4] && !edgeTile[6])
            {
                // No orthogonal neighbour of the same ID: an isolated piece with all four borders,
                // whatever the diagonals are.
                masterReference = Instantiate(tile.tile[(int)tileType.DownUpLeftRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (edgeTile[1] && edgeTile[2] && !edgeTile[3] && edgeTile[4] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleDown],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && edgeTile[3] && !edgeTile[4] && edgeTile[5] && edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleDown],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 270)), parent);
            }
            else if (!edgeTile[1] && edgeTile[3] && edgeTile[4] && edgeTile[5] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleDown],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleDown],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 180)), parent);
            }
            else if (!edgeTile[1] && !edgeTile[3] && edgeTile[4] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DownLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (!edgeTile[1] && edgeTile[3] && !edgeTile[4] && edgeTile[5] && edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DownLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && edgeTile[3] && !edgeTile[4] && !edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DownLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 270)), parent);
            }
            else if (edgeTile[1] && edgeTile[2] && !edgeTile[3] && edgeTile[4] && !edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DownLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 180)), parent);
            }
            else if (!edgeTile[1] && edgeTile[3] && edgeTile[4] && !edgeTile[6])
            {
                // A one-wide strip along the lanes, with neighbours at left and right only, fails
                // every earlier branch and lands here: DownRight with no extra turn.
                masterReference = Instantiate(tile.tile[(int)tileType.DownRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (edgeTile[1] && !edgeTile[3] && !edgeTile[4] && edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DownRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (edgeTile[1] && !edgeTile[3] && !edgeTile[4] && !edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DownLeftRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (!edgeTile[1] && edgeTile[3] && !edgeTile[4] && !edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DownLeftRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (!edgeTile[1] && !edgeTile[3] && edgeTile[4] && !edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DownLeftRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 270)), parent);
            }
            else if (!edgeTile[1] && !edgeTile[3] && !edgeTile[4] && edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DownLeftRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 180)), parent);
            }
            //Holes
            else if (!edgeTile[0] && edgeTile[1] && !edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[5] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleUp],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && !edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[5] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[5] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && !edgeTile[2] && edgeTile[3] && edgeTile[4] && edgeTile[5] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 180)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && !edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[5] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 270)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && !edgeTile[2] && edgeTile[3] && edgeTile[4] && edgeTile[5] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleRightLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && !edgeTile[2] && edgeTile[3] && edgeTile[4] && edgeTile[5] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleRightLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[5] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleRightLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 270)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[5] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleRightLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 180)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && edgeTile[2] && edgeTile[3] && edgeTile[4] && edgeTile[5] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleDiagonal],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && !edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[5] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.HoleDiagonal],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && edgeTile[2] && edgeTile[3] && edgeTile[4] && edgeTile[5] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.Hole],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && !edgeTile[2] && edgeTile[3] && edgeTile[4] && edgeTile[5] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.Hole],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[5] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.Hole],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 180)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && edgeTile[2] && edgeTile[3] && edgeTile[4] && edgeTile[5] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.Hole],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 270)), parent);
            }

            //Double Border
            else if (!edgeTile[1] && edgeTile[3] && edgeTile[4] && !edgeTile[5] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DoubleBorderUpDown],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (edgeTile[1] && !edgeTile[2] && !edgeTile[3] && edgeTile[4] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DoubleBorderUpDown],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && !edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DoubleBorderUpDown],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 180)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && edgeTile[3] && !edgeTile[4] && !edgeTile[5] && edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DoubleBorderUpDown],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 270)), parent);
            }
            else if (!edgeTile[1] && !edgeTile[3] && edgeTile[4] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DoubleBorderLeftRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (edgeTile[1] && !edgeTile[2] && !edgeTile[3] && edgeTile[4] && !edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DoubleBorderLeftRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 180)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && edgeTile[3] && !edgeTile[4] && !edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DoubleBorderLeftRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 270)), parent);
            }
            else if (!edgeTile[1] && edgeTile[3] && !edgeTile[4] && !edgeTile[5] && edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.DoubleBorderLeftRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }

            //Booleans
            else if (!edgeTile[1] && edgeTile[3] && edgeTile[4] && edgeTile[5] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.BooleanUpMinusLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (edgeTile[1] && !edgeTile[2] && !edgeTile[3] && edgeTile[4] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.BooleanUpMinusLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.BooleanUpMinusLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 180)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && edgeTile[3] && !edgeTile[4] && !edgeTile[5] && edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.BooleanUpMinusLeft],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 270)), parent);
            }
            else if (!edgeTile[1] && edgeTile[3] && edgeTile[4] && !edgeTile[5] && edgeTile[6] && edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.BooleanUpMinusRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
            else if (edgeTile[1] && edgeTile[2] && !edgeTile[3] && edgeTile[4] && edgeTile[6] && !edgeTile[7])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.BooleanUpMinusRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 90)), parent);
            }
            else if (edgeTile[0] && edgeTile[1] && !edgeTile[2] && edgeTile[3] && edgeTile[4] && !edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.BooleanUpMinusRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 180)), parent);
            }
            else if (!edgeTile[0] && edgeTile[1] && edgeTile[3] && !edgeTile[4] && edgeTile[5] && edgeTile[6])
            {
                masterReference = Instantiate(tile.tile[(int)tileType.BooleanUpMinusRight],
                pos,
                Quaternion.Euler(new Vector3(90, 0, 270)), parent);
            }
            else
            {
                // Combinations that no branch lists get the plain Base piece.
                masterReference = Instantiate(tile.tile[(int)tileType.Base],
                pos, Quaternion.Euler(new Vector3(90, 0, 0)), parent);
            }
        }
        else
        {
            masterReference = Instantiate(tile.tile[(int)tileType.Base],
                pos, Quaternion.Euler(new Vector3(90, 0, 0)), parent);
        }

        // Stored at column x + 1, matching the lane offset used throughout levelVisuals.
        levelVisuals[x+1, z].Tile = masterReference;

        return masterReference;
    }

    /// <summary>
    /// One cell's built objects: Tile is its ground piece and Enemy what GenerateEnemy placed on
    /// it.
    /// </summary>
    [System.Serializable]
    public class Storage
    {
        public GameObject Tile;
        public GameObject Enemy;

        /// <summary>
        /// Returns a new Storage that points to the same two GameObjects; the objects themselves
        /// are not duplicated.
        /// </summary>
        public Storage Copy()
        {
            return new Storage { Tile = Tile, Enemy = Enemy };
        }
    }
}
