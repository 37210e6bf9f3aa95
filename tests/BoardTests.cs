// G1-G5, G8: the board as the gameplay scene joins it, on small hand-made levels, and the rules the
// jobs rest on (checkers, index lists, drops, spawns, reshuffles, borders).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class BoardTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for every test, so Fresh.Game runs before each test.
    /// </summary>
    public BoardTests() { Fresh.Game(); }

    // Recolours the loaded gems (rows top first), for boards the load would have reshuffled.
    static void Paint(MapController map, string[] rows)
    {
        for (int i = 0; i < rows.Length; i++)
            for (int c = 0; c < rows[i].Length; c++)
            {
                // Rows are given top first, so string i paints board row rows.Length - 1 - i. With
                // four strings, rows[0] is row 3 and rows[3] is row 0.
                var t = At(map, rows.Length - 1 - i, c);
                // Every cell becomes a plain match_object, whatever special it held before. The
                // colour comes from Name on the character, and Enum.Parse throws if that is not a
                // TileColor member.
                t.SetTileData(new TileData(TileData.TileType.match_object, (TileData.TileColor)Enum.Parse(typeof(TileData.TileColor), Name(rows[i][c]))));
                t.UpdateTileDisplay();
            }
    }

    /// <summary>
    /// The board is checked through sprite names such as "red", "sugar_2" or "bomb_breaker_red".
    /// The number after a sugar or watermelon name drops by one with each hit, as the G4 tests
    /// show.
    /// </summary>
    static string Sprite(MapController map, int row, int col) { return At(map, row, col).mainRender.sprite.name; }

    // No line, no 2x2; swapping (0,2) red up with (1,2) green makes the red line of row 1.
    static readonly string[] Board4 = { "bgyp", "ypbg", "rrgy", "gbrp" };

    [Fact]
    public void G1_LoadsTheShippedLevelWithItsGridsTilesBordersAndMusic()
    {
        Host.Start(new[] { "--scene", "gameplay", "--platform", "Android", "level_1", "3" });
        var map = GamePlayController.gamePlayController.mapController;
        // The level is 8 rows of 7 grids, 56 in all, with holes included. The indices in
        // G3_IndexListsFollowNullGridsAndPortals step by 7 per row, and row 7 is the top.
        Assert.Equal(56, map.gridList.Count);
        // Holes are grids of type NULL_GRID, not missing entries of gridList.
        foreach (var (r, c) in new[] { (0, 0), (3, 0), (5, 6), (6, 6), (7, 6) })
            Assert.Equal(GridData.GridType.NULL_GRID, map.GetGrid(r, c).gridData.gridType);
        // The inlet at (4,0) and the outlet at (4,6) point at each other through portalMatched. In
        // the drop test, the tile standing on the inlet falls into the outlet.
        var inlet = map.GetGrid(4, 0).portal;
        Assert.Equal(Portal.PortalType.INLET, inlet.portalType);
        Assert.Equal(map.GetGrid(4, 6), inlet.portalMatched.grid);
        Assert.Equal(Portal.PortalType.OUTLET, inlet.portalMatched.portalType);
        Assert.Equal(GridData.GridStaticType.SPAWNER_GRID, map.GetGrid(7, 2).gridData.gridStaticType);
        Assert.Equal(GridData.GridDynamicType.HONEY_GRID, map.GetGrid(1, 1).gridData.gridDynamicType);
        Assert.Equal(GridData.GridDynamicType.ICE_GRID, map.GetGrid(1, 5).gridData.gridDynamicType);
        // Every NORMAL grid holds a tile after the load; holes are not checked.
        Assert.All(map.gridList.Where(g => g.gridData.gridType == GridData.GridType.NORMAL), g => Assert.NotNull(g.GetTile()));
        Assert.Equal("sugar_2", Sprite(map, 5, 3));
        Assert.Equal("muffin_2", Sprite(map, 2, 3));
        // Single also fails on two or more, so the level holds exactly one bomb breaker. Its
        // colour is one of the level's colours and shows in its sprite name.
        var bomb = map.gridList.Select(g => g.GetTile()).Single(t => t != null && t.tileData.tileType == TileData.TileType.bomb_breaker);
        Assert.Equal("bomb_breaker_" + bomb.tileData.tileColor, bomb.mainRender.sprite.name);
        Assert.Contains(bomb.tileData.tileColor.ToString(), map.levelData.colors);
        // (1,0) counts as a bottom grid because the grid under it, (0,0), is a hole; (0,1) counts
        // because it is on row 0.
        Assert.True(map.GetGrid(1, 0).isBottom && map.GetGrid(0, 1).isBottom && !map.GetGrid(4, 6).isBottom);
        // A freshly loaded board holds no line yet and at least one swap that one of the two
        // checkers accepts.
        Assert.Empty(map.GetHitGrids());
        Assert.True(map.mapConditionChecker.CheckAvailableMove() || map.mapConditionCheckerMatch2x2.CheckAvailableMove());
        // (7,6) is a hole, so the outer top-right corner is drawn on (7,5).
        Assert.True(map.GetGrid(7, 5).GetComponentsInChildren<Border>().Select(b => b.borderType)
            .Contains(BorderData.BorderType.BORDER_CORNER_TOP_RIGHT));
        var music = MusicController.music.audioSource;
        Assert.True(music.isPlaying);
        Assert.StartsWith("gameplay_", music.clip.name);
        var orders = GamePlayController.gamePlayController.effectControll.loadModeGame;
        // Each order is keyed here by its colour or by its object type, giving red, muffin and
        // honey.
        Assert.Equal(new[] { "red", "muffin", "honey" }, orders.listGoal.Select(LoadModeGame.GetOrderKey));
        map.ExecuteTile(At(map, 1, 1), map.GetGrid(1, 1), false, false);   // clearing the tile on honey collects it
        // The honey order is the third goal. Clearing the tile on (1,1) brings it to zero and also
        // removes the honey from the grid.
        Assert.Equal(0, orders.listGoal[2].value_Goal_Object);
        Assert.Equal(GridData.GridDynamicType.NONE, map.GetGrid(1, 1).gridData.gridDynamicType);

        // A second Host.Start in the same test replaces the scene. GameManager.gameMode is static
        // and follows the newly loaded level.
        Host.Start(new[] { "--scene", "gameplay", "boss_1" });
        Assert.Equal(GameManager.GameMode.BOSS_BATTLE, GameManager.gameMode);
        Assert.Equal("boss", MusicController.music.audioSource.clip.name);
        // Boss goals live in bossScript.listGoal, not in loadModeGame, as the boss battle test in
        // BoosterTests also shows.
        Assert.Equal(2, GamePlayController.gamePlayController.effectControll.bossScript.listGoal.Count);
    }

    [Fact]
    public void G2_APointerSwapExecutesOrSwapsBack()
    {
        var map = Start(Board4);
        Tile b = At(map, 3, 0), g = At(map, 3, 1);
        // Host commands give the column first. This presses grid (3,0), the b of the top row
        // "bgyp", and moves onto (3,1), its g.
        Host.Execute("press 0 3");
        Host.Execute("move 1 3");                  // b and g make nothing: swapped back
        // 0.3 s is enough for both the swap and the swap back to finish, leaving each tile in its
        // old grid and centred again.
        Engine.Run(0.3f);
        Assert.Same(b, At(map, 3, 0));
        Assert.Same(g, At(map, 3, 1));
        Assert.Equal(Vector3.zero, g.transform.localPosition);

        // While gameInterceptorCount is above zero, the same press and move are ignored, so (0,2)
        // keeps its red.
        GamePlayController.gamePlayController.gameInterceptorCount++;   // input waits
        Host.Execute("press 2 0");
        Host.Execute("move 2 1");
        Assert.Equal("red", Sprite(map, 0, 2));
        // The count is put back to zero; otherwise the swap below would be ignored too.
        GamePlayController.gamePlayController.gameInterceptorCount--;

        Tile red = At(map, 0, 2), green = At(map, 1, 2);
        Host.Execute("press 2 0");
        Host.Execute("move 2 1");
        // The swap lands in the grids at once. The green already sits in (0,2), and the red line
        // of row 1 starts clearing before any frame runs.
        Assert.Same(green, At(map, 0, 2));
        Assert.True(red.isOnClearingProcess && At(map, 1, 0).isOnClearingProcess);
        Assert.True(map.isProcessing);
    }

    [Fact]
    public void G3_ALineClearsThenTilesDropAndSpawnersRefillFromThePool()
    {
        // The added goal asks for five reds, and the swap clears three of them.
        var map = Start(Board4, more: ",\"goals\":[{\"color_Goal_Object\":\"red\",\"value_Goal_Object\":5}]", seed: 2);
        var above = Enumerable.Range(0, 3).Select(c => At(map, 2, c)).ToList();
        var top = Enumerable.Range(0, 3).Select(c => At(map, 3, c)).ToList();
        // The third red is the one that the swap moves up from (0,2) to (1,2).
        var reds = new[] { At(map, 1, 0), At(map, 1, 1), At(map, 0, 2) };
        Host.Execute("press 2 0");
        Host.Execute("move 2 1");
        Engine.Run(3f);
        Assert.False(map.isProcessing);
        // Columns 0 to 2 each lose their row 1 tile, so row 2 falls to row 1 and row 3 falls to
        // row 2, while row 0 stays.
        Assert.Equal(above, Enumerable.Range(0, 3).Select(c => At(map, 1, c)));
        Assert.Equal(top, Enumerable.Range(0, 3).Select(c => At(map, 2, c)));
        // The new top row is made of the three red tiles just cleared, reused rather than newly
        // created.
        Assert.All(Enumerable.Range(0, 3), c => Assert.Contains(At(map, 3, c), reds));   // reused from the pool
        Assert.All(map.gridList, grid => Assert.Equal(Vector3.zero, grid.GetTile().transform.localPosition));
        Assert.Empty(map.GetHitGrids());
        // Five reds asked minus the three cleared leaves 2.
        Assert.Equal(2, GamePlayController.gamePlayController.effectControll.loadModeGame.listGoal[0].value_Goal_Object);
    }

    [Theory]
    [InlineData("row_breaker", "1,0 1,1 1,3 1,4")]
    [InlineData("column_breaker", "0,2 2,2 3,2")]
    [InlineData("x_breaker", "1,0 1,1 1,3 1,4 0,2 2,2 3,2")]
    [InlineData("bomb_breaker", "0,1 0,2 0,3 1,0 1,1 1,3 1,4 2,1 2,2 2,3 3,2")]
    [InlineData("bomb_rainbow", "0,1 0,2 0,3 1,1 1,3 2,1 2,2 2,3")]
    [InlineData("x_rainbow", "0,1 0,3 2,1 2,3 3,0 3,4")]
    public void G4_AHitSpecialTileClearsItsReach(string type, string reach)
    {
        // The special replaces the b at (1,2). The reach data shows the rules: bomb_breaker
        // reaches every cell at most two steps away in rows plus columns, which is 11 cells here
        // because (-1,2) is off the board. bomb_rainbow reaches the 3 by 3 block, x_rainbow the
        // four diagonals out to the edges, and x_breaker the row and column together.
        var map = Start(new[] { "ygpbo", "bpgyo", "grbog", "pboyo" }, Obj(1, 2, type, "red"));
        var special = At(map, 1, 2);
        map.ExecuteTile(special, map.GetGrid(1, 2), false, false);
        // The expected cells are the reach plus the special's own cell, as "row,col" strings
        // sorted in order.
        Assert.Equal(reach.Split(' ').Append("1,2").OrderBy(s => s), Clearing(map));
        Assert.True(special.isOnClearingProcess);
        map.StartProcessingPhase(false);           // as a booster does after its hit
        Engine.Run(3f);
        // After processing, every grid holds a tile again, so all cleared cells were refilled.
        Assert.All(map.gridList, g => Assert.NotNull(g.GetTile()));
    }

    [Fact]
    public void G4_SwappedRainbowClearsItsColourAndSwappedSpecialsBothGoOff()
    {
        string[] rows = { "ygpb", "bpgy", "grbo", "pbgy" };
        // The rainbow takes the place of the r at (1,1).
        var map = Start(rows, Obj(1, 1, "rainbow"));
        Host.Execute("press 1 1");
        Host.Execute("move 2 1");                  // the rainbow takes blue
        var cleared = map.gridList.Where(g => g.GetTile().isOnClearingProcess).Select(g => g.GetTile()).ToList();
        // After the swap, the blues are at (3,3), (2,0), (1,1) and (0,1). These four plus the
        // rainbow itself make five.
        Assert.Equal(5, cleared.Count);
        Assert.Equal(4, cleared.Count(t => t.tileData.tileType == TileData.TileType.match_object && t.tileData.tileColor == TileData.TileColor.blue));

        map = Start(rows, Obj(1, 1, "row_breaker", "red") + "," + Obj(1, 2, "column_breaker", "blue"));
        Host.Execute("press 1 1");
        Host.Execute("move 2 1");                  // now the column breaker is in column 1, the row breaker in row 1
        // Column 1 adds (0,1), (2,1) and (3,1), row 1 adds (1,0) and (1,3), and both specials
        // clear with their own cells.
        Assert.Equal(new[] { "0,1", "1,0", "1,1", "1,2", "1,3", "2,1", "3,1" }, Clearing(map));
    }

    [Fact]
    public void G4_SugarLayersCountDownAndColourSugarCountsEachColourOnce()
    {
        // The bomb at (1,2) is one step from (1,1), (1,3) and the second bomb at (2,3), so the
        // second bomb goes off too. That second bomb also sits next to the colour sugar at (1,3).
        var map = Start(new[] { "ggpbo", "bpgro", "grbog", "gboyb" },
            Obj(1, 1, "sugar", "", 2) + "," + Obj(1, 3, "sugar", "", 5, "color") + "," + Obj(1, 2, "bomb_breaker", "red") + "," + Obj(2, 3, "bomb_breaker", "red"));
        Assert.Equal("sugar_2", Sprite(map, 1, 1));
        var colorSugar = At(map, 1, 3);
        Assert.NotNull(colorSugar.sugar_scr);
        map.ExecuteTile(At(map, 1, 2), map.GetGrid(1, 2), false, false);   // the second bomb goes off in the blast
        Assert.Equal("sugar_1", Sprite(map, 1, 1));
        Assert.True(At(map, 2, 3).isOnClearingProcess);
        Assert.Equal(4, colorSugar.tileData.data);                            // red twice counts once
        // Each colour the sugar has taken shows as an active child named after that colour.
        Assert.True(colorSugar.sugar_scr.transform.Find("red").gameObject.activeSelf);
        Assert.False(colorSugar.sugar_scr.transform.Find("blue").gameObject.activeSelf);
        Engine.Run(3f);
        // With 4 left, the colour sugar is not cleared and stays at (1,3) after the board settles.
        Assert.Same(colorSugar, At(map, 1, 3));
        // The blast from (2,3) is three steps from (1,1), out of reach, so the sugar there took
        // one hit only.
        Assert.Equal("sugar_1", Sprite(map, 1, 1));
    }

    [Fact]
    public void G4_ColourSugarAtZeroStartsTheMagicBombOnceAndWatermelonsShareTheirLayers()
    {
        var map = Start(new[] { "ggpbo", "bpgro", "grbog", "gboyb" },
            Obj(1, 1, "sugar", "", 5, "color") + "," + Obj(1, 3, "sugar", "", 5, "color") + "," + Obj(1, 2, "bomb_breaker", "red"));
        Tile left = At(map, 1, 1), right = At(map, 1, 3);
        // Each colour sugar is set to 1, so the single red blast from (1,2), next to both, brings
        // both to zero.
        left.tileData.data = 1;
        right.tileData.data = 1;
        map.ExecuteTile(At(map, 1, 2), map.GetGrid(1, 2), false, false);
        // Two colour sugars reaching zero in the same blast set both flags of the tile spawner.
        Assert.True(map.tileSpawner.isProcessMagicBoom && map.tileSpawner.magicxmagic);
        Assert.True(left.isOnClearingProcess && right.isOnClearingProcess);
        Assert.All(map.gridList, g => Assert.True(g.GetTile().isOnClearingProcess));   // the magic bomb took the board

        map = Start(new[] { "ggpbo", "bpgyo", "grbog", "pboyo" }, string.Join(",", Obj(0, 1, "sugar", "", 3, "watermelon_O"),
            Obj(0, 2, "sugar", "", 3, "watermelon_I"), Obj(1, 1, "sugar", "", 3, "watermelon_I"), Obj(1, 2, "sugar", "", 3, "watermelon_I")));
        var origin = At(map, 0, 1);
        // The origin at (0,1) lists its three inside pieces at (0,2), (1,1) and (1,2).
        Assert.Equal(3, origin.watermelon_I.Count);
        map.ExecuteTile(At(map, 1, 2), map.GetGrid(1, 2), false, false);   // an inside piece passes the hit to its origin
        // The hit on the piece at (1,2) lowers the origin from 3 to 2, and the origin's sprite
        // shows the new count.
        Assert.Equal(2, origin.tileData.data);
        Assert.Equal("watermelon_2", origin.mainRender.sprite.name);
        map.ExecuteTile(origin, map.GetGrid(0, 1), false, false);
        // A hit on the origin lowers it to 1 and writes the same count into each piece. At 1,
        // nothing is cleared yet.
        Assert.All(origin.watermelon_I.Append(origin), t => Assert.Equal(1, t.tileData.data));
        Assert.False(origin.isOnClearingProcess);
        // A third hit, this time through another piece, takes the shared count to zero and clears
        // all four cells.
        map.ExecuteTile(At(map, 1, 1), map.GetGrid(1, 1), false, false);
        Assert.All(origin.watermelon_I.Append(origin), t => Assert.True(t.isOnClearingProcess));
    }

    [Fact]
    public void G5_HintAfterIdleAndTheBottleReshufflesWhenNoMoveIsLeft()
    {
        var map = Start(Board4);
        // No hint appears after 9 s of idle, but one is there by 10.5 s.
        Engine.Run(9f);
        Assert.Null(map.helpGrid1);
        Engine.Run(1.5f);
        Assert.NotNull(map.helpGrid1);
        // The hinted pair is a swap that one of the two checkers accepts.
        Assert.True(map.mapConditionChecker.CheckSwapExecutable(map.helpGrid1, map.helpGrid2) || map.mapConditionCheckerMatch2x2.CheckSwapExecutable(map.helpGrid1, map.helpGrid2));
        Host.Execute("press 3 3");
        // Any press clears the hint.
        Assert.Null(map.helpGrid1);

        Paint(map, new[] { "gpyo", "orrg", "pbry", "yrgp" });   // one 2x2 move: its odd cell (1,1) is the block's anchor
        // The red block (1,1), (1,2), (2,1), (2,2) has a b at (1,1). Swapping it with the red at
        // (0,1) fills the block, while no row or column gets three. CheckAvailableMove stores the
        // pair it finds in helpGrid1 and helpGrid2.
        Assert.True(map.mapConditionCheckerMatch2x2.CheckAvailableMove());
        Assert.Equal(new[] { map.GetGrid(1, 1), map.GetGrid(0, 1) }, new[] { map.helpGrid1, map.helpGrid2 });

        Paint(map, new[] { "bgrb", "rbgr", "grbg", "bgrb" });   // diagonal stripes: no move
        // Each colour runs only along diagonals, so no swap makes a line or a block.
        Assert.False(map.mapConditionChecker.CheckAvailableMove() || map.mapConditionCheckerMatch2x2.CheckAvailableMove());
        var bottle = GamePlayController.gamePlayController.noMoreMoveBottle;
        // dropFlag is set as after a turn. The end-of-turn check then finds no move and starts the
        // bottle.
        GamePlayController.gamePlayController.dropFlag = true;    // as after a turn
        Engine.Run(1.7f);
        Assert.True(bottle.animating);
        // All 16 tiles of the 4 by 4 board go into the bottle.
        Assert.Equal(16, bottle.tileList.Count);
        Assert.True(Until(() => bottle.tileList.Count == 0));   // the tiles fly back
        Engine.Run(0.9f);
        var far = map.GetGrid(3, 3);
        // The tile of (3,3) is already nearer its grid than the world origin, so the tiles are on
        // their way out to their grids.
        Assert.True(Vector2.Distance(far.GetTile().transform.position, far.transform.position) < Vector2.Distance(far.GetTile().transform.position, Vector2.zero));
        Engine.Run(6f);
        Assert.False(bottle.animating);
        // Once the bottle is done, the interceptor count is back to zero, the board has a move and
        // no line, and each tile sits on its grid.
        Assert.Equal(0, GamePlayController.gamePlayController.gameInterceptorCount);
        Assert.True(map.mapConditionChecker.CheckAvailableMove() || map.mapConditionCheckerMatch2x2.CheckAvailableMove());
        Assert.Empty(map.GetHitGrids());
        Assert.All(map.gridList, g => Assert.Equal(g.transform.position, g.GetTile().transform.position));
        Assert.False(GamePlayController.gamePlayController.noAnyMove);
    }

    [Fact]
    public void G5_ReshufflesGiveUpAfter200Tries()
    {
        // On a 2 by 2 board, no line of three fits. A swap only exchanges two of the same four
        // tiles, so it can make a 2x2 block only if one is there already. No reshuffle can find a
        // move, and noAnyMove stays set.
        var map = Start(new[] { "..", ".." });
        Assert.True(GamePlayController.gamePlayController.noAnyMove);
        Assert.True(map.tileSpawner.CheckInitialMatch());
    }

    [Fact]
    public void G8_EffectsGoBackToTheirPoolsAndTheBonusStarLands()
    {
        var map = Start(Board4, seed: 2);          // the refill leaves a move: no bottle
        var pools = PoolingManager.poolingManager;
        Host.Execute("press 2 0");
        Host.Execute("move 2 1");
        Engine.Run(3f);
        // Each cleared red gave back a red shock effect, so at least three are pooled, all
        // inactive.
        int pooled = pools.List_Effect_Shock_Red.Count;
        Assert.True(pooled >= 3);
        Assert.All(pools.List_Effect_Shock_Red, e => Assert.False(e.activeSelf));
        var effects = GamePlayController.gamePlayController.effectControll;
        var tile = At(map, 0, 0);
        tile.tileData.tileColor = TileData.TileColor.red;
        effects.CreateEffectTileColor(tile);
        // Taking an effect out of its pool removes it from the list, and 0.5 s later it is back.
        Assert.Equal(pooled - 1, pools.List_Effect_Shock_Red.Count);          // taken from the pool
        Engine.Run(0.5f);
        Assert.Equal(pooled, pools.List_Effect_Shock_Red.Count);

        effects.CreateEffectStarEnd(tile);
        Engine.Run(0.3f);
        // At 0.3 s the star has not landed, and no bonus star effect exists yet.
        Assert.Empty(pools.List_Effect_bonus_star);
        Engine.Run(1f);
        // By 1.3 s the star is back in its pool, and its landing effect sits on the tile.
        Assert.Single(pools.List_bonus_star);
        Assert.Single(pools.List_Effect_bonus_star);  // CreateEff ran by name on landing
        Assert.Equal(tile.transform.position, pools.List_Effect_bonus_star[0].transform.position);
        effects.CreateEffectStarEnd(tile);
        // The next star reuses the pooled one, which leaves the list empty.
        Assert.Empty(pools.List_bonus_star);

        var empty = map.GetGrid(3, 3);
        empty.SetTile(null);
        // This passes as long as the call returns without throwing.
        effects.CreateEffectRowBreaker(empty, 3, 1, false);    // no beam on a cell without a tile
    }

    [Theory]
    [InlineData(new[] { "bgyp", "ypbg", "rrry", "gbrp" }, 1, 0, 3)]   // line of three starts here
    [InlineData(new[] { "bgyp", "ypbg", "rrry", "gbrp" }, 1, 1, 0)]   // ... and not in its middle
    [InlineData(new[] { "bgyp", "rpbg", "rbgy", "rbrp" }, 0, 0, 3)]   // a column
    [InlineData(new[] { "byyp", "ggbp", "ggry", "ybrp" }, 1, 0, 4)]   // 2x2 from its bottom left
    [InlineData(new[] { "bgyp", "yrbg", "rpgy", "gbrp" }, 0, 2, 0)]   // a diagonal is nothing
    public void G3_CheckersFindLinesAndBlocks(string[] rows, int row, int col, int hits)
    {
        // Board4 is loaded first and then painted, since a board that already holds a line may be
        // reshuffled by the load.
        var map = Start(Board4);
        Paint(map, rows);
        var grid = map.GetGrid(row, col);
        // The line checker reports a line only from its first cell, and the 2x2 checker reports a
        // block only from its bottom left.
        Assert.Equal(hits > 0, map.mapConditionChecker.CheckHitInGrid(grid) || map.mapConditionCheckerMatch2x2.CheckHitInGrid(grid));
        // hits is also the count of grids GetHitGrids returns over the whole board: 3 for a line,
        // 4 for the green block at (1,0), (1,1), (2,0) and (2,1).
        if (hits > 0) Assert.Equal(hits, map.GetHitGrids().Count);
    }

    [Fact]
    public void G2_SwapsTheCheckersAllow()
    {
        // There is a rainbow at (2,4), a red row breaker at (3,3) and a magnet at (3,4).
        var map = Start(new[] { "ygpby", "bpgoy", "oboyg", "gobyb" }, Obj(2, 4, "rainbow") + "," + Obj(3, 3, "row_breaker", "red") + "," + Obj(3, 4, "magnet"));
        var m3 = map.mapConditionChecker;
        Grid G(int r, int c) => map.GetGrid(r, c);
        Assert.True(m3.CheckSwapExecutable(G(0, 1), G(1, 1)));      // o up makes o o o on row 1
        // Swapping g and o on row 0 gives "o g b y b", and column 0 gets only two o's.
        Assert.False(m3.CheckSwapExecutable(G(0, 0), G(0, 1)));
        Assert.True(m3.CheckSwapExecutable(G(2, 4), G(1, 4)));      // rainbow with a gem
        Assert.True(m3.CheckSwapExecutable(G(3, 3), G(3, 4)));      // two specials
        Assert.False(m3.CheckSwappable(G(0, 0), G(1, 1)));          // diagonal
        Assert.True(m3.CheckSwappable(G(0, 0), G(1, 0)));
        // A tile that is moving cannot be swapped, even with the grid next to it.
        At(map, 1, 0).isMoving = true;
        Assert.False(m3.CheckSwappable(G(0, 0), G(1, 0)));

        // b moving up from (0,1) completes the block above and to its right; from the right it does not.
        map = Start(new[] { "ypgor", "gbbrg", "ypbor", "obryr" });
        var m2 = map.mapConditionCheckerMatch2x2;
        // The b moved to (1,1) joins the b's at (1,2), (2,1) and (2,2). Row 1 and column 1 get
        // only two each, so the line checker refuses the same swap.
        Assert.True(m2.CheckSwapExecutable(map.GetGrid(0, 1), map.GetGrid(1, 1)));
        Assert.False(map.mapConditionChecker.CheckSwapExecutable(map.GetGrid(0, 1), map.GetGrid(1, 1)));
        Assert.False(m2.CheckMatchSwap(At(map, 0, 1), map.GetGrid(1, 1), Grid.Direction.RIGHT));

        // An orange gem in an ice cage replaces the o at (1,1).
        map = Start(new[] { "ggpg", "bpgy", "gobo", "obry" }, Obj(1, 1, "match_object", "orange", 0, "ice_cage"));
        var caged = At(map, 1, 1);
        Assert.Equal("ice_cage", caged.enhanceRender.sprite.name);
        // The caged gem cannot be swapped.
        Assert.False(map.mapConditionChecker.CheckSwappable(map.GetGrid(0, 1), map.GetGrid(1, 1)));
        map.ExecuteTile(caged, map.GetGrid(1, 1), false, false);   // the cage breaks, the gem stays
        // One hit removes the cage; the gem is swappable again and is not cleared.
        Assert.True(caged.isSwappable && !caged.isOnClearingProcess && !caged.enhanceRender.enabled);
    }

    [Fact]
    public void G3_IndexListsFollowNullGridsAndPortals()
    {
        Host.Start(new[] { "--scene", "gameplay", "level_1", "3" });
        var map = GamePlayController.gamePlayController.mapController;
        // Rows are 7 grids wide, so a grid's index is row * 7 + column; index 7 is (1,0).
        var started = MapUtilities.GetStartedIndexList(map.gridList, Grid.Direction.BOTTOM);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, started);       // (0,1)..(0,6) and (1,0) over the hole
        var index = MapUtilities.GetIndexListFromStartedIndex(map.gridList, started, Grid.Direction.BOTTOM);
        // Column 6 runs up to its outlet, then on from the inlet up column 0.
        Assert.Equal(new[] { 6, 13, 20, 27, 34, 28, 35, 42, 49 }, index.Skip(index.IndexOf(6)).Take(9));
        // From (1,0) the run skips 21, the hole at (3,0). Grids 28 to 49 thus appear in this run
        // as well as in the one from 6.
        Assert.Equal(new[] { 7, 14, 28, 35, 42, 49 }, index.Skip(index.IndexOf(7)).Take(6));   // over the hole at (3,0)
        // 3 and 2 give 3 x 2 = 6 indices, 0 to 5 in order, for TOP.
        Assert.Equal(Enumerable.Range(0, 6), MapUtilities.GetIndexList(3, 2, Grid.Direction.TOP));
        // An empty grid list gives null rather than an empty list.
        Assert.Null(MapUtilities.GetStartedIndexList(new List<Grid>(), Grid.Direction.BOTTOM));
    }

    [Fact]
    public void G3_TilesDropThroughPortalsAndDiagonally()
    {
        Host.Start(new[] { "--scene", "gameplay", "level_1", "3" });
        var map = GamePlayController.gamePlayController.mapController;
        var spawner = map.tileSpawner;
        var outlet = map.GetGrid(4, 6);
        var fromInlet = At(map, 4, 0);
        // The outlet is emptied by hand: its tile is deactivated and the grid's tile set to null.
        outlet.GetTile().gameObject.SetActive(false);
        outlet.SetTile(null, false);
        // ShrinkTiles moves tiles between grids at once and returns a time. The inlet's tile goes
        // to the outlet, and column 0 above it moves down one, leaving (7,0) empty.
        float time = spawner.ShrinkTiles(Grid.Direction.BOTTOM);
        Assert.Same(fromInlet, outlet.GetTile());
        Assert.Null(map.GetGrid(7, 0).GetTile());                  // column 0 moved down one
        Assert.True(time > 0f && fromInlet.isMoving);
        // After that time plus 0.1 s, the tile has stopped on the outlet's position.
        Engine.Run(time + 0.1f);
        Assert.False(fromInlet.isMoving);
        Assert.Equal(outlet.transform.position, fromInlet.transform.position);

        // Under the muffin at (2,3) nothing falls straight: (1,3) takes a diagonal tile.
        var below = map.GetGrid(1, 3);
        below.GetTile().gameObject.SetActive(false);
        below.SetTile(null, false);
        // A straight shrink leaves (1,3) empty. The call with true fills it with a moving tile
        // from a diagonal grid, yet returns 0.
        spawner.ShrinkTiles(Grid.Direction.BOTTOM);
        Assert.Null(below.GetTile());
        Assert.Equal(0f, spawner.ShrinkTiles(Grid.Direction.BOTTOM, true));
        Assert.True(below.GetTile().isMoving);
        Engine.Run(0.5f);

        // With the inlet's column empty as well, the spawner of column 0 fills the outlet through the portal.
        var chain = new[] { outlet, map.GetGrid(4, 0), map.GetGrid(5, 0), map.GetGrid(6, 0), map.GetGrid(7, 0) };
        foreach (var g in chain.Where(g => g.GetTile() != null))
        {
            g.GetTile().gameObject.SetActive(false);
            g.SetTile(null, false);
        }
        float spawn = spawner.SpawnTiles(Grid.Direction.BOTTOM);
        Assert.Equal(0.6f, spawn, 3);                               // 0.5 to the inlet and 0.1 from the outlet
        Assert.All(chain, g => Assert.NotNull(g.GetTile()));
        Engine.Run(spawn + 0.1f);
        Assert.All(chain, g => Assert.Equal(g.transform.position, g.GetTile().transform.position));
    }

    [Fact]
    public void G3_SpawnTimingDelaysEachLaterTileOneStep()
    {
        var map = Start(Board4);
        // Column 1 of Board4 is emptied completely.
        for (int r = 0; r < 4; r++)
        {
            map.GetGrid(r, 1).GetTile().gameObject.SetActive(false);
            map.GetGrid(r, 1).SetTile(null, false);
        }
        float time = map.tileSpawner.SpawnTiles(Grid.Direction.BOTTOM);
        Assert.Equal(0.5f, time, 3);                                // 0.4 travel (after its delay) + 0.1 bounce
        var low = At(map, 0, 1);
        // The tile for row 0 starts 4 units above its grid, one unit above the top row.
        Assert.Equal(new Vector3(0f, 4f, 0f), low.transform.localPosition);
        Engine.Run(0.25f);
        Assert.Equal(new Vector3(0f, 1f, 0f), At(map, 3, 1).transform.localPosition);   // waits 0.3 s
        Engine.Run(0.3f);
        // By 0.55 s all four tiles have stopped, and the row 0 tile is centred on its grid.
        Assert.All(Enumerable.Range(0, 4), r => Assert.False(At(map, r, 1).isMoving));
        Assert.Equal(Vector3.zero, low.transform.localPosition);
    }

    [Fact]
    public void G1_BordersFollowHolesAndEdges()
    {
        // X marks a hole in the middle of a 3 by 3 board.
        var map = Start(new[] { "...", ".X.", "..." });
        List<BorderData.BorderType> Borders(int r, int c) => map.GetGrid(r, c).GetComponentsInChildren<Border>().Select(b => b.borderType).ToList();
        // The hole gets all four inner corners. The lists are compared in order, so the order in
        // which borders are created matters too.
        Assert.Equal(new[] { BorderData.BorderType.INNER_CORNER_TOP_LEFT, BorderData.BorderType.INNER_CORNER_TOP_RIGHT,
            BorderData.BorderType.INNER_CORNER_BOTTOM_RIGHT, BorderData.BorderType.INNER_CORNER_BOTTOM_LEFT }, Borders(1, 1));
        Assert.Equal(new[] { BorderData.BorderType.BORDER_CORNER_BOTTOM_LEFT, BorderData.BorderType.BORDER_BOTTOM, BorderData.BorderType.BORDER_LEFT }, Borders(0, 0));
        Assert.Equal(new[] { BorderData.BorderType.BORDER_TOP, BorderData.BorderType.BORDER_BOTTOM }, Borders(0, 1));   // the hole above
        // (1,0) has the hole on its right and the board edge on its left.
        Assert.Equal(new[] { BorderData.BorderType.BORDER_RIGHT, BorderData.BorderType.BORDER_LEFT }, Borders(1, 0));
    }
}
