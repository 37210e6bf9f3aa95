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

    // The row breaker on (0, 1) leaves the muffin, so columns 1 and 2 drop one row onto (1, 0)'s red
    // and make a red line the drop itself has to clear.
    [Fact]
    public void G3_ALineMadeByTheDropAfterABoosterIsCleared()
    {
        var map = Start(new[] { "gyg", "yrr", "rbb", ".gy" }, Obj(0, 0, "muffin", "", 2), seed: 3, colors: new[] { "blue", "green", "red", "yellow" });
        Host.Execute("boosters 1 0 0");
        Drag(BoosterScene.Boosters[0], 1f, 0f);
        Engine.Run(6f);

        Assert.False(map.isProcessing);
        Assert.Empty(map.GetHitGrids());
        // The red line's match took the muffin's last layer.
        Assert.NotEqual(TileData.TileType.muffin, map.GetGrid(0, 0).GetTile().tileData.tileType);
    }
}
