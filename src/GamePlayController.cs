using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's start: loads the level levelName names, turns pointer input into swaps, shows the
/// hint after helpDelay idle seconds, and reshuffles through the bottle when no move is left.
/// </summary>
public class GamePlayController : MonoBehaviour, IGameInputControl
{
    public static GamePlayController gamePlayController;

    public const float HELP_DELAY = 10f;

    public string levelName = "level_1";

    public MapController mapController;

    public EffectController effectControll;

    public NoMoreMoveBottle noMoreMoveBottle;

    // Input and the hint wait while this is above zero.
    public int gameInterceptorCount;

    // Seconds left before the hint.
    public float helpDelay = HELP_DELAY;

    // Set when the board has settled after a drop; the turn's end is checked once.
    public bool dropFlag;

    public bool noAnyMove;

    // Checked at the end of every turn; the level is won when all are completed.
    public List<IObjectiveChecker> objectiveCheckers = new List<IObjectiveChecker>();

    public bool isWin;

    private Grid beginGrid;

    private void Awake()
    {
        gamePlayController = this;
    }

    private void Start()
    {
        mapController.LoadMap(levelName);
        // The level's orders go to the classic checker, or to the boss in a boss battle.
        LoadModeGame orders = (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE) ? effectControll.bossScript : effectControll.loadModeGame;
        if (orders != null && mapController.levelData.goals != null)
        {
            orders.listGoal = mapController.levelData.goals;
            objectiveCheckers.Add(orders);
        }
        if (MusicController.music != null)
        {
            MusicController.music.PlayOnGamePlay();
        }
    }

    private void Update()
    {
        if (mapController.isProcessing || gameInterceptorCount > 0)
        {
            return;
        }
        if (dropFlag)
        {
            dropFlag = false;
            CheckObjectives();
            bool hasMove = CheckAvailableMove();
            mapController.HideHelp();
            if (!hasMove && !isWin)
            {
                StartCoroutine(NoMoreMove());
            }
            return;
        }
        helpDelay -= Time.deltaTime;
        if (helpDelay <= 0f && mapController.helpGrid1 == null && !isWin)
        {
            CheckAvailableMove();
        }
    }

    // The first checker that finds a move marks it (SetHelpGrid).
    private bool CheckAvailableMove()
    {
        return mapController.mapConditionChecker.CheckAvailableMove() || mapController.mapConditionCheckerMatch2x2.CheckAvailableMove();
    }

    /// <summary>
    /// A press on a grid and a move onto its neighbour swap the two.
    /// </summary>
    public void UpdateInput(Vector2 pos, GameObject obj, GameEnum.InputState inState)
    {
        if (gameInterceptorCount > 0 || mapController.isProcessing)
        {
            return;
        }
        Grid grid = (obj != null) ? obj.GetComponent<Grid>() : null;
        switch (inState)
        {
        case GameEnum.InputState.BEGIN:
            beginGrid = grid;
            helpDelay = HELP_DELAY;
            mapController.HideHelp();
            break;
        case GameEnum.InputState.MOVE:
            if (beginGrid != null && grid != null && grid != beginGrid)
            {
                mapController.ProcessInput(new List<Grid> { beginGrid, grid }, GameEnum.ProcessType.SWAP);
                beginGrid = null;
            }
            break;
        default:
            beginGrid = null;
            break;
        }
    }

    public void DisposeInput()
    {
        beginGrid = null;
    }

    public void CheckObjectives()
    {
        if (isWin || objectiveCheckers.Count == 0)
        {
            return;
        }
        bool completed = true;
        foreach (IObjectiveChecker checker in objectiveCheckers)
        {
            checker.ProcessChecker(false);
            completed = completed && checker.IsCompleted();
        }
        if (completed)
        {
            isWin = true;
            if (MusicController.music != null)
            {
                MusicController.music.PlayWin();
            }
        }
    }

    /// <summary>
    /// The bottle takes the tiles in, shakes, and gives them back reshuffled.
    /// </summary>
    private IEnumerator NoMoreMove()
    {
        gameInterceptorCount++;
        List<Grid> grids = mapController.GetSwappableGrids();
        yield return new WaitForSeconds(noMoreMoveBottle.ShowBottle(0f));
        yield return new WaitForSeconds(noMoreMoveBottle.OpenCap(0f));
        float time = 0f;
        for (int i = 0; i < grids.Count; i++)
        {
            time = Mathf.Max(time, noMoreMoveBottle.PutTileInBottle(grids[i].GetTile(), i * 0.05f));
        }
        yield return new WaitForSeconds(time);
        mapController.tileSpawner.ResetBoard(grids);
        mapController.HideHelp();
        yield return new WaitForSeconds(noMoreMoveBottle.ActiveSwapping(0f));
        yield return new WaitForSeconds(noMoreMoveBottle.ReturnAllTilesToGrids(0f) + 0.1f);
        yield return new WaitForSeconds(noMoreMoveBottle.CloseCap(0f));
        yield return new WaitForSeconds(noMoreMoveBottle.HideBottle(0f));
        helpDelay = HELP_DELAY;
        gameInterceptorCount--;
    }

    /// <summary>
    /// A bonus star that lands turns its tile into a random breaker of its colour.
    /// </summary>
    public void RandomTileType(Tile tile)
    {
        TileData.TileType[] types = { TileData.TileType.row_breaker, TileData.TileType.column_breaker, TileData.TileType.bomb_breaker };
        tile.TransformInto(new TileData(types[Random.Range(0, types.Length)], tile.tileData.tileColor));
        LeanTween.rotateAround(tile.gameObject, Vector3.forward, 360f, 0.2f).setOnComplete(delegate()
        {
            tile.isTransforming = false;
        });
    }
}
