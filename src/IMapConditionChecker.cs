// The common type of the match checkers (line of three, 2x2); nothing calls through it.
public interface IMapConditionChecker
{
}
