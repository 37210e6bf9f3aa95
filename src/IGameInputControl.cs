/*
 * Takes an input position, a touched GameObject and an input phase; DisposeInput ends input
 * handling.
 */
using UnityEngine;

public interface IGameInputControl
{
    void UpdateInput(Vector2 pos, GameObject obj, GameEnum.InputState inState);

    void DisposeInput();
}
