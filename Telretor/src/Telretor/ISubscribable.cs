namespace Telretor
{
    /// <summary>
    /// Something that listens to static events. Scene objects are subscribed by
    /// SubscriptionsManager, pooled nodes by their Pool.
    /// </summary>
    public interface ISubscribable
    {
        void Subscribe();

        void Unsubscribe();
    }
}
