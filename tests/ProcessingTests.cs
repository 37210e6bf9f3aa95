// G3 after G6: processing that starts on a board a booster has already cleared goes on until the
// refilled board has no line left.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProcessingTests
{
    public ProcessingTests()
    {
        Engine.Reset();
        GamePlayController.gamePlayController = null;
        PoolingManager.poolingManager = null;
        SoundController.sound = null;
        MusicController.music = null;
        Booster.instructing = false;
    }

    // Rows from the bottom: muffin g y / r b b / y r r / g y g. The row breaker on (0, 1) leaves the
    // muffin, so columns 1 and 2 drop one row onto (1, 0)'s red and make a red line the drop itself
    // has to clear.
    [Fact]
    public void G3_ALineMadeByTheDropAfterABoosterIsCleared()
    {
        string[] rows = { "mgy", "rbb", "yrr", "gyg" };
        var objects = rows.SelectMany((r, row) => r.Select((c, col) => c == 'm'
            ? "{\"row_Object\":0,\"col_Object\":0,\"type_Object\":\"muffin\",\"data_Object\":2}"
            : "{\"row_Object\":" + row + ",\"col_Object\":" + col + ",\"type_Object\":\"match_object\",\"color_Object\":\""
                + Enum.GetNames(typeof(TileData.TileColor)).First(n => n[0] == c) + "\"}"));
        string json = "{\"width\":3,\"height\":4,\"mode\":\"order_fulfillment\",\"colors\":[\"blue\",\"green\",\"red\",\"yellow\"],"
            + "\"cells\":[\"SSS\",\"...\",\"...\",\"...\"],\"objects\":[" + string.Join(",", objects) + "]}";
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "processing_level.json"), json);
        Host.Start(new[] { "--scene", "gameplay", "processing_level", "3" });
        var map = GamePlayController.gamePlayController.mapController;
        Host.Execute("boosters 1 0 0");

        Input.PointerDown(BoosterScene.Boosters[0].transform.position);
        Engine.Frame();
        Input.PointerMove(new Vector3(1f, 0f, 0f));
        Engine.Frame();
        Input.PointerUp(new Vector3(1f, 0f, 0f));
        Engine.Run(6f);

        Assert.False(map.isProcessing);
        Assert.Empty(map.GetHitGrids());
        // The red line's match took the muffin's last layer.
        Assert.NotEqual(TileData.TileType.muffin, map.GetGrid(0, 0).GetTile().tileData.tileType);
    }
}
