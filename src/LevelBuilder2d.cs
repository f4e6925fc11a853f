/*
 * Builds a 2D level scene from a LevelData grid and keeps a few helpers for placing cells and
 * towers later. Start reads the field and the four paths, loads each non-empty path into a
 * PathFinder, then walks the grid plus a random border and instantiates a prefab for each cell
 * code. Start and end cells orient themselves from those path points, and each end cell's position
 * becomes its route's final move point. SetLevelData and SetAdditionalFakeCellsCount must run
 * before Start; BuildCell and AddTower depend on the level origin that Start computes.
 */
using UnityEngine;

public class LevelBuilder2d : MonoBehaviour
{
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

    /// <summary>
    /// Width of the decorative border, in cells, drawn around the real grid on every side.
    /// </summary>
    private int _additionalCellsCount = 2;
    /// <summary>
    /// One slot per possible route; slot k is written when the end cell with code 20 + k is built.
    /// </summary>
    private Vector3[] _endPointPositions;
    /// <summary>
    /// World position of the grid's top-left corner, so the grid is centered on the origin.
    /// </summary>
    private Vector2 _levelPosition;
    private Vector2Int _gridSize;

    private LevelData _levelData;
    private Vector2Int[] _startPoints;
    private Vector2Int[] _endPoints;

    /// <summary>
    /// Set from outside before Start runs; Start calls it to size and fill the logical grid.
    /// </summary>
    [System.NonSerialized]
    public ILevelGridGeneratable LevelGrid;
    /// <summary>
    /// Optional; when present it is told about prebuilt towers and about the finished build.
    /// </summary>
    [System.NonSerialized]
    public ILevelBuilderDelegate Delegate;
    [System.NonSerialized]
    public TowersHelper BuildTowersHelper;

    private void Start()
    {
        _endPointPositions = new Vector3[4];

        // Row-major field: field[row].cells[column], so the grid width comes from the first row
        // and the height from the row count; an empty field throws here.
        LevelData.CellsRow[] field = _levelData.field;
        _gridSize = new Vector2Int(field[0].cells.Length, field.Length);

        LevelGrid.GenerateGrid(_gridSize);

        // Example: an 8x6 grid gives (-4, 3), so cell row 2, column 3 is centered at (-0.5, 0.5).
        _levelPosition = new Vector2(-_gridSize.x / 2f, _gridSize.y / 2f);
        Vector2Int[][] paths = new Vector2Int[4][];
        paths[0] = _levelData.path1.ToArray();
        paths[1] = _levelData.path2.ToArray();
        paths[2] = _levelData.path3.ToArray();
        paths[3] = _levelData.path4.ToArray();
        // Only non-empty paths count as routes, and this count sizes the PathFinder array.
        int routesNumber = 0;
        foreach (var path in paths)
        {
            if (path.Length > 0)
            {
                routesNumber++;
            }
        }
        Debug.Log("Routes = " + routesNumber.ToString());
        PathFinder[] pathFinders = new PathFinder[routesNumber];
        for (int i = 0; i < routesNumber; i++)
        {
            pathFinders[i] = new PathFinder();
        }
        // Path j feeds pathFinders[j]. Path entries are (row, column), so .y gives world x and .x
        // gives world y. Move points are numbered from 1.
        for (int j = 0; j < paths.Length; j++)
        {
            for (int i = 0; i < paths[j].Length; i++)
            {
                Vector3 currentPosition = new Vector3(_levelPosition.x + paths[j][i].y + 0.5f, _levelPosition.y - paths[j][i].x - 0.5f, 0);
                pathFinders[j].AddMovePoint(currentPosition, i + 1);
            }
        }

        // i runs over rows and j over columns, each extended by the border. With a border of 2, a
        // 6-row grid covers rows -2 through 7.
        for (int i = -_additionalCellsCount; i < _gridSize.y + _additionalCellsCount; i++)
        {
            for (int j = -_additionalCellsCount; j < _gridSize.x + _additionalCellsCount; j++)
            {
                Vector3 currentPosition = new Vector3(_levelPosition.x + j + 0.5f, _levelPosition.y - i - 0.5f, 0);
                bool outsideOfGridWorld = i < 0 || j < 0 || i >= _gridSize.y || j >= _gridSize.x;
                int cellType;
                if (outsideOfGridWorld)
                {
                    // Border cells are never route or tower cells: about one in five gets an ice
                    // rock (code 2), the rest plain blocks (code 0).
                    cellType = Random.value < 0.2f ? 2 : 0;
                }
                else
                {
                    cellType = field[i].cells[j];
                }
                // The last digit picks the route: 10 and 20 use route 0, 11 and 21 use route 1.
                // The paths were loaded earlier, so start and end cells can read their
                // neighbouring move points here.
                bool isRoutePoint = cellType >= 10 && cellType <= 21;
                if (isRoutePoint)
                {
                    CreateObjectAtPosition(cellType, currentPosition, new Vector2Int(i, j), pathFinders[cellType % 10]);
                }
                else
                {
                    CreateObjectAtPosition(cellType, currentPosition, new Vector2Int(i, j), null);
                }
                // Border cells are only visual; the logical grid only receives real cells.
                if (!outsideOfGridWorld)
                {
                    LevelGrid.FillCell(new Vector2Int(i, j), cellType);
                }
            }
        }
        // The end cells have all been built by now, so their stored positions can be added as each
        // route's final point.
        for (int i = 0; i < routesNumber; i++)
        {
            pathFinders[i].AddLastMovePoint(_endPointPositions[i]);
        }

        // The level data is not needed once the scene is built, so the reference is dropped.
        _levelData = null;
        if (Delegate != null)
        {
            Delegate.LevelBuildingFinished(routesNumber);
        }
    }

