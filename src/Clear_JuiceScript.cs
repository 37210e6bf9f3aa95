using System.Collections.Generic;
using UnityEngine;

public class Clear_JuiceScript : MonoBehaviour
{
    // Cracker grids whose crack the juice has cleared.
    public List<Grid> clearedGrids = new List<Grid>();

    public void MoveCrackFinish(Grid grid)
    {
        if (!clearedGrids.Contains(grid))
        {
            clearedGrids.Add(grid);
        }
    }
}
