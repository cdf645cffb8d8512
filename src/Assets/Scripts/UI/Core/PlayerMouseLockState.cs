/*
 * Three mouse lock modes: free, held at screen center, or moved offscreen.
 */
namespace ELLEDEX.UI.Core
{
    public enum PlayerMouseLockState
    {
        Unlocked        = 0,
        ScreenCenter    = 1,
        Offscreen       = 2
    }
}
