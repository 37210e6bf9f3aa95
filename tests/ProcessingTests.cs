// G3 after G6: processing that starts on a board a booster has already cleared goes on until the
// refilled board has no line left.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class ProcessingTests
{
    public ProcessingTests() { Fresh.Game(); }

    // Rows from the bottom: muffin g y / r b b / y r r / g y g. The row breaker on (0, 1) leaves the
    // muffin, so columns 1 and 2 drop one row onto (1, 0)'s red and make a red line the drop itself
    // has to clear.
    [Fact]
    public void G3_ALineMadeByTheDropAfterABoosterIsCleared()
    {
        string[] rows = { "mgy", "rbb", "yrr", "gyg" };
        var objects = rows.SelectMany((r, row) => r.Select((c, col) => c == 'm' ? Obj(row, col, "muffin", "", 2)
            : Obj(row, col, "match_object", Enum.GetNames(typeof(TileData.TileColor)).First(n => n[0] == c))));
        string json = "{\"width\":3,\"height\":4,\"mode\":\"order_fulfillment\",\"colors\":[\"blue\",\"green\",\"red\",\"yellow\"],"
            + "\"cells\":[\"SSS\",\"...\",\"...\",\"...\"],\"objects\":[" + string.Join(",", objects) + "]}";
        Fresh.Level("processing_level", json, 3);
        var map = GamePlayController.gamePlayController.mapController;
        Host.Execute("boosters 1 0 0");
        Drag(BoosterScene.Boosters[0], 1f, 0f);
        Engine.Run(6f);

        Assert.False(map.isProcessing);
        Assert.Empty(map.GetHitGrids());
        // The red line's match took the muffin's last layer.
        Assert.NotEqual(TileData.TileType.muffin, map.GetGrid(0, 0).GetTile().tileData.tileType);
    }
}
