// G6 boosters, G7 goals and the bonus star: through the gameplay scene on a 5x5
// level (grid (row, column) at world x = column, y = row; (0, 4) is no grid), with the booster bar
// below it: ROW_BREAKER at (0, -2), COLUMN_BREAKER at (2, -2), BREAKER at (4, -2).
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class BoosterTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test starts from a fresh game.
    /// </summary>
    public BoosterTests() { Fresh.Game(); }

    static MapController Load(string objects = "", string goals = "", string mode = "order_fulfillment")
    {
        // Cells are listed top first: "SSSSS" is row 4, and the X of "....X" is the hole at (0,4).
        // Objects and goals are spliced into the JSON arrays as given.
        string json = "{\"width\":5,\"height\":5,\"mode\":\"" + mode + "\",\"colors\":[\"blue\",\"green\",\"orange\",\"purple\",\"red\",\"yellow\"],"
            + "\"cells\":[\"SSSSS\",\".....\",\".....\",\".....\",\"....X\"],\"objects\":[" + objects + "],\"goals\":[" + goals + "]}";
        Fresh.Level("booster_level", json, 7);
        return GamePlayController.gamePlayController.mapController;
    }

    /// <summary>
    /// First fails if no booster on the bar has the type.
    /// </summary>
    static Booster Bar(Booster.BoosterType type) { return BoosterScene.Boosters.First(b => b.type == type); }

    /// <summary>
    /// This checks the enabled flag of the UnityEngine.UI.Button found on the booster or one of its
    /// parents, not its interactable field.
    /// </summary>
    static bool Enabled(Booster b) { return b.GetComponentInParent<UnityEngine.UI.Button>().enabled; }

    /// <summary>
    /// A settled board means nothing intercepts input, no processing runs, and each NORMAL grid
    /// holds a tile that is not being cleared.
    /// </summary>
    static void AssertSettled(MapController map)
    {
        Assert.Equal(0, GamePlayController.gamePlayController.gameInterceptorCount);
        Assert.False(map.isProcessing);
        Assert.All(map.gridList.Where(g => g.gridData.gridType == GridData.GridType.NORMAL), g => Assert.False(g.GetTile() == null || g.GetTile().isOnClearingProcess));
    }

    [Fact]
    public void G6_ABoosterDraggedOntoAGridClearsItsColumnAndTheBoardRefills()
    {
        var map = Load();
        // numberitem2 is the column breaker's count, as numberitem1 is the row breaker's and
        // numberitem3 the breaker's.
        PlayerPrefs.SetInt("numberitem2", 1);
        var booster = Bar(Booster.BoosterType.COLUMN_BREAKER);
        Input.PointerDown(booster.transform.position);
        Input.PointerMove(new Vector3(2f, 3f, 0f));
        Engine.Frame();
        Assert.Equal(new Vector3(2f, 3f, 0f), booster.itemSprite.transform.position);   // follows the pointer
        // Releasing over grid (3,2) clears all of column 2, rows 0 to 4.
        Input.PointerUp(new Vector3(2f, 3f, 0f));

        Assert.Equal(new[] { "0,2", "1,2", "2,2", "3,2", "4,2" }, Clearing(map));
        // The skeleton plays its "animation" track at the drop point while gameInterceptorCount
        // holds input back.
        Assert.Equal("animation", booster.skeleton.AnimationState.tracks[0].name);
        Assert.Equal(new Vector3(2f, 3f, 0f), booster.skeleton.transform.position);
        Assert.True(GamePlayController.gamePlayController.gameInterceptorCount > 0);
        Engine.Run(4f);
        AssertSettled(map);
        // Once settled, the item sprite is back in place, the count has gone from 1 to 0, and the
        // button is disabled.
        Assert.Equal(Vector3.zero, booster.itemSprite.transform.localPosition);
        Assert.Equal(0, PlayerPrefs.GetInt("numberitem2"));
        Assert.False(Enabled(booster));
    }

    // Each type keeps its own PlayerPrefs key and popup number, and clears its own shape.
    [Theory]
    [InlineData(Booster.BoosterType.ROW_BREAKER, 1, "2,0 2,1 2,2 2,3 2,4")]
    [InlineData(Booster.BoosterType.BREAKER, 3, "0,2 1,1 1,2 1,3 2,0 2,1 2,2 2,3 2,4 3,1 3,2 3,3 4,2")]
    public void G6_TheCountIsLoweredSavedAndShownUnderItsOwnKey(Booster.BoosterType type, int item, string cleared)
    {
        var map = Load();
        // This sets all three counts to 3.
        Host.Execute("boosters 3 3 3");
        Drag(Bar(type), 2f, 2f);
        // Dropped on (2,2), the row breaker clears row 2. The breaker clears every cell at most
        // two steps away in rows plus columns, 13 cells.
        Assert.Equal(cleared.Split(' '), Clearing(map));
        for (int i = 1; i <= 3; i++)
        {
            // Only the used type drops from 3 to 2, and its popup text shows the same number.
            int expected = i == item ? 2 : 3;
            Assert.Equal(expected, PlayerPrefs.GetInt("numberitem" + i));
            var popup = BoosterScene.Popup;
            Assert.Equal(expected.ToString(), (i == 1 ? popup.numberItem1 : i == 2 ? popup.numberItem2 : popup.numberItem3).text);
        }
        Engine.Run(4f);
        AssertSettled(map);
    }

    [Fact]
    public void G6_AZeroCountIsNotPickedUpAndReenablesTheButton()
    {
        var map = Load();
        var booster = Bar(Booster.BoosterType.BREAKER);
        // With numberitem3 at zero, the button starts disabled.
        Assert.False(Enabled(booster));
        Drag(booster, 2f, 2f);
        // A drag with nothing left re-enables the button, puts the item back, clears nothing and
        // leaves input open.
        Assert.True(Enabled(booster));
        Assert.Equal(Vector3.zero, booster.itemSprite.transform.localPosition);
        Assert.Empty(Clearing(map));
        Assert.Equal(0, GamePlayController.gamePlayController.gameInterceptorCount);
        Assert.Equal(0, PlayerPrefs.GetInt("numberitem3"));
    }

    // Off the board nothing is under the pointer; the null grid (0, 4) has no tile to clear.
    // A failed drop still restarts processing and Booster lowers gameInterceptorCount only while it is
    // above zero, so it must end at 0 (not -1 when the processing phase counts on it too).
    [Theory]
    [InlineData(9f, 9f)]
    [InlineData(4f, 0f)]
    public void G6_AReleaseOffTheBoardFailsAndKeepsTheCount(float x, float y)
    {
        var map = Load();
        PlayerPrefs.SetInt("numberitem1", 1);
        var booster = Bar(Booster.BoosterType.ROW_BREAKER);
        Drag(booster, x, y);
        Assert.True(Enabled(booster));
        Assert.Empty(Clearing(map));
        Engine.Run(1f);
        Assert.Equal(Vector3.zero, booster.itemSprite.transform.localPosition);
        Assert.Equal(1, PlayerPrefs.GetInt("numberitem1"));
        // The failed drop leaves the count at 1 and the board settled, with no interceptor left.
        AssertSettled(map);
    }

    [Fact]
    public void G6_TheTutorialHandLoopsUntilInstructingIsCleared()
    {
        var map = Load();
        var booster = Bar(Booster.BoosterType.BREAKER);
        var tile = map.GetGrid(2, 2).GetTile();
        int children = booster.transform.childCount;
        // The tutorial targets grid (2,2). After one frame, the hand shows, a moving copy is added
        // under the booster, and the tile is raised to z -1.
        booster.ShowTutorialCombo(map.GetGrid(2, 2));
        Vector3 start = booster.hand.transform.position;
        Engine.Frame();
        Assert.True(booster.hand.activeSelf);
        Assert.Equal(children + 1, booster.transform.childCount);                       // the moving copy
        Assert.Equal(-1f, tile.transform.localPosition.z);
        Engine.Run(0.45f);
        // By 0.45 s the hand is within a quarter of its starting distance from the tile.
        Assert.True(Vector2.Distance(booster.hand.transform.position, tile.transform.position) < Vector2.Distance(start, tile.transform.position) / 4);   // dragged to the tile
        Engine.Run(0.15f);
        // At 0.6 s the hand is hidden and back at its start.
        Assert.False(booster.hand.activeSelf);
        Assert.Equal(start, booster.hand.transform.position);                          // and back for the next round
        Engine.Run(6f);                                                                 // three more rounds
        // Booster.instructing is static, and it stays set through later rounds; only clearing it
        // stops the loop.
        Assert.True(Booster.instructing);
        Booster.instructing = false;
        // Within 2.2 s of clearing the flag, the loop ends: the hand is hidden, the copy removed
        // and the tile back at z -0.2.
        Engine.Run(2.2f);
        Assert.False(booster.hand.activeSelf);
        Assert.Equal(children, booster.transform.childCount);
        Assert.Equal(-0.2f, tile.transform.localPosition.z);
    }

    [Fact]
    public void G7_ClearedOrdersCountDownAndMeetingAllWinsTheLevel()
    {
        // A red gem at (2,2) and a one-layer muffin at (3,2) each have an order of one.
        var map = Load(Obj(2, 2, "match_object", "red") + "," + Obj(3, 2, "muffin", "", 1),
            "{\"color_Goal_Object\":\"red\",\"value_Goal_Object\":1},{\"object_type_Goal_Object\":\"muffin\",\"value_Goal_Object\":1}");
        var orders = GamePlayController.gamePlayController.effectControll.loadModeGame;
        Assert.Equal(2, orders.listGoal.Count);
        Assert.Equal(TileData.TileColor.red, map.GetGrid(2, 2).GetTile().tileData.tileColor);
        PlayerPrefs.SetInt("numberitem3", 1);
        // The breaker on (2,2) reaches both cells, so both orders fall to zero at the drop.
        Drag(Bar(Booster.BoosterType.BREAKER), 2f, 2f);
        Assert.All(orders.listGoal, g => Assert.Equal(0, g.value_Goal_Object));
        Assert.False(GamePlayController.gamePlayController.isWin);                     // checked when the turn ends
        Engine.Run(4f);
        // After the turn ends, the level is won and the win clip plays.
        Assert.True(GamePlayController.gamePlayController.isWin);
        Assert.Equal("win", MusicController.music.audioSource.clip.name);
    }

    // The first unmet order with the key counts down, never below zero; other keys are left alone.
    [Theory]
    [InlineData("red", "0 1 2")]
    [InlineData("muffin", "2 0 2")]
    [InlineData("blue", "2 1 2")]
    public void G7_OrderKeysAreTheColourOrTheObjectType(string key, string left)
    {
        var orders = new GameObject("orders").AddComponent<LoadModeGame>();
        orders.listGoal.Add(new P_Goal_Object { color_Goal_Object = "red", value_Goal_Object = 2 });
        orders.listGoal.Add(new P_Goal_Object { object_type_Goal_Object = "muffin", value_Goal_Object = 1 });
        orders.listGoal.Add(new P_Goal_Object { object_type_Goal_Object = "match_object", color_Goal_Object = "red", value_Goal_Object = 2 });
        // Trace for "red": both calls land on the first red goal, which is still unmet each time,
        // so it goes from 2 to 0 and the third goal stays 2. "muffin" takes 1 to 0, and the second
        // call leaves it at 0. "blue" matches no goal.
        for (int i = 0; i < 2; i++) orders.CheckHaveOrder(key, null);
        Assert.Equal(left, string.Join(" ", orders.listGoal.Select(g => g.value_Goal_Object)));
        // Some goal stays above zero in every case, so the orders are not complete.
        Assert.False(orders.IsCompleted());
    }

    [Fact]
    public void G7_InABossBattleTheGoalCountsWhenTheHitReachesTheBoss()
    {
        var map = Load("", "{\"color_Goal_Object\":\"green\",\"value_Goal_Object\":1}", "boss_battle");
        var effects = GamePlayController.gamePlayController.effectControll;
        Assert.Equal(GameManager.GameMode.BOSS_BATTLE, GameManager.gameMode);
        var green = map.gridList.Select(g => g.GetTile()).First(t => t != null && t.tileData.tileColor == TileData.TileColor.green);
        // The hit does not count at once: the goal is still 1 until the effect reaches the boss,
        // by 0.4 s.
        effects.CreateEffectTileColor(green);
        Assert.Equal(1, effects.bossScript.listGoal[0].value_Goal_Object);
        Engine.Run(0.4f);
        Assert.Equal(0, effects.bossScript.listGoal[0].value_Goal_Object);
        // In a boss battle, loadModeGame holds no goals; they are in bossScript.
        Assert.Empty(effects.loadModeGame.listGoal);
        // CheckObjectives is called directly rather than waiting for a turn to end.
        GamePlayController.gamePlayController.CheckObjectives();
        Assert.True(GamePlayController.gamePlayController.isWin);
    }

    [Fact]
    public void G7_ALandedBonusStarTurnsItsTileIntoABreakerOfItsColour()
    {
        var map = Load();
        var tile = map.GetGrid(1, 1).GetTile();
        var color = tile.tileData.tileColor;
        GamePlayController.gamePlayController.effectControll.CreateEffectStarEnd(tile);
        Assert.Equal(TileData.TileType.match_object, tile.tileData.tileType);
        // 0.4 s after the star is sent, the tile has become a row, column or bomb breaker of its
        // old colour, and 0.3 s later it has finished transforming.
        Engine.Run(0.4f);
        Assert.Contains(tile.tileData.tileType, new[] { TileData.TileType.row_breaker, TileData.TileType.column_breaker, TileData.TileType.bomb_breaker });
        Assert.Equal(color, tile.tileData.tileColor);
        Engine.Run(0.3f);
        Assert.False(tile.isTransforming);
    }
}