    /// <summary>
    /// Uses the same mapping as Start: the column moves right and the row moves down from the
    /// top-left corner, to the cell center.
    /// </summary>
    Vector3 ConvertGridPositionToWorld(Vector2Int gridPosition)
    {
        return new Vector3(_levelPosition.x + gridPosition.y + 0.5f, _levelPosition.y - gridPosition.x - 0.5f, 0f);
    }

    /// <summary>
    /// Turns a cell code into scene objects and returns the base tile. Codes 0 and 2 are blocks (2
    /// adds a child rock), 1 is road, 10/11 are start cells, 20/21 are end cells, and anything else
    /// is treated as a tower code.
    /// </summary>
    GameObject CreateObjectAtPosition(int objectType, Vector3 currentPosition, Vector2Int gridPosition, PathFinder pathFinder)
    {
        GameObject createdObject = null;
        switch (objectType)
        {
            case 0:
                createdObject = Instantiate(block, currentPosition, Quaternion.identity);
                break;
            case 1:
                createdObject = Instantiate(road, currentPosition, Quaternion.identity);
                break;
            case 2:
                createdObject = Instantiate(block, currentPosition, Quaternion.identity);
                var iceRock = Instantiate(rock, currentPosition, Quaternion.identity);
                iceRock.transform.parent = createdObject.transform;
                break;
            case 10:
            case 11:
                // The start arrow points toward the route's first move point. The two x values
                // compare exactly because both come from the same cell-center formula. Same x with
                // the point below gives 0°, same x above gives 180°, to the right 90°, to the left
                // 270°.
                var movePoint = pathFinder.GetMovePoint(1);
                int direction;
                if (movePoint.x == currentPosition.x)
                {
                    if (movePoint.y < currentPosition.y)
                    {
                        direction = 0;
                    }
                    else
                    {
                        direction = 2;
                    }
                }
                else if (movePoint.x > currentPosition.x)
                {
                    direction = 1;
                }
                else
                {
                    direction = 3;
                }
                createdObject = Instantiate(road, currentPosition, Quaternion.identity);
                var point = Instantiate(startPoint, currentPosition, Quaternion.Euler(new Vector3(0, 0, 90 * direction)));
                EnemySpawner handler = point.GetComponent<EnemySpawner>();
                // The spawner takes its route from this PathFinder.
                handler.SetMovePointsKeeper(pathFinder);
                break;
            case 20:
            case 21:
                // This is still the last path point, because AddLastMovePoint runs only after the
                // grid loop. The end arrow is oriented relative to it with the same 0/90/180/270
                // mapping as start cells.
                var lastMovePoint = pathFinder.GetLastMovePoint();
                int newDirection;
                if (lastMovePoint.x == currentPosition.x)
                {
                    if (lastMovePoint.y < currentPosition.y)
                    {
                        newDirection = 0;
                    }
                    else
                    {
                        newDirection = 2;
                    }
                }
                else if (lastMovePoint.x > currentPosition.x)
                {
                    newDirection = 1;
                }
                else
                {
                    newDirection = 3;
                }
                createdObject = Instantiate(road, currentPosition, Quaternion.identity);
                Instantiate(endPoint, currentPosition, Quaternion.Euler(new Vector3(0, 0, 90 * newDirection)));
                _endPointPositions[objectType - 20] = currentPosition;
                break;
            default:
                // Tower code 1TL: 123 gives tower type 2 at level 3. Type 0 starts at 100.
                TowerTypes towerType = (TowerTypes)((objectType - 100) / 10);
                int level = objectType % 10;
                createdObject = Instantiate(block, currentPosition, Quaternion.identity);
                TowerController tower = AddTower(towerType, level, gridPosition, true);
                if (Delegate != null)
                {
                    Delegate.TowerWasBuilt(tower, gridPosition);
                }
                break;
        }
        return createdObject;
    }
    /// <summary>
    /// Like CreateObjectAtPosition, but all parts are parented under a new empty object so the
    /// whole cell can be handled as one. Start and end rotations come straight from the code (10
    /// gives 0°, 11 gives 90°), not from a path, and no PathFinder is wired.
    /// </summary>
    GameObject CreateObjectInsideCellAtPosition(int objectType, Vector3 currentPosition)
    {
        GameObject cell = new GameObject();
        switch (objectType)
        {
            case 0:
                GameObject blockInCell = Instantiate(block, currentPosition, Quaternion.identity);
                blockInCell.transform.parent = cell.transform;
                break;
            case 1:
                GameObject roadInCell = Instantiate(road, currentPosition, Quaternion.identity);
                roadInCell.transform.parent = cell.transform;
                break;
            case 2:
                GameObject iceBlock = Instantiate(block, currentPosition, Quaternion.identity);
                GameObject iceRock = Instantiate(rock, currentPosition, Quaternion.identity);
                iceRock.transform.parent = iceBlock.transform;
                iceBlock.transform.parent = cell.transform;
                break;
            case 10:
            case 11:
                GameObject startPointRoad = Instantiate(road, currentPosition, Quaternion.identity);
                GameObject startPointHandler = Instantiate(startPoint, currentPosition, Quaternion.Euler(new Vector3(0, 0, 90 * (objectType - 10))));
                startPointRoad.transform.parent = cell.transform;
                startPointHandler.transform.parent = cell.transform;
                break;
            case 20:
            case 21:
                GameObject endPointRoad = Instantiate(road, currentPosition, Quaternion.identity);
                EndPoint point = Instantiate(endPoint, currentPosition, Quaternion.Euler(new Vector3(0, 0, 90 * (objectType - 20)))).GetComponent<EndPoint>();
                _endPointPositions[objectType - 20] = currentPosition;
                endPointRoad.transform.parent = cell.transform;
                point.transform.parent = cell.transform;
                break;
            default:
                TowerTypes towerType = (TowerTypes)((objectType - 100) / 10);
                Debug.Log("Object #" + objectType + " = Tower #" + towerType);
                GameObject baseStone = Instantiate(block, currentPosition, Quaternion.identity);
                var tower = Instantiate(BuildTowersHelper.GetTowerPrefab(towerType), currentPosition, Quaternion.identity);
                TowerController towerController = tower.GetComponent<TowerController>();
                // This path activates the tower before upgrading it, while AddTower upgrades
                // first.
                towerController.Activate();
                int level = objectType % 10;
                if (level > 1)
                {
                    towerController.Upgrade(level);
                }
                tower.transform.parent = baseStone.transform;
                baseStone.transform.parent = cell.transform;
                break;
        }
        return cell;
    }

