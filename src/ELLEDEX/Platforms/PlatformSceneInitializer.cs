using WelroRix.Unity;

namespace ELLEDEX.Platforms
{
    /// <summary>Initializes the platform scene's components.</summary>
    public class PlatformSceneInitializer : OrderedInitializer<PlatformSceneInitializer>
    {
    }
}
