/*
 * Two hold lengths; RewiredControllerManager maps LONG to 1.5 s and any other value to 0.5 s.
 */
namespace ELLEDEX.InputUtils
{
    public enum UIHoldInputDuration
    {
        SHORT,
        LONG
    }
}