    //Строим клетку на игровом поле
    public GameObject BuildCell(int objectType, Vector2Int gridPosition)
    {
        // Needs _levelPosition, so it is only meaningful after Start has run.
        Vector3 worldPosition = ConvertGridPositionToWorld(gridPosition);


        return CreateObjectInsideCellAtPosition(objectType, worldPosition);
    }
    /// <summary>
    /// Places a tower prefab at the cell center. Level 1 is the prefab as-is; higher levels call
    /// Upgrade with the target level. Activation is optional.
    /// </summary>
    public TowerController AddTower(TowerTypes towerType, int level, Vector2Int gridPosition, bool activate)
    {
        Vector3 worldPosition = ConvertGridPositionToWorld(gridPosition);

        var tower = Instantiate(BuildTowersHelper.GetTowerPrefab(towerType));
        tower.transform.position = worldPosition;
        TowerController towerController = tower.GetComponent<TowerController>();
        if (level > 1)
        {
            towerController.Upgrade(level);
        }
        if (activate)
        {
            towerController.Activate();
        }
        return towerController;
    }

    /// <summary>
    /// Must be called before Start, which reads the field and paths from it.
    /// </summary>
    public void SetLevelData(LevelData levelData)
    {
        _levelData = levelData;
    }

    /// <summary>
    /// Must be set before Start to change the border; a count of 0 builds no border.
    /// </summary>
    public void SetAdditionalFakeCellsCount(int count)
    {
        _additionalCellsCount = count;
    }
}
