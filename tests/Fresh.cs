// Shared test setup: a fresh engine with the static values a scene sets cleared, a level
// file for the gameplay scene (or one drawn as letter rows), the booster drag and the waits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NetWork;
using UnityEngine;
using Xunit;

static class Fresh
{
    public static void Game()
    {
        Engine.Reset();                  // the scene's singletons go with their destroyed objects
        Contance.MODE = null;
    }

    /// <summary>Also forgets the apis BestHTTPManager holds as in flight.</summary>
    public static void Payment()
    {
        Engine.Reset();
        InstanceMonoBase<DepositInfoUI>.Instance = null;
        InstanceMonoBase<CreditCardUI>.Instance = null;
        InstanceMonoBase<UniWebViewCanvas>.Instance = null;
        InstanceMonoBase<FunctionDefine>.Instance = null;
        InstanceMonoBase<BestHTTPManager>.Instance = null;
        InstanceMonoBase<WaittingUI>.Instance = null;
        ((HashSet<string>)typeof(BestHTTPManager).GetField("uniqueAPIs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }

    /// <summary>Writes Resources/Levels/NAME.json and starts the gameplay scene on it.</summary>
    public static void Level(string name, string json, int seed)
    {
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, name + ".json"), json);
        Host.Start(new[] { "--scene", "gameplay", name, seed.ToString() });
    }

    /// <summary>A level of rows top first, a letter per grid: b g o p r y a gem of that colour, X no
    /// grid, . any colour. The top row holds the spawners. extra: more P_Object entries (they win over
    /// the letters); more: more level fields; colors: the level's colours (default all six).</summary>
    public static MapController Start(string[] rows, string extra = "", string more = "", int seed = 1, string[] colors = null)
    {
        int h = rows.Length, w = rows[0].Length;
        var cells = rows.Select((r, i) => new string(r.Select(c => c == 'X' ? 'X' : i == 0 ? 'S' : '.').ToArray()));
        var objects = new List<string>();
        for (int i = 0; i < h; i++)
            for (int c = 0; c < w; c++)
            {
                string color = Name(rows[i][c]);
                if (color != null) objects.Add(Obj(h - 1 - i, c, "match_object", color));
            }
        if (extra != "") objects.Add(extra);
        string json = "{\"width\":" + w + ",\"height\":" + h + ",\"mode\":\"order_fulfillment\",\"colors\":[\"" + string.Join("\",\"", colors ?? Enum.GetNames(typeof(TileData.TileColor))) + "\"],"
            + "\"cells\":[" + string.Join(",", cells.Select(s => "\"" + s + "\"")) + "],\"objects\":[" + string.Join(",", objects) + "]" + more + "}";
        Fresh.Level("test_level", json, seed);
        var map = GamePlayController.gamePlayController.mapController;
        for (int i = 0; i < h; i++)
            for (int c = 0; c < w; c++)
                if (Name(rows[i][c]) != null && At(map, h - 1 - i, c).tileData.tileType == TileData.TileType.match_object)
                    Assert.True(Name(rows[i][c]) == At(map, h - 1 - i, c).tileData.tileColor.ToString(), "the level was reshuffled");
        return map;
    }

    public static string Name(char c)
    {
        return Enum.GetNames(typeof(TileData.TileColor)).FirstOrDefault(n => n[0] == c);
    }

    public static Tile At(MapController map, int row, int col) { return map.GetGrid(row, col).GetTile(); }

    /// <summary>The grids whose tiles are being cleared, as "row,column", sorted.</summary>
    public static string[] Clearing(MapController map)
    {
        return map.gridList.Where(g => g.GetTile() != null && g.GetTile().isOnClearingProcess)
            .Select(g => g.gridPosition.Row + "," + g.gridPosition.Column).OrderBy(s => s).ToArray();
    }

    public static bool Until(Func<bool> done) { return Engine.RunUntil(done, 60); }

    /// <summary>Presses on the booster, drags to (x, y) with a frame between, releases: the engine's pointer as in Unity.</summary>
    public static void Drag(Booster booster, float x, float y)
    {
        Input.PointerDown(booster.transform.position);
        Engine.Frame();
        Input.PointerMove(new Vector3(x, y, 0f));
        Engine.Frame();
        Input.PointerUp(new Vector3(x, y, 0f));
    }

    /// <summary>One P_Object entry of a level file.</summary>
    public static string Obj(int row, int col, string type, string color = "", int data = 0, string modifier = "")
    {
        return "{\"row_Object\":" + row + ",\"col_Object\":" + col + ",\"type_Object\":\"" + type + "\",\"color_Object\":\"" + color
            + "\",\"data_Object\":" + data + ",\"modifierType_Object\":\"" + modifier + "\"}";
    }
}
