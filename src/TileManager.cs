using System;
using UnityEngine;

public class TileManager : MonoBehaviour
{
    /// <summary>
    /// A spawner gives a plain tile of a random colour of the level.
    /// </summary>
    public TileData GetTileData(Grid spawnerGrid)
    {
        string color = GamePlayController.gamePlayController.mapController.tileSpawner.GetRandomTileColor();
        return new TileData(TileData.TileType.match_object, (TileData.TileColor)Enum.Parse(typeof(TileData.TileColor), color));
    }
}
