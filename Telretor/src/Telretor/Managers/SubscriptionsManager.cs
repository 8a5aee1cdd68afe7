using UnityEngine;

namespace Telretor.Managers
{
    /// <summary>
    /// Subscribes the scene's objects to their static events. Pooled nodes are subscribed by
    /// their Pool instead.
    /// </summary>
    public static class SubscriptionsManager
    {
        /// <summary>
        /// Reaches inactive objects too, as screens start hidden.
        /// </summary>
        public static void SubscribeHandlers()
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>(true))
            {
                ISubscribable subscribable = behaviour as ISubscribable;

                if (subscribable != null)
                {
                    subscribable.Subscribe();
                }
            }
        }
    }
}
