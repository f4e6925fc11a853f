/*
 * Builds the tile scene of one level when it starts. It reads a 7-row by 9-column code grid from
 * LevelKeeper, instantiates prefabs for each cell and for a two-tile ring of rock around the grid,
 * then notifies the delegate. Delegate, LevelNumber, LevelPosition and BuildTowersHelper are
 * assigned from code and must be set before Start runs, since Start reads all of them. Each block
 * or road gets a BlockController wired to Delegate, and cells with preset towers get an activated,
 * upgraded TowerController attached to their block.
 */
using UnityEngine;

public class LevelBuilder : MonoBehaviour
{
    [System.NonSerialized]
    public ILevelBuilderDelegate Delegate;

    [System.NonSerialized]
    public int LevelNumber;

    [System.NonSerialized]
    public Vector2 LevelPosition;

    [System.NonSerialized]
    public TowersHelper BuildTowersHelper;

    [SerializeField]
    private GameObject road;

    [SerializeField]
    private GameObject block;

    [SerializeField]
    private GameObject movePoint;

    [SerializeField]
    private GameObject startPoint;

    [SerializeField]
    private GameObject endPoint;

    [SerializeField]
    private GameObject dot;

    [SerializeField]
    private GameObject rock;

    void Start()
    {
        int width  = 9;
        int height = 7;

        LevelKeeper levelKeeper = new LevelKeeper();
        int[,] array = levelKeeper.GetLevel(LevelNumber);

        // Turns LevelPosition into the world position of the grid's top-left corner, with its y
        // offset subtracted; for (0, 0) the corner is (-4.5, 3.5).
        LevelPosition = new Vector2(-width / 2.0f + LevelPosition.x, height / 2.0f - LevelPosition.y);

        Vector3 endPosition = new Vector2(0, 0);

        int count = 0;
        // Loops from -2 to size + 2 on both axes, so 13 × 11 tiles are placed, and rows run
        // downward in world space.
        for (int y = -2; y < height + 2; y++)
        {
            for (int x = -2; x < width + 2; x++)
            {
                // Tile centre: with corner (-4.5, 3.5), grid cell (0, 0) lands at (-4, 3) and
                // border cell (-2, -2) at (-6, 5).
                Vector3 position = new Vector3(LevelPosition.x + x + 0.5f, LevelPosition.y - y - 0.5f, 0);

                int value = 0;

                // Cells outside the 9×7 grid are forced to code 2, so the border is rock. The
                // level array is indexed [row, column] and must cover all 7×9 cells.
                if (y < 0 || x < 0 || y >= height || x >= width)
                {
                    value = 2;
                }
                else
                {
                    value = array[y, x];
                }
                
                switch (value)
                {
                    // A plain block without cancel-click mode, unlike the road-based and rock
                    // tiles below.
                    case 0: //block
                        GameObject newBlock = Instantiate(block, position, Quaternion.identity);
                        BlockController blockController = newBlock.GetComponent<BlockController>();
                        blockController.SetDelegate(Delegate);
                        break;
                    case 1: //road
                        GameObject newRoad = Instantiate(road, position, Quaternion.identity);
                        BlockController roadController = newRoad.GetComponent<BlockController>();
                        roadController.SetDelegate(Delegate);
                        roadController.SetupCancelClickMode();
                        break;
                    case 2: //rock
                         
                        // Rock is a block in cancel-click mode with the rock prefab placed on top.
                        GameObject rockBlock = Instantiate(block, position, Quaternion.identity);
                        BlockController rockBlockController = rockBlock.GetComponent<BlockController>();
                        rockBlockController.SetDelegate(Delegate);
                        rockBlockController.SetupCancelClickMode();
                         
                        Instantiate(rock, position, Quaternion.identity);
                        break;
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                        GameObject startRoad = Instantiate(road, position, Quaternion.identity);
                        BlockController startRoadController = startRoad.GetComponent<BlockController>();
                        startRoadController.SetDelegate(Delegate);
                        startRoadController.SetupCancelClickMode();
                        // The units digit picks the rotation in 90° steps, so code 12 rotates the
                        // start marker 180°.
                        Instantiate(startPoint, position, Quaternion.Euler(new Vector3(0, 0, 90 * (value - 10))));
                        break;
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                        GameObject endRoad = Instantiate(road, position, Quaternion.identity);
                        BlockController endRoadController = endRoad.GetComponent<BlockController>();
                        endRoadController.SetDelegate(Delegate);
                        endRoadController.SetupCancelClickMode();
                        // End markers follow the same rotation rule, with 20 as the unrotated
                        // case.
                        Instantiate(endPoint, position, Quaternion.Euler(new Vector3(0, 0, 90 * (value - 20))));
                        endPosition = position;
                        break;

                    case 111:
                    case 112:
                    case 113:
                    case 114:
                    case 115:
                    case 121:
                    case 122:
                    case 123:
                    case 124:
                    case 125:
                    case 131:
                    case 132:
                    case 133:
                    case 134:
                    case 135:
                    case 141:
                    case 142:
                    case 143:
                    case 144:
                    case 145:
                        // Codes 1TL encode a preset tower: the tens digit is the tower type and
                        // the units digit the value passed to Upgrade. For example, 132 → (132 -
                        // 100) / 10 = 3 gives type 3 and Upgrade(2).
                        GameObject towerBlock = Instantiate(block, position, Quaternion.identity);
                        BlockController towerBlockController = towerBlock.GetComponent<BlockController>();
                        towerBlockController.SetDelegate(Delegate);
                        GameObject tower = Instantiate(BuildTowersHelper.GetTowerPrefab((TowerTypes)((value - 100) / 10)));
                        tower.transform.position = position;
                        TowerController towerController = tower.GetComponent<TowerController>();
                        // The tower is activated before Upgrade is applied, and it is then
                        // attached to the block on the same tile.
                        towerController.Activate();
                        towerController.Upgrade(value % 10);
                        towerBlockController.SetTowerController(towerController);
                        break;

                    // Any other code still yields a road tile in cancel-click mode.
                    default:                        
                        GameObject unknownRoad = Instantiate(road, position, Quaternion.identity);
                        BlockController unknownRoadController = unknownRoad.GetComponent<BlockController>();
                        unknownRoadController.SetDelegate(Delegate);
                        unknownRoadController.SetupCancelClickMode();
                        count++;
                        break;
                }

                // A dot is placed at each tile's top-right corner, half a unit up and right of the
                // centre, for border and grid tiles alike.
                Instantiate(dot, position + new Vector3(0.5f, 0.5f, 0), Quaternion.identity);
            }
        }

        // Reported once, after every tile has been instantiated.
        if (Delegate != null)
        {
            Delegate.LevelBuildingFinished(1);
        }
    }
}
