/// <summary>
/// Checks objective completion; ProcessChecker takes a fake-swap flag and returns a bool.
/// </summary>
public interface IObjectiveChecker
{

	bool IsCompleted();

	bool ProcessChecker(bool fakeSwap);
}
