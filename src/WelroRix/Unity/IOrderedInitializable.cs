/*
 * Two-step setup contract: each step must call its callback when done, or the sequence stops
 * there.
 */
namespace WelroRix.Unity
{
    public interface IOrderedInitializable
    {
        void OrderedAwake(OrderedInitializer.InitializationCallback _finishedCallback);
        void OrderedStart(OrderedInitializer.InitializationCallback _finishedCallback);
    }
}
