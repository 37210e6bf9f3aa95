// The gameplay scene: the board (GamePlayController, MapController, TileSpawner, BorderPainter),
// its effects, pools, sound, music and no-more-move bottle, with blank art named after what it
// shows. Prefabs sit under an inactive "Prefabs" object, as Unity keeps them out of the scene.
using System;
using System.Linq;
using System.Text;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Builds the gameplay board scene and registers a text view of it. Template objects are made under
/// an inactive "Prefabs" parent, so their components are not awakened. The effect controller, map,
/// border painter, tile spawner and no-more-move bottle are then wired into one GamePlayController,
/// which gets the level name from the arguments. The booster bar is built last, because it needs
/// the map's position and the grid template's layer. Board later reads the live grid through the
/// controller's static instance and prints one cell per grid, followed by the remaining goals.
/// </summary>
public static class GameplayScene
{
    /// <summary>
    /// Enum names in declaration order, so every per-colour array built from this one is indexed
    /// the same way, and ColorSugar takes its first N.
    /// </summary>
    static readonly string[] Colors = Enum.GetNames(typeof(TileData.TileColor));

    /// <summary>args: [level [seed]] (a file of Resources/Levels, default level_1; a seed makes the
    /// colours repeatable). Grid (row, column) is at world x = column, y = row.</summary>
    public static void Build(string[] args)
    {
        // The random state is seeded only when a second argument is given; a level name alone
        // leaves the state as it is, and a non-numeric seed throws.
        if (args.Length > 1) UnityEngine.Random.InitState(int.Parse(args[1]));
        // Anything made under this inactive parent is inactive in the hierarchy, so Unity holds
        // off its Awake until a copy is activated.
        var prefabs = Host.Make("Prefabs");
        prefabs.SetActive(false);

        // Music clips and volumes are paired by index, four of each; win and lose both play at 1.
        Host.Audio(new[] { "home", "gameplay_1", "gameplay_2", "boss" }, new[] { 1f, 0.8f, 0.8f, 1f }, 1f, 1f);

        Host.Add<PoolingManager>("PoolingManager");

        var effects = Host.Add<EffectController>("EffectController");
        // Seven sugar effects, numbered 0 to 6.
        effects.effect_Sugar = Enumerable.Range(0, 7).Select(i => Effect("effect_sugar_" + i, prefabs)).ToArray();
        effects.effect_Color = Colors.Select(c => Effect("effect_" + c, prefabs)).ToArray();
        effects.effect_ice_cube = Effect("effect_ice_cube", prefabs);
        effects.effect_ice = Effect("effect_ice", prefabs);
        effects.effectBreakerLeft = Colors.Select(c => Effect("breaker_left_" + c, prefabs)).ToArray();
        effects.effectBreakerRight = Colors.Select(c => Effect("breaker_right_" + c, prefabs)).ToArray();
        effects.effectBombBreak = Colors.Select(c => Effect("bomb_break_" + c, prefabs)).ToArray();
        effects.xRainbow = Effect("x_rainbow", prefabs);
        effects.star = Effect("star", prefabs);
        effects.starno = Effect("star_burst", prefabs);
        effects.smoke = Effect("smoke", prefabs);
        // The smoke effect is kept but its sprite is not drawn.
        effects.smoke.GetComponent<SpriteRenderer>().enabled = false;
        effects.rocket = Colors.Select(c => Effect("rocket_" + c, prefabs)).ToArray();
        // A scene object outside Prefabs, placed at (3, 9).
        effects.posStartStar = Host.Make("StarStart").transform;
        effects.posStartStar.position = new Vector3(3f, 9f, 0f);
        effects.loadModeGame = Host.Add<LoadModeGame>("LoadModeGame");
        effects.bossScript = Host.Add<BossScript>("BossScript");
        effects.clear_Juice = Host.Add<Clear_JuiceScript>("ClearJuice");

        var map = Host.Add<MapController>("Map");
        map.tileManager = map.gameObject.AddComponent<TileManager>();
        // The grid template; BoosterScene uses its layer as the touch mask for the boosters.
        var grid = Host.Add<Grid>("Grid", prefabs.transform);
        grid.gameObject.AddComponent<BoxCollider2D>();
        grid.dynamicComponents = Host.Make("dynamicComponents", grid.transform).transform;
        map.gridPrefab = grid;

        map.borderPainter = Host.Add<BorderPainter>("BorderPainter");
        var border = Host.Add<Border>("Border", prefabs.transform);
        border.render = border.gameObject.AddComponent<SpriteRenderer>();
        map.borderPainter.borderPrefab = border.gameObject;
        // One border sprite per BorderType, in enum order, so a border type's integer value picks
        // its sprite.
        map.borderPainter.borderSprite = Enum.GetNames(typeof(BorderData.BorderType)).Select(n => Sprite.Create(n)).ToArray();

        var spawner = Host.Add<TileSpawner>("TileSpawner");
        map.tileSpawner = spawner;
        spawner.mapController = map;
        var tile = Host.Add<Tile>("Tile", prefabs.transform);
        tile.mainRender = Host.Add<SpriteRenderer>("Main", tile.transform);
        tile.enhanceRender = Host.Add<SpriteRenderer>("Enhance", tile.transform);
        tile.enhanceRender.enabled = false;
        spawner.tilePrefab = tile;
        spawner.defaultMaterial = new Material { name = "default" };
        spawner.waterMelon_O_tile = new System.Collections.Generic.List<Tile>();
        spawner.matchObjectSprite = Sprites("", Colors);
        spawner.bombBreakerSprite = Sprites("bomb_breaker_", Colors);
        spawner.rowBreakerSprite = Sprites("row_breaker_", Colors);
        spawner.columnBreakerSprite = Sprites("column_breaker_", Colors);
        spawner.xBreakerSprite = Sprites("x_breaker_", Colors);
        // Numbers(6) yields "1" to "6", giving sprites sugar_1 to sugar_6.
        spawner.sugarSprite = Sprites("sugar_", Numbers(6));
        spawner.waterMelon = Sprites("watermelon_", Numbers(4));
        spawner.muffinSprite = Sprites("muffin_", Numbers(3));
        // Flattened colour by colour, four stages each: colour index c, stage k sits at c*4+k-1,
        // so the second colour's third stage is element 6.
        spawner.fountainSprite = Colors.SelectMany(c => Sprites("fountain_" + c + "_", Numbers(4))).ToArray();
        spawner.coconutSprite = Sprites("coconut_", Numbers(2));
        spawner.cowSprite = Sprites("", new[] { "cow" });
        spawner.iceCageSprite = Sprite.Create("ice_cage");
        spawner.beeSprite = Sprite.Create("bee");
        spawner.iceCubeSprite = Sprite.Create("ice_cube");
        spawner.yogurtCupSprite = Sprite.Create("yogurt_cup");
        spawner.yogurtSprite = Sprite.Create("yogurt");
        spawner.rainbowSprite = Sprite.Create("rainbow");
        spawner.magnetSprite = Sprite.Create("magnet");
        spawner.xRainbowSprite = Sprite.Create("x_rainbow");
        spawner.bombRainbowSprite = Sprite.Create("bomb_rainbow");
        // Colour sugars for five and six colours, using the first five or six colour names.
        spawner.sugar_C5 = ColorSugar("sugar_C5", 5, prefabs);
        spawner.sugar_C6 = ColorSugar("sugar_C6", 6, prefabs);
        spawner.cowPrefab = Host.Make("Cow", prefabs.transform);
        // The cow template carries a skeleton child.
        Host.Add<SkeletonAnimation>("Skeleton", spawner.cowPrefab.transform);
        spawner.redeffect = Effect("red_effect", prefabs);
        spawner.colorCircle = Effect("color_circle", prefabs);
        spawner.starseffect = Effect("stars", prefabs);

        var bottle = Host.Add<NoMoreMoveBottle>("Bottle");
        bottle.bottleBase = Host.Make("Base", bottle.transform).transform;
        bottle.midleBottle = Host.Add<SpriteRenderer>("Middle", bottle.bottleBase).transform;
        bottle.bottleCap = Host.Make("Cap", bottle.bottleBase).transform;
        bottle.bottleRest = Host.Make("Rest", bottle.bottleBase).transform;
        bottle.bottomPoint = Host.Make("Bottom", bottle.bottleBase).transform;
        bottle.topPoint = Host.Make("Top", bottle.bottleBase).transform;
        // The top point sits 2 units above the bottle's base.
        bottle.topPoint.localPosition = new Vector3(0f, 2f, 0f);
        bottle.originPoint = Host.Make("BottleOrigin", bottle.transform).transform;
        bottle.originPoint.position = new Vector3(3f, -6f, 0f);
        bottle.showupPoint = Host.Make("BottleShowup", bottle.transform).transform;
        bottle.showupPoint.position = new Vector3(3f, 3f, 0f);
        // The bottle starts at its origin (3, -6), below the board; the show-up point (3, 3) is
        // where it can move to.
        bottle.bottleBase.position = bottle.originPoint.position;
        bottle.tileList = new System.Collections.Generic.List<Tile>();

        var controller = Host.Add<GamePlayController>("GamePlayController");
        // Without arguments, the game loads level_1.
        controller.levelName = args.Length > 0 ? args[0] : "level_1";
        controller.mapController = map;
        controller.effectControll = effects;
        controller.noMoreMoveBottle = bottle;

        // Runs after the map is wired, because BoosterScene reads map.gridPrefab and the map's
        // position.
        BoosterScene.Build(map);
        Host.Looks.Add(Board);
    }

