using WelroRix.Unity;

namespace ELLEDEX
{
    /// <summary>Initializes the managers that live for the whole game.</summary>
    public class PersistentManagersInitializer : OrderedInitializer<PersistentManagersInitializer>
    {
    }
}
