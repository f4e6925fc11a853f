using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The move points of one route, numbered from 1.
/// </summary>
public class PathFinder : IMovePointsKeeper
{
    private readonly List<Vector3> _movePoints = new List<Vector3>();

    public void AddMovePoint(Vector3 point, int index)
    {
        while (_movePoints.Count < index)
        {
            _movePoints.Add(point);
        }
        _movePoints[index - 1] = point;
    }

    public void AddLastMovePoint(Vector3 point)
    {
        _movePoints.Add(point);
    }

    public Vector3 GetMovePoint(int number)
    {
        return _movePoints[Mathf.Min(number, _movePoints.Count) - 1];
    }

    public Vector3 GetLastMovePoint()
    {
        return _movePoints[_movePoints.Count - 1];
    }
}