    /// <summary>
    /// Each effect template is named after its sprite and hidden under Prefabs.
    /// </summary>
    static GameObject Effect(string name, GameObject prefabs)
    {
        var effect = Host.Make(name, prefabs.transform);
        effect.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
        return effect;
    }

    // A colour sugar object with one hidden part per colour it needs.
    static GameObject ColorSugar(string name, int colors, GameObject prefabs)
    {
        var sugar = Host.Add<sugarColor>(name, prefabs.transform);
        // Take never overruns: asking for more colours than exist returns them all.
        foreach (var color in Colors.Take(colors))
        {
            // Each part is named after its colour and starts hidden; Sugar later lists the parts
            // that have been switched on.
            Host.Make(color, sugar.transform).SetActive(false);
        }
        return sugar.gameObject;
    }

    static Sprite[] Sprites(string prefix, string[] names) { return names.Select(n => Sprite.Create(prefix + n)).ToArray(); }

    /// <summary>
    /// Numbers(3) gives "1", "2", "3".
    /// </summary>
    static string[] Numbers(int count) { return Enumerable.Range(1, count).Select(i => i.ToString()).ToArray(); }

    // A colour sugar has no sprite of its own: its object's name and the colours it shows so far.
    static string Sugar(sugarColor sugar)
    {
        // Uses activeSelf, so a part counts as shown by its own flag even while the sugar itself
        // is inactive.
        var shown = Enumerable.Range(0, sugar.transform.childCount).Select(sugar.transform.GetChild).Where(p => p.gameObject.activeSelf);
        // Instantiated copies carry a "(Clone)" suffix, which is dropped so every copy prints its
        // template's name, for example sugar_C5[first,second] when two parts are on.
        return sugar.name.Replace("(Clone)", "") + "[" + string.Join(",", shown.Select(p => p.name)) + "]";
    }

