using UnityEngine;

public class Clear_JuiceScript : MonoBehaviour
{
    // The juice has reached a cracker grid; the grid already holds its cleared state.
    public void MoveCrackFinish(Grid grid)
    {
    }
}
