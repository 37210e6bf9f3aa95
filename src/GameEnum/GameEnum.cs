/*
 * Enums for touch input phases and the kind of grid processing step.
 */
namespace GameEnum
{
    public enum InputState
    {
        BEGIN,
        MOVE,
        END,
        CANCEL
    }

    public enum ProcessType
    {
        NONE,
        SWAP,
        CASCADE,
        CHAIN
    }
}
