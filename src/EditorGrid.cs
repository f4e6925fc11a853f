/*
 * Turns mouse clicks on this object into grid cells for an ILevelGridDelegate. A click that is not
 * over UI is converted to world space, rounded to whole units and mapped to a row and column
 * around the grid's center. In-bounds clicks are forwarded with the snapped position and the
 * cell's stored block type. Outside clicks call GridClickedOutside and flash the outline for half
 * a second. GenerateGrid must run before any click, since it creates the cell array, the center
 * and the outline.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EditorGrid : MonoBehaviour, ILevelGridGeneratable {
    private Vector2Int _cellSize;
    private int[,] _grid;

    private Vector2Int _gridCenter;

    private Sprite _defaultSprite;

    private ILevelGridDelegate _delegate;

    private LineRenderer _lineRenderer;
    /// <summary>
    /// Seconds left before the outline hides; Update counts this down and disables the renderer
    /// once it reaches zero.
    /// </summary>
    private float _timeToHideLineRenderer;

    void Start() {
    }

    void Update() {
        if (_timeToHideLineRenderer > 0) {
            _timeToHideLineRenderer -= Time.deltaTime;
            if (_timeToHideLineRenderer <= 0) {
                _lineRenderer.enabled = false;
            }
        }
    }

    private void OnMouseDown() {
        // Presses on UI drawn over the grid are not passed on as cell clicks.
        if (IsPointerOverUIObject()) {
            return;
        }

        Vector3 screenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f);
        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(screenPoint);

        Vector2Int GridPosition = ConvertWorldPositionToGridPositionInCells(worldPoint);

        // x is the row, checked against dimension 0; y is the column, checked against dimension 1.
        bool isInCell = GridPosition.x >= 0 && GridPosition.y >= 0 && GridPosition.x < _grid.GetLength(0) && GridPosition.y < _grid.GetLength(1);
        if (isInCell) {
            _delegate.GridClicked(ConvertWorldPositionToCenterCellPosition(worldPoint), GridPosition, (BlockType)_grid[GridPosition.x, GridPosition.y]);
        } else {
            _delegate.GridClickedOutside();

            _lineRenderer.enabled = true;
            _timeToHideLineRenderer = 0.500f;
        }
    }

    private bool IsCellsEmpty(Vector2Int position, Vector2Int size) {
        return true;
    }

    private Vector2 ConvertWorldPositionToCenterCellPosition(Vector3 worldPoint) {
        // Rounds half away from zero to the nearest whole unit: 2.7 gives 3, -2.7 gives -3, 0.4
        // gives 0.
        int x = (worldPoint.x > 0 ? (int)(worldPoint.x + 0.5f) : (int)(worldPoint.x - 0.5f));
        int y = (worldPoint.y > 0 ? (int)(worldPoint.y + 0.5f) : (int)(worldPoint.y - 0.5f));

        Vector2 position = new Vector2(x, y);
        return position;
    }

    public Vector2Int ConvertWorldPositionToGridPositionInCells(Vector3 worldPoint) {
        int x = (worldPoint.x > 0 ? (int)(worldPoint.x + 0.5f) : (int)(worldPoint.x - 0.5f));
        int y = (worldPoint.y > 0 ? (int)(worldPoint.y + 0.5f) : (int)(worldPoint.y - 0.5f));

        // World y grows upward while rows grow downward, hence center.y - y for the row. For size
        // 11 by 7 the center is (5, 3), so world (-5, 3) maps to row 0, column 0 and world (5, -3)
        // maps to row 6, column 10.
        Vector2Int position = new Vector2Int(_gridCenter.y - y, _gridCenter.x + x);
        return position;
    }

    private bool IsPointerOverUIObject() {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        // A hit from any event system raycaster counts as over UI.
        return results.Count > 0;
    }

    public void SetDelegate(ILevelGridDelegate newDelegate) {
        _delegate = newDelegate;
    }

    public void GenerateGrid(Vector2Int size) {
        // Rows first, size.y by size.x, with every cell starting as Road.
        _grid = new int[size.y, size.x];

        for (int i = 0; i < _grid.GetLength(0); i++) {
            for (int j = 0; j < _grid.GetLength(1); j++) {
                _grid[i, j] = (int)BlockType.Road;
            }
        }

        _gridCenter.x = size.x / 2;
        _gridCenter.y = size.y / 2;

        AddLineRenderer(size);
    }

    private void AddLineRenderer(Vector2Int size) {
        if (_lineRenderer == null) {
            _lineRenderer = GetComponent<LineRenderer>();
            if (_lineRenderer == null) {
                _lineRenderer = gameObject.AddComponent<LineRenderer>();
            }
        }

        _lineRenderer.positionCount = 4;
        // These fixed corners outline an 11 by 7 block of unit cells centered on the origin,
        // whatever size is passed.
        _lineRenderer.SetPositions(new Vector3[] { 
			new Vector3(-5.5f, 3.5f, 0),
            new Vector3(5.5f, 3.5f, 0),
            new Vector3(5.5f, -3.5f, 0),
            new Vector3(-5.5f, -3.5f, 0),
        });
    }

    public void ClearCell(Vector2Int position) {
        _grid[position.x, position.y] = (int)BlockType.None;
    }

    public void FillCell(Vector2Int position, int type) {
        _grid[position.x, position.y] = type;
    }

}
