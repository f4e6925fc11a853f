/*
 * Turns a click on a grid block into a tower placement through a delegate, which returns the new
 * tower or null. The block remembers its tower, so further clicks do nothing until the tower
 * reports its destruction. In cancel mode every click goes to the delegate instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class BlockController : MonoBehaviour, ITowerBlock
{
    private ITower _towerController;
    private LevelBlockDelegate _delegate;
    private bool _cancelClickMode = false;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Casts a ray through all UI raycasters at the mouse position; any hit means the press landed
    /// on UI drawn over the block.
    /// </summary>
    private bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
    
    void OnMouseDown()
    {
        if (IsPointerOverUIObject())
        {
            return;
        }
        
        if (_delegate == null)
        {
            return;
        }

        // Cancel mode is checked before occupancy, so it forwards clicks even from a block that
        // already holds a tower.
        if (_cancelClickMode)
        {
            _delegate.CancelModeLevelBlockClicked();
            return;
        }
        
        if (_towerController != null)
        {
            return;
        }
        
        var newTower = _delegate.LevelBlockClicked();
        if (newTower != null)
        {
            // Converting to Vector2 drops z, so the tower is placed at z zero.
            newTower.transform.position = new Vector2(transform.position.x, transform.position.y);
            _towerController = newTower.GetComponent<TowerController>();
        }
        else
        {
            Debug.Log("Don't have enough gold");    
        }
    }

    public void SetDelegate(LevelBlockDelegate levelBlockDelegate)
    {
        _delegate = levelBlockDelegate;
    }

    public void TowerWasDestroyed()
    {
        _towerController = null;
    }

    public void SetupCancelClickMode()
    {
        _cancelClickMode = true;
    }

    public void SetTowerController(ITower controller)
    {
        _towerController = controller;
    }
}
