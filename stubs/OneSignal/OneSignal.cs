// Stand-in for the OneSignal SDK (OneSignal, OneSignalPush.MiniJSON), a push service that is not
// rebuilt here: EndInit registers the device with new 36-character ids, and each handler added to
// subscriptionObserver is told them.
using System;

public class OneSignal
{
    public enum OSInFocusDisplayOption
    {
        Notification
    }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void SubscriptionObservable(OSSubscriptionStateChanges stateChanges);

    public static OSInFocusDisplayOption inFocusDisplayType;
    static OSSubscriptionState state;
    static SubscriptionObservable observers;

    public static event SubscriptionObservable subscriptionObserver
    {
        add
        {
            observers += value;
            if (state != null)
            {
                value(new OSSubscriptionStateChanges { to = state });
            }
        }
        remove { observers -= value; }
    }

    public static UnityBuilder StartInit(string appId, string googleProjectNumber)
    {
        return new UnityBuilder();
    }

    public class UnityBuilder
    {
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            return this;
        }

        public void EndInit()
        {
            state = new OSSubscriptionState { userId = Guid.NewGuid().ToString(), pushToken = Guid.NewGuid().ToString() };
            if (observers != null)
            {
                observers(new OSSubscriptionStateChanges { to = state });
            }
        }
    }
}

public class OSSubscriptionState
{
    public string userId;
    public string pushToken;
}

public class OSSubscriptionStateChanges
{
    public OSSubscriptionState to;
}

public class OSNotificationOpenedResult
{
}

namespace OneSignalPush.MiniJSON
{
    // The scripts name this namespace; they use nothing in it.
    public static class Json
    {
    }
}