    /// <summary>The board, top row first: the sprite at each grid (X no grid, - empty, * the hint,
    /// a colour sugar as its object's name with the colours it shows, :H honey, :I ice, :C cracker
    /// under the tile), then the orders left.</summary>
    public static string Board()
    {
        var controller = GamePlayController.gamePlayController;
        var map = controller.mapController;
        var cells = new string[Contance.height, Contance.width];
        // Every column shares one width: the longest cell plus 2, and at least 3. A longest cell
        // of 9 characters gives 11.
        int width = 3;
        for (int row = 0; row < Contance.height; row++)
        {
            for (int column = 0; column < Contance.width; column++)
            {
                var g = map.GetGrid(row, column);
                var t = g.GetTile();
                // A grid of no-grid type prints X even if it holds a tile; a tile with no sprite
                // and no sugar prints "?".
                string cell = g.gridData.gridType == GridData.GridType.NULL_GRID ? "X" : t == null ? "-" : t.mainRender.sprite ? t.mainRender.sprite.name : t.sugar_scr ? Sugar(t.sugar_scr) : "?";
                // Only the first letter of the dynamic type's name is added, and it comes before
                // any hint star, as in name:I*.
                if (g.gridData.gridDynamicType != GridData.GridDynamicType.NONE) cell += ":" + g.gridData.gridDynamicType.ToString()[0];
                if (g == map.helpGrid1 || g == map.helpGrid2) cell += "*";
                cells[row, column] = cell;
                width = Math.Max(width, cell.Length + 2);
            }
        }
        var sb = new StringBuilder();
        // Rows are printed from the top so row 0 comes last, which matches y = row on screen.
        for (int row = Contance.height - 1; row >= 0; row--)
        {
            // Row labels are padded to 2 characters; the three spaces before the column numbers
            // match that label and its space.
            sb.Append(row.ToString().PadLeft(2)).Append(' ');
            for (int column = 0; column < Contance.width; column++) sb.Append(cells[row, column].PadRight(width));
            sb.AppendLine();
        }
        sb.Append("   ");
        for (int column = 0; column < Contance.width; column++) sb.Append(column.ToString().PadRight(width));
        // Boss battles keep their goals on the boss script; every other mode uses LoadModeGame.
        var orders = GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE ? controller.effectControll.bossScript : controller.effectControll.loadModeGame;
        sb.AppendLine().Append("orders:");
        foreach (var goal in orders.listGoal) sb.Append(' ').Append(LoadModeGame.GetOrderKey(goal)).Append(' ').Append(goal.value_Goal_Object);
        if (controller.isWin) sb.Append(" (won)");
        return sb.ToString();
    }
}
