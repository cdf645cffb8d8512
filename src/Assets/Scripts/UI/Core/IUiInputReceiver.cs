/*
 * Contract for objects that process UI input from a Rewired Player, returning a bool.
 */
using Rewired;

namespace ELLEDEX.UI.Core
{
    public interface IUiInputReceiver
    {
        bool bHandleUiInput(Player _reUiPlayer);
    }
}
