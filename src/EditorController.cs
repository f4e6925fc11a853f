/*
 * A keyboard-driven level editor. Letter and digit keys pick a block type to paint or a path
 * number to record. Clicks arrive from the grid through GridClicked and either replace a cell's
 * block in the level data and its built object, or append a grid position to the chosen path and
 * drop a marker. _buildMode decides which of the two a click does (1 paints, 2 records), and
 * changing mode destroys the markers. Start must run first, since it creates the level data, the
 * grid and the builder that later clicks use. Pressing S writes the level data to disk as JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

using UnityEngine.UI;

public class EditorController : MonoBehaviour, ILevelGridDelegate {
    [SerializeField]
    private GameObject _editorGridPrefab;

    [SerializeField]
    private GameObject _levelBuilderPrefab;

    [SerializeField]
    private GameObject _temporaryObjectPrefab;

    [SerializeField]
    private TowersHelper _towersHelper;

    /// <summary>
    /// 0 starts a blank level; any other value loads that level through LevelReader.
    /// </summary>
    [SerializeField]
    private int _level;

    private LevelData _levelData;
    private LevelBuilder2d _builder;

    private BlockType _currentBlockType;
    /// <summary>
    /// 1 paints blocks and 2 records path points. It starts at 0, so clicks before any key press go
    /// to the path branch with path number 0, which places a marker but stores no point.
    /// </summary>
    private int _buildMode;
    private int _pathNumber;
    /// <summary>
    /// Indexed [row, column], the same as gridPosition from the grid (x is the row, y the column).
    /// It holds the object built for each painted cell, so repainting that cell can destroy it.
    /// </summary>
    private GameObject[,] _gameObjectsGrid;

    /// <summary>
    /// Markers placed while recording a path; they are destroyed whenever the build mode changes.
    /// </summary>
    private List<GameObject> _temporaryObjects;

    private void Start() {
        // Width 11, height 7. The blank level and the object grid use this size even when a level
        // is loaded.
        Vector2Int size = new Vector2Int(11, 7);
        
        if (_level != 0) {
            _levelData = LevelReader.GetLevelData(_level);
        } else {
            _levelData = new LevelData(size.x, size.y);

            // Every cell of the blank level is set to 1 before editing begins.
            for (int i = 0; i < size.y; i++) {
                for (int j = 0; j < size.x; j++) {
                    _levelData.field[i].cells[j] = 1;
                }
            }
        }

        _temporaryObjects = new List<GameObject>();
        // Rows first: 7 rows of 11 columns.
        _gameObjectsGrid = new GameObject[size.y, size.x];

        GameObject editorGrid = Instantiate(_editorGridPrefab);
        EditorGrid grid = editorGrid.GetComponent<EditorGrid>();
        // The grid reports clicks back to this controller through ILevelGridDelegate.
        grid.SetDelegate(this);

        GameObject builder2d = Instantiate(_levelBuilderPrefab);
        _builder = builder2d.GetComponent<LevelBuilder2d>();

        _builder.LevelGrid = grid;
        _builder.SetLevelData(_levelData);
        _builder.BuildTowersHelper = _towersHelper;
    }

    private void Update() {
        // Each letter key switches to paint mode and picks one block type, which stays selected
        // until another key changes it.
        if (Input.GetKeyDown(KeyCode.Q)) {
            ChangeBuildMode(1);
            _currentBlockType = BlockType.None;
        }
        if (Input.GetKeyDown(KeyCode.W)) {
            ChangeBuildMode(1);
            _currentBlockType = BlockType.Road;
        }
        if (Input.GetKeyDown(KeyCode.E)) {
            ChangeBuildMode(1);
            _currentBlockType = BlockType.Rock;
        }
        if (Input.GetKeyDown(KeyCode.R)) {
            ChangeBuildMode(1);
            _currentBlockType = BlockType.StartPoint1;
        }
        if (Input.GetKeyDown(KeyCode.F)) {
            ChangeBuildMode(1);
            _currentBlockType = BlockType.StartPoint2;
        }
        if (Input.GetKeyDown(KeyCode.T)) {
            ChangeBuildMode(1);
            _currentBlockType = BlockType.EndPoint1;
        }
        if (Input.GetKeyDown(KeyCode.G)) {
            ChangeBuildMode(1);
            _currentBlockType = BlockType.EndPoint2;
        }
        // Z, X, C and V start recording paths 1 to 4 and clear any points that path already had.
        if (Input.GetKeyDown(KeyCode.Z)) {
            PathButtonClicked(1);
        }
        if (Input.GetKeyDown(KeyCode.X)) {
            PathButtonClicked(2);
        }
        if (Input.GetKeyDown(KeyCode.C)) {
            PathButtonClicked(3);
        }
        if (Input.GetKeyDown(KeyCode.V)) {
            PathButtonClicked(4);
        }
        if (Input.GetKeyDown(KeyCode.S)) {
            Save();
        }
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            ChangeBuildMode(1);

            // Repeated presses step through the four levels of this tower. Past the last level the
            // modulo gives value 0, and if that is None the selection wraps to level 1. From any
            // other type, level 1 is picked.
            if (_currentBlockType >= BlockType.TowerSimple1 && _currentBlockType <= BlockType.TowerSimple4) {
                _currentBlockType = (BlockType)((int)(_currentBlockType + 1) % ((int)BlockType.TowerSimple4 + 1));
                if (_currentBlockType == BlockType.None) {
                    _currentBlockType = BlockType.TowerSimple1;
                }
            } else {
                _currentBlockType = BlockType.TowerSimple1;
            }

            Debug.Log("Selected " + _currentBlockType);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2)) {
            ChangeBuildMode(1);

            // Same cycling as key 1, over the sniper tower levels.
            if (_currentBlockType >= BlockType.TowerSniper1 && _currentBlockType <= BlockType.TowerSniper4) {
                _currentBlockType = (BlockType)((int)(_currentBlockType + 1) % ((int)BlockType.TowerSniper4 + 1));
                if (_currentBlockType == BlockType.None) {
                    _currentBlockType = BlockType.TowerSniper1;
                }
            } else {
                _currentBlockType = BlockType.TowerSniper1;
            }

            Debug.Log("Selected " + _currentBlockType);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3)) {
            ChangeBuildMode(1);

            // Same cycling, over the frost tower levels.
            if (_currentBlockType >= BlockType.TowerFrost1 && _currentBlockType <= BlockType.TowerFrost4) {
                _currentBlockType = (BlockType)((int)(_currentBlockType + 1) % ((int)BlockType.TowerFrost4 + 1));
                if (_currentBlockType == BlockType.None) {
                    _currentBlockType = BlockType.TowerFrost1;
                }
            } else {
                _currentBlockType = BlockType.TowerFrost1;
            }

            Debug.Log("Selected " + _currentBlockType);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4)) {
            ChangeBuildMode(1);

            // Same cycling, over the rocket tower levels.
            if (_currentBlockType >= BlockType.TowerRocket1 && _currentBlockType <= BlockType.TowerRocket4) {
                _currentBlockType = (BlockType)((int)(_currentBlockType + 1) % ((int)BlockType.TowerRocket4 + 1));
                if (_currentBlockType == BlockType.None) {
                    _currentBlockType = BlockType.TowerRocket1;
                }
            } else {
                _currentBlockType = BlockType.TowerRocket1;
            }

            Debug.Log("Selected " + _currentBlockType);
        }
    }

    private void ChangeBuildMode(int mode) {
        // Markers are removed only on a real mode change, so more presses in the same mode keep
        // them.
        if (_buildMode != mode) {
            _buildMode = mode;
            RemoveTemporaryObjects();
        }
    }

    /// <summary>
    /// Sets recording mode and the target path, then empties that path so new clicks rebuild it
    /// from scratch. Other numbers set the mode and number but clear nothing.
    /// </summary>
    public void PathButtonClicked(int number) {
        ChangeBuildMode(2);
        _pathNumber = number;

        switch (number) {
            case (1):
                _levelData.path1.Clear();
                break;
            case (2):
                _levelData.path2.Clear();
                break;
            case (3):
                _levelData.path3.Clear();
                break;
            case (4):
                _levelData.path4.Clear();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called by the grid only for clicks inside its bounds. In paint mode it destroys the cell's
    /// old object, builds a new one from the current block type and writes that type into the level
    /// data. Otherwise it puts a marker at the click's snapped world position and appends the grid
    /// position to the current path.
    /// </summary>
    public void GridClicked(Vector3 position, Vector2Int gridPosition, BlockType type) {
        if (_buildMode == 1) {
            Destroy(_gameObjectsGrid[gridPosition.x, gridPosition.y]);
            Debug.Log("Grid clicked " + _currentBlockType.ToString() + " " + gridPosition.ToString());

            GameObject cell = _builder.BuildCell((int)_currentBlockType, gridPosition);
            _gameObjectsGrid[gridPosition.x, gridPosition.y] = cell;
            // field is indexed by row (gridPosition.x), then cell (gridPosition.y), the same order
            // as the object grid.
            _levelData.field[gridPosition.x].cells[gridPosition.y] = (int)_currentBlockType;
        } else {
            GameObject temporaryObject = Instantiate(_temporaryObjectPrefab);
            temporaryObject.transform.position = position;
            _temporaryObjects.Add(temporaryObject);

            // With a path number outside 1 to 4, the marker is still placed but no point is
            // stored.
            switch (_pathNumber) {
                case (1):
                    _levelData.path1.Add(gridPosition);
                    break;
                case (2):
                    _levelData.path2.Add(gridPosition);
                    break;
                case (3):
                    _levelData.path3.Add(gridPosition);
                    break;
                case (4):
                    _levelData.path4.Add(gridPosition);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Empty: clicks outside the grid change nothing in the editor.
    /// </summary>
    public void GridClickedOutside() {
    }

    public void Save() {
        // Serializes the whole level data, including all four paths, into one JSON string.
        string writeable = JsonUtility.ToJson(_levelData);
        Debug.Log(writeable);
        
        // Writes to one fixed file under the project's Resources/Levels folder and replaces it on
        // every save. _level does not affect the file name.
        File.WriteAllText(Application.dataPath + "/Resources/Levels/test.json", writeable);
    }

    private void RemoveTemporaryObjects() {
        // Destroys each marker from a copy, then clears the list so no destroyed marker stays
        // referenced.
        GameObject[] objects = _temporaryObjects.ToArray();
        for (int i = 0; i < objects.Length; i++) {
            Destroy(objects[i]);
        }

        _temporaryObjects.Clear();
    }
}
