using UnityEngine;

public interface IMovePointsKeeper
{
    /// <summary>
    /// Points are numbered from 1; a number past the last gives the last point.
    /// </summary>
    Vector3 GetMovePoint(int number);
}
