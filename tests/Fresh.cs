// Shared test setup: a fresh engine with the static singletons a scene sets cleared, a level
// file for the gameplay scene and the booster drag.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using NetWork;
using UnityEngine;

static class Fresh
{
    public static void Game()
    {
        Engine.Reset();
        GamePlayController.gamePlayController = null;
        PoolingManager.poolingManager = null;
        SoundController.sound = null;
        MusicController.music = null;
        Booster.instructing = false;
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
