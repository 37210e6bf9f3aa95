public interface IMapConditionChecker
{
    bool CheckAvailableMove();

    bool CheckHitInGrid(Grid grid);

    bool CheckSwappable(Grid grid1, Grid grid2);

    bool CheckSwapExecutable(Grid grid1, Grid grid2);

    bool CheckMatchSwap(Tile testTile, Grid targetGrid, Grid.Direction comeDir);
}
